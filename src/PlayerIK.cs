/*
 * Switches the avatar into and out of a drag state. StartDrag stops navigation and the behavior
 * tree and sets the Drag animation, and EndDrag clears Drag and re-enables the tree.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;

public class PlayerIK : MonoBehaviour {

	public PlayerAniController PlayerControl;
	public GameObject SelectCircle;
	public NavMeshAgent PlayerAgent;
	public BehaviorTree PlayerTree;
	public Animator PlayerAni;

	// Click On KeepButton start to Drag Avatar
	public void StartDrag()
	{
		PlayerControl.IkCall ();
		PlayerControl.SetDragState (true);
		SelectCircle.SetActive(true);
		// Only an agent that is on the NavMesh is disabled here.
		if (PlayerAgent.isOnNavMesh) {
			PlayerAgent.enabled = false;
		}
		PlayerTree.DisableBehavior ();
		PlayerAni.SetBool ("Drag", true);
		PlayerAni.SetBool ("Run", false);
		PlayerAni.SetBool ("Listen", false);
		PlayerAni.SetBool ("Speak", false);
		PlayerAni.SetInteger ("ActionType", -1);
	}
	// Finish Drag and back The orginal state
	public void EndDrag()
	{
		PlayerControl.SetDragState (false);
		SelectCircle.SetActive(false);
		PlayerAni.SetBool ("Drag", false);
		PlayerTree.EnableBehavior ();
	}
}
