/*
 * Reacts to idle animation callbacks by picking a random idle variant or playing an idle sound,
 * with different rules for each player type.
 */
using UnityEngine;

public class PlayerIdleControl : MonoBehaviour {

	public RepeatStateMachine Repeat;
	public Animator PlayerAnimator;
	public int IdleLength = 3; //IDLE类型数量
	public AudioSource AudioSet;
	public AudioClip Idle2;
	public AudioClip[] IdleClip;
	public PlayerAniController.PlayerType CurrentType;

	public void IdleCallBack (int IdleType) {
		// Random.Range with integers excludes the upper bound, so with IdleLength 3 this gives 0
		// to 2, and a +2 offset below gives IdleType 2 to 4.
		int idleIndex = Random.Range (0, IdleLength);
		// Branches are tested in order. A Puppy with an IdleType other than 2, or a Dog with one
		// other than 1, fails its own branch and reaches the final else, which sets a random idle.
		if (IdleType == 2 && CurrentType == PlayerAniController.PlayerType.Puppy) {
			if (Repeat != null) {
            	Repeat.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
			}
			AudioSet.clip = Idle2;
			AudioSet.Play ();
			PlayerAnimator.SetInteger ("IdleType", idleIndex + 2);
		} else if (CurrentType == PlayerAniController.PlayerType.Dinosaur) {
			if (IdleType == 5) {
				if (Repeat != null) {
            		Repeat.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
				}
				AudioSet.clip = Idle2;
				AudioSet.Play ();
			} else if (IdleType == 1) {
				PlayerAnimator.SetInteger ("IdleType", idleIndex + 2);
			}
		} else if (IdleType == 1 && CurrentType == PlayerAniController.PlayerType.Dog) { //Dog IdleState
			if (Repeat != null) {
            	Repeat.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
			}
			AudioSet.clip = Idle2;
			AudioSet.Play ();
		} else if (CurrentType == PlayerAniController.PlayerType.Rabbit) {
			PlayerAnimator.SetInteger ("IdleType", idleIndex + 1);
		} else if (CurrentType == PlayerAniController.PlayerType.HuskyDog) {
			// HuskyDog, PuppyAndChick and Basset share one mapping: 1 picks a variant starting at
			// 1, and 4 and 7 play IdleClip 0 and 1. The last two types also play Idle2 on 10.
			if (IdleType == 1) {
				PlayerAnimator.SetInteger ("IdleType", idleIndex + 1);
			} else if (IdleType == 4) {
				AudioSet.clip = IdleClip [0];
				AudioSet.Play ();
			} else if (IdleType == 7) {
				AudioSet.clip = IdleClip [1];
				AudioSet.Play ();
			}
		} else if (CurrentType == PlayerAniController.PlayerType.PuppyAndChick) {
			if (IdleType == 1) {
				PlayerAnimator.SetInteger ("IdleType", idleIndex + 1);
			} else if (IdleType == 4) {
				AudioSet.clip = IdleClip [0];
				AudioSet.Play ();
			} else if (IdleType == 7) {
				AudioSet.clip = IdleClip [1];
				AudioSet.Play ();
			} else if (IdleType == 10) {
				AudioSet.clip = Idle2;
				AudioSet.Play ();
			}
		} else if (CurrentType == PlayerAniController.PlayerType.Basset) {
			if (IdleType == 1) {
				PlayerAnimator.SetInteger ("IdleType", idleIndex + 1);
			} else if (IdleType == 4) {
				AudioSet.clip = IdleClip [0];
				AudioSet.Play ();
			} else if (IdleType == 7) {
				AudioSet.clip = IdleClip [1];
				AudioSet.Play ();
			} else if (IdleType == 10) {
				AudioSet.clip = Idle2;
				AudioSet.Play ();
			}
		} else {
			PlayerAnimator.SetInteger ("IdleType", idleIndex + 2);
		}
	}
}
