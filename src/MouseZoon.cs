/*
 * Runs the mouth trigger zone. On Start it reads the stored player type, places the zone and the
 * aim target for that type, finds the player's renderers, and after one second fills the food
 * slots from the stored food list. Food entries are strings split on '+' into a name, a count and
 * a value that is passed to the slot. Food tagged Pickup that enters the zone opens the mouth, and
 * OnPickUp consumes one unit, applies its effect, plays the eat trigger and audio, and queues a
 * refill. MoveBegin and MoveEnd turn the head aim and eye tracking toward a target and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RootMotion.FinalIK;
using CrazyMinnow.SALSA;
public class MouseZoon : MonoBehaviour {
	public static MouseZoon instance;
	public ProductFood[] productfoods;
	[HideInInspector] public AimIK AimIKSet;
	public SkinnedMeshRenderer playerRender;
	public SkinnedMeshRenderer playerRender2;
	public AudioSource audiosource;
	public Animator PlayerAnimator;
	public Animator PlayerAnimator2;
	public Transform FoodMovePos;
	public RandomEyes3D randomEyes3D;
	public RandomEyes3D randomEyes3D2;
	[HideInInspector] public bool CanEatFood;       //能否吃到当前食物
	public PlayerAniController.PlayerType CurrentPlayerType;
	/// <summary>
	/// Holds the x position of the last eaten food. For PuppyAndChick and HuskyDog it decides which
	/// of the two animators eats, by comparing it against 1.168.
	/// </summary>
	float FoodPos = 1.168f;
	public GameObject[] panel_foodcountlist;
	public GameObject buttonfoodadd;
	public GameObject buttonleftright;
	/// <summary>
	/// Index into the stored food list of the entry shown in the center slot when there are more
	/// than three foods.
	/// </summary>
	int current_food_tag;
	AimIK AimIKSet2;
	public AimBoxing AimControl;
	public Vector3 AimSetPos;

	void Awake () {
		instance = this;
	}

	// Use this for initialization
	public void Start () {
		CurrentPlayerType = PlayerPrefsKey.GetPlayerType();
		// InitMouthZone must run first because it fills AimSetPos, which the next two lines copy
		// into AimControl.
		InitMouthZone ();
		InitPlayerRender();
		AimControl.DefaultPos = AimSetPos;
		AimControl.transform.position = AimSetPos;
		AimIKSet = PlayerAnimator.gameObject.GetComponent<AimIK>();
		if (PlayerAnimator2 != null) {
			AimIKSet2 = PlayerAnimator2.gameObject.GetComponent<AimIK>();
		}
		if (randomEyes3D != null) {
			randomEyes3D.SetLookTarget (AimControl.gameObject);
		}
		if (randomEyes3D2 != null) {
			randomEyes3D2.SetLookTarget (AimControl.gameObject);
		}
		// The first fill uses move tag 3, while the arrow buttons use 1 and 2.
		StartCoroutine(WaitToProductFood());
	}
	/// <summary>
	/// 初始化音频播放/渲染
	/// </summary>
	void InitPlayerRender() {
		// Only searches when no renderer was assigned in the Inspector. The player is looked up
		// under this zone's grandparent.
		if(playerRender == null) {
			Transform Sence = this.transform.parent.parent;
			Transform player = Sence.Find ("CameraKitchenRoom/Player");
			if (player != null) {
				// Renderer indexes follow the GetComponentsInChildren order and differ per model.
				// The second renderer is set only for HuskyDog and PuppyAndChick.
				if (CurrentPlayerType == PlayerAniController.PlayerType.Puppy) {
					playerRender = player.GetComponentsInChildren<SkinnedMeshRenderer> () [1];
				} else if (CurrentPlayerType == PlayerAniController.PlayerType.HuskyDog) {
					playerRender = player.GetComponentsInChildren<SkinnedMeshRenderer> () [1];
					playerRender2 = player.GetComponentsInChildren<SkinnedMeshRenderer> () [3];
				} else if (CurrentPlayerType == PlayerAniController.PlayerType.PuppyAndChick) {
					playerRender = player.GetComponentsInChildren<SkinnedMeshRenderer> () [1];
					playerRender2 = player.GetComponentsInChildren<SkinnedMeshRenderer> () [2];
				} else if (CurrentPlayerType == PlayerAniController.PlayerType.Basset) {
					playerRender = player.GetComponentsInChildren<SkinnedMeshRenderer> () [0];
				}else {
					playerRender = player.GetComponentInChildren<SkinnedMeshRenderer> ();
				}
			}
		}
	}
	/// <summary>
	/// 根据角色类型设置嘴的竖直位置和嘴巴碰撞器的局部重心
	/// </summary>
	void InitMouthZone(){
		// AimSetPos.Set changes the vector in place, which works because AimSetPos is a field and
		// not a property. Calf, Pig and the default case never call Set, so they keep the
		// Inspector value.
		switch (CurrentPlayerType) {
			case PlayerAniController.PlayerType.Cat:
				// Only the zone's y changes; x and z stay as placed in the scene.
				transform.position = new Vector3 (transform.position.x, -1.339f, transform.position.z);
				BoxCollider box = GetComponent <BoxCollider>();
				box.size = new Vector3 (box.size.x, 0.4f, box.size.z);
				AimSetPos.Set (1.124f, -0.98f, 63);
				break;
			case PlayerAniController.PlayerType.Bird:
				transform.position = new Vector3 (transform.position.x, -1.23f, transform.position.z);
				AimSetPos.Set (1.124f, -0.9f, 63);
				break;
			case PlayerAniController.PlayerType.Sheep:
				transform.position = new Vector3 (transform.position.x, -1.389f, transform.position.z);
				AimSetPos.Set (1.124f, -0.85f, 63);
				break;
			case PlayerAniController.PlayerType.Unicorn:
				transform.position = new Vector3 (transform.position.x, -1.366f, transform.position.z);
				AimSetPos.Set (1.06f, -1.25f, 63);
				break;
			case PlayerAniController.PlayerType.Puppy:
				transform.position = new Vector3 (transform.position.x, -1.3f, transform.position.z);
				AimSetPos.Set (1.132f, -0.9f, 63);
				break;
			case PlayerAniController.PlayerType.Dog:
				transform.position = new Vector3 (transform.position.x, -1.3f, transform.position.z);
				AimSetPos.Set (1.132f, -0.92f, 63);
				break;
			case PlayerAniController.PlayerType.Tiger:
				transform.position = new Vector3 (transform.position.x, -1.28f, transform.position.z);
				AimSetPos.Set (1.132f, -0.727f, 63);
				break;
			case PlayerAniController.PlayerType.Monkey:
				AimSetPos.Set (1.124f, -0.57f, 63);
				break;
			case PlayerAniController.PlayerType.Dinosaur:
				AimSetPos.Set (1.124f, -0.64f, 63);
				break;
			case PlayerAniController.PlayerType.Rabbit:
				AimSetPos.Set (1.124f, -0.87f, 63);
				break;
			case PlayerAniController.PlayerType.Chick:
				AimSetPos.Set (1.12f, -0.8f, 63);
				break;
			case PlayerAniController.PlayerType.Mouse:
				AimSetPos.Set (1.124f, -1.45f, 63);
				break;
			case PlayerAniController.PlayerType.Snake:
				transform.position = new Vector3 (transform.position.x, -1.15f, transform.position.z);
				AimSetPos.Set (1.1f, -0.6f, 63);
				break;
			case PlayerAniController.PlayerType.Parrot:
				transform.position = new Vector3 (transform.position.x, -1.3f, transform.position.z);
				AimSetPos.Set (1.2f, -1.15f, 63);
				break;
			case PlayerAniController.PlayerType.Calf:
				break;
			case PlayerAniController.PlayerType.Basset:
				transform.position = new Vector3 (transform.position.x, -1.357f, transform.position.z);
				AimSetPos.Set (1.1f, -0.9f, 63);
				break;
			case PlayerAniController.PlayerType.Pig:
				transform.position = new Vector3 (transform.position.x, -1.209f, transform.position.z);
				// Pig moves the food target instead of the aim point.
				FoodMovePos.localPosition = new Vector3 (0f, -0.135f, 0f);
				break;
			case PlayerAniController.PlayerType.HuskyDog:
				transform.position = new Vector3 (transform.position.x, -1.436f, transform.position.z);
				BoxCollider box1 = GetComponent <BoxCollider>();
				box1.size = new Vector3 (1.6f, 0.35f, box1.size.z);
				AimSetPos.Set (1.124f, -1.17f, 63);
				break;
			case PlayerAniController.PlayerType.PuppyAndChick:
				transform.position = new Vector3 (transform.position.x, -1.427f, transform.position.z);
				BoxCollider box2 = GetComponent <BoxCollider>();
				box2.size = new Vector3 (1.6f, 0.4f, box2.size.z);
				AimSetPos.Set (1.124f, -1.28f, 63);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 开始吃食物
	/// </summary>
	/// <param name="_obj">食物的资料</param>
	public void OnPickUp(GameObject _obj){
		// Cleared so that a later OnTriggerExit for this food skips the CloseNull trigger.
		CanEatFood = false;
		FoodPos = _obj.transform.position.x;
		PlayerPrefsKey.AddCurrentFood (_obj.name, -1, _obj.GetComponent<ClickFoodTrigger>().EatFoodValue);
		// The name is still read after this call, which works because Destroy only takes effect at
		// the end of the frame.
		Destroy (_obj);
		// The refill waits one second, then rebuilds the slots from the updated list.
		StartCoroutine(WaitToProductFood());
		// Effects are chosen by substring of the object name. Any other food passes its
		// EatFoodValue to ChangeValueHunger.
		if (_obj.name.Contains ("SyrupRecoverAll")) {
			if (PlayerStateManager.instance) {
				PlayerStateManager.instance.ChangeValueHunger (100, true);
				PlayerStateManager.instance.ChangeValueClean (100, true);
				PlayerStateManager.instance.ChangeValueHappy (100, true);
				PlayerStateManager.instance.ChangeValueIntelligence (100, true);
				PlayerStateManager.instance.ChangeValueSleep (100, true);
			}
		} else if (_obj.name.Contains ("SyrupEnergy")) {
			if (PlayerStateManager.instance) {
				PlayerStateManager.instance.ChangeValueSleep (100, true);
			}
		} else if(_obj.name.Contains("SyrupHungry")){
			if (PlayerStateManager.instance) {
				PlayerStateManager.instance.ChangeValueHunger (-100, true);
			}
		} else {
			if (PlayerStateManager.instance) {
				PlayerStateManager.instance.ChangeValueHunger (_obj.GetComponent<ClickFoodTrigger>().EatFoodValue, true);
			}
		}
		PlayerSoundControl PSC = PlayerAnimator.gameObject.GetComponent<PlayerSoundControl>();
		if (PSC != null) {
			PlayEatAudio (PSC.EatAudio);
		}
		// For the two-animator types, the food's x decides who eats. For example, x 1.3 is at
		// least 1.168, so PlayerAnimator eats and PlayerAnimator2 gets CloseNull.
		if (CurrentPlayerType == PlayerAniController.PlayerType.PuppyAndChick || CurrentPlayerType == PlayerAniController.PlayerType.HuskyDog) {
			if (FoodPos >= 1.168f) {
				PlayerAnimator2.SetTrigger("CloseNull");
				PlayerAnimator.SetTrigger("CloseEat");
			} else {
				PlayerAnimator.SetTrigger("CloseNull");
				PlayerAnimator2.SetTrigger("CloseEat");
			}
		} else {
			PlayerAnimator.SetTrigger ("CloseEat");
		}
		
		// Cat and Unicorn return here, so on this path they skip the HungryValue update and
		// MoveEnd.
		if (CurrentPlayerType == PlayerAniController.PlayerType.Cat || CurrentPlayerType == PlayerAniController.PlayerType.Unicorn) {
			return;
		} else {
			float hunger = PlayerPrefsKey.GetStateHungerData();
			PlayerAnimator.SetFloat ("HungryValue", hunger);
			MoveEnd ();
		}
	}
	/// <summary>
	/// 播放吃东西的音效
	/// </summary>
	/// <param name="clip">音频</param>
	private void PlayEatAudio(AudioClip clip){
		audiosource.clip = clip;
		audiosource.Play ();
	}

	/// <summary>
	/// 食物生成器开始生成食物
	/// </summary>
	/// <returns>The to product food.</returns>
	IEnumerator WaitToProductFood(){
		yield return new WaitForSeconds(1);
		ChangeFood (3);
	}

	void ChangeFood(int _move_tag){
		//1.list中没有食物数据，则不生成食物
		//2.list中只有小于3个食物时在固定位置生成食物，悬浮位置守恒
		//3.list中大于3个食物，设置左右移动，则悬浮位置变化
		List<string> fooddatalist = PlayerPrefsKey.GetCurrentFood();
		// With more than three foods, the three slots show a window around current_food_tag that
		// wraps at both ends. For example, 5 foods and tag 0 give left 4, center 0 and right 1.
		if (fooddatalist.Count > 3) {
			// The tag is re-wrapped here because the list may have changed length since the last
			// call.
			if (current_food_tag < 0) {
				current_food_tag = fooddatalist.Count - 1;
			}
			if (current_food_tag > fooddatalist.Count - 1) {
				current_food_tag = 0;
			}

			ProductNextFood (fooddatalist, 1, current_food_tag, _move_tag);
			int left_food_tag = current_food_tag - 1;
			if (left_food_tag < 0) {
				left_food_tag = fooddatalist.Count - 1;
			}
			ProductNextFood (fooddatalist, 0, left_food_tag, _move_tag);
			int right_food_tag = current_food_tag + 1;
			if (right_food_tag > fooddatalist.Count - 1) {
				right_food_tag = 0;
			}
			ProductNextFood (fooddatalist, 2, right_food_tag, _move_tag);
		} else {
			// With three or fewer foods, slot i shows food i, and every slot past the list is
			// emptied and has its count panel hidden.
			for(int i = 0; i < productfoods.Length;i++){
				if (i < fooddatalist.Count) {
					ProductNextFood (fooddatalist, i, i, _move_tag);
				} else {
					if (productfoods[i].GetComponentInChildren<ClickFoodTrigger>()) {
						Destroy (productfoods[i].GetComponentInChildren<ClickFoodTrigger>().gameObject);
					}
					panel_foodcountlist[i].SetActive(false);
				}
			}
		}
		// The add button shows only for an empty list, and the arrows only when there are more
		// than three foods.
		if (fooddatalist.Count <= 0) {
			buttonfoodadd.SetActive (true);
		} else {
			buttonfoodadd.SetActive(false);
		}
		if (fooddatalist.Count <= 3) {
			buttonleftright.SetActive (false);
		} else {
			buttonleftright.SetActive(true);
		}
	}
	/// <summary>
	/// Replaces whatever food sits in slot _point_tag with entry _food_tag. Field 0 is the name,
	/// field 2 is parsed as a float for the slot, and field 1 becomes the count label text.
	/// </summary>
	void ProductNextFood(List<string> _foodlist,int _point_tag,int _food_tag,int _move_tag){
		if (productfoods[_point_tag].GetComponentInChildren<ClickFoodTrigger>()) {
			Destroy (productfoods[_point_tag].GetComponentInChildren<ClickFoodTrigger>().gameObject);
		}
		// An entry with fewer than three '+' fields makes the index throw, and a non-numeric field
		// 2 makes float.Parse throw.
		productfoods [_point_tag].ProductFoodNow (_foodlist[_food_tag].Split('+')[0],float.Parse(_foodlist[_food_tag].Split('+')[2]),_move_tag);
		panel_foodcountlist[_point_tag].SetActive(true);
		panel_foodcountlist [_point_tag].transform.Find ("CurrentCount").GetComponent<UILabel> ().text = _foodlist[_food_tag].Split('+')[1];
	}

	/// <summary>
	/// Shifts the center index left with wraparound (0 becomes the last entry) and redraws with
	/// move tag 1. ButtonRight mirrors this with tag 2.
	/// </summary>
	public void ButtonLeft(){
		List<string> fooddatalist = PlayerPrefsKey.GetCurrentFood();
		current_food_tag -= 1;
		if (current_food_tag < 0) {
			current_food_tag = fooddatalist.Count - 1;
		}
		ChangeFood (1);
	}
	public void ButtonRight(){
		List<string> fooddatalist = PlayerPrefsKey.GetCurrentFood();
		current_food_tag += 1;
		if (current_food_tag > fooddatalist.Count - 1) {
			current_food_tag = 0;
		}
		ChangeFood (2);
	}
	/// <summary>
	/// Hands the target to AimControl, enables both aim IK components when present, and widens eye
	/// tracking to range 100 with target affinity.
	/// </summary>
	public void MoveBegin(Transform trans) {
		AimControl.IsBack = false;
		AimControl.enabled = true;
		AimControl.TargetPos = trans;
		if (AimIKSet != null) {
			AimIKSet.enabled = true;
		}
		if (AimIKSet2 != null) {
			AimIKSet2.enabled = true;
		}
		if (randomEyes3D != null) {
			randomEyes3D.trackBehind = true;
			randomEyes3D.SetTargetAffinity (true);
			randomEyes3D.rangeOfMotion = 100;
		}
		if (randomEyes3D2 != null) {
			randomEyes3D2.trackBehind = true;
			randomEyes3D2.SetTargetAffinity (true);
			randomEyes3D2.rangeOfMotion = 100;
		}
	}
	/// <summary>
	/// Sets IsBack and narrows the eye range back to 50. It does not disable the aim IK components.
	/// </summary>
	public void MoveEnd() {
		AimControl.IsBack = true;
		if (randomEyes3D != null) {
			randomEyes3D.SetTargetAffinity(false);
			randomEyes3D.trackBehind = false;
			randomEyes3D.rangeOfMotion = 50;
		}
		if (randomEyes3D2 != null) {
			randomEyes3D2.SetTargetAffinity(false);
			randomEyes3D2.trackBehind = false;
			randomEyes3D2.rangeOfMotion = 50;
		}
		// About y, Parrot rests at -30 degrees and Unicorn at 45, while all other types face 0.
		if (CurrentPlayerType == PlayerAniController.PlayerType.Parrot) {
			PlayerAnimator.transform.localRotation = Quaternion.Euler (new Vector3 (0, -30, 0));
		} else if(CurrentPlayerType == PlayerAniController.PlayerType.Unicorn) {
			PlayerAnimator.transform.localRotation = Quaternion.Euler (new Vector3 (0, 45, 0));
		} else {
			PlayerAnimator.transform.localRotation = Quaternion.Euler (Vector3.zero);
		}
	}
	/// <summary>
	/// Cat and Unicorn get no Full trigger, only the reset.
	/// </summary>
	public void MoveEndFull() {
		if (CurrentPlayerType == PlayerAniController.PlayerType.Cat || CurrentPlayerType == PlayerAniController.PlayerType.Unicorn) {
			MoveEnd ();
			return;
		}
		PlayerAnimator.SetTrigger ("Full");
		if (PlayerAnimator2 != null) {
			PlayerAnimator2.SetTrigger ("Full");
		}
		MoveEnd ();
	}
	/// <summary>
	/// Only Pickup-tagged colliders count. CanEatFood is set even at full hunger, but the mouth
	/// opens only below 100, and never for Cat or Unicorn.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if(other.CompareTag("Pickup"))
		{
			CanEatFood=true;
			if(PlayerPrefsKey.GetStateHungerData () < 100) {
				if (CurrentPlayerType == PlayerAniController.PlayerType.Cat || CurrentPlayerType == PlayerAniController.PlayerType.Unicorn) {
					return;
				}
				PlayerAnimator.SetTrigger ("Open");
				if (PlayerAnimator2 != null) {
					PlayerAnimator2.SetTrigger ("Open");
				}
			}
		}
	}

	public void OnTriggerExit(Collider other){
		if(other.CompareTag("Pickup"))
		{
			if(PlayerPrefsKey.GetStateHungerData () < 100) {
				// CanEatFood still being true means the food left without being eaten, so the
				// mouth closes empty.
				if (CanEatFood) {
					CanEatFood = false;
					if (CurrentPlayerType == PlayerAniController.PlayerType.Cat || CurrentPlayerType == PlayerAniController.PlayerType.Unicorn) {
						return;
					}
					PlayerAnimator.SetTrigger ("CloseNull");
					if (PlayerAnimator2 != null) {
						PlayerAnimator2.SetTrigger ("CloseNull");
					}
				}
			}
		}
	}
}
