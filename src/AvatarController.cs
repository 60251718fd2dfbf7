/*
 * Drives a character avatar built from four child objects (idle, left hit, right hit, skill) by
 * switching which one is active and hiding the one shown before. Each hit marks a hit as in
 * progress and schedules ResetHitState for when its clip ends. CanIdle refuses the switch to idle
 * while a skill runs or a hit is still playing. PlayerHitSkill locks out hits and idle until
 * ResetSkill is called, which returns the avatar to idle.
 */
using UnityEngine;

public class AvatarController : MonoBehaviour {
	
	public GameObject playerIdle;
	public GameObject playerHitLeft;
	public GameObject playerHitRight;
	public GameObject playerSkill;

	private Animator Idleani;
	private Animator HitaniLeft;
	private Animator HitaniRight;
	private SkillController skillController;
	private ExpressionController expressionController;

	/// <summary>
	/// Object shown now. Awake sets it to playerIdle, so the first switch hides the idle object.
	/// </summary>
	private GameObject currentGameObject = null;

	/// <summary>
	/// Set by each hit and cleared only by the scheduled ResetHitState. Left and right hits share
	/// this one flag.
	/// </summary>
	private bool isHittingStart = false;
	/// <summary>
	/// These two fields divide the clip length to get the hit reset delay. A value below 0.001 is
	/// replaced by 1.0 when the matching hit plays.
	/// </summary>
	[HideInInspector]public float leftHitAniaplaySpeed;
	[HideInInspector]public float RightHitAniaplaySpeed;
	[HideInInspector]public bool isSkillStart = false;

	[HideInInspector]public bool hit1;
	[HideInInspector]public bool hit2;


	private string playerIdleAnimatorStatename = "xiongmao_daiji";
	private string playerHitLeftAnimatorStatename = "zuoquan";
	private string playerHitRightAnimatorStatename = "youquan";
	private string playerHitLeftAnimatorClipname = "xiongmao_gongji_zuo_xin";
	private string playerHitRightAnimatorClipname = "xiongmao_gongji_you_xin";


	/// <summary>
	/// All four objects must be assigned and an ExpressionController must sit on this same object,
	/// since the fetched components are used later without null checks.
	/// </summary>
	void Awake() {
	
		Idleani = playerIdle.GetComponent<Animator>();
		HitaniLeft = playerHitLeft.GetComponent<Animator>();
		HitaniRight = playerHitRight.GetComponent<Animator>();
		skillController = playerSkill.GetComponent<SkillController> ();
		currentGameObject = playerIdle;
		expressionController = GetComponent<ExpressionController> ();
	}

	// 根据动画播放状态判断是否能切换到其他状态。
	private bool  CanIdle (){
		if(isSkillStart == true){
			return false;
		}

		if (currentGameObject == playerHitLeft) {
			if(playerHitLeft.activeSelf){
				// Blocks idle while the hit flag is set, or while the punch state is less than 70%
				// played. For example, normalizedTime 0.5 means half-way, so CanIdle returns
				// false.
				if(isHittingStart ||
				  (HitaniLeft.GetCurrentAnimatorStateInfo (0).IsName (playerHitLeftAnimatorStatename) && HitaniLeft.GetCurrentAnimatorStateInfo (0).normalizedTime < 0.7f)){
					return false;
				}
			}
		}else if(currentGameObject == playerHitRight){
			if(playerHitRight.activeSelf){
				if(isHittingStart ||
				(HitaniRight.GetCurrentAnimatorStateInfo(0).IsName(playerHitRightAnimatorStatename) && HitaniRight.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.7f)){
					return false;
				}
			}
		}
		return true;
	}

	// 输入将要激活的东西，将当前状态先隐藏，然后激活传入参数。
	private void SetCurrentObject(GameObject playerObject){
		// Asking for the object already shown does nothing, so repeated calls do not restart or
		// hide it.
		if (currentGameObject != playerObject) {
			currentGameObject.SetActive(false);
			currentGameObject = playerObject;
			playerObject.SetActive(true);
		}
	}

	public void PlayerIdleAnimation (float speed = 1.0f) {
		if (!CanIdle())
			return;
		
		SetCurrentObject(playerIdle);
		Idleani.speed = speed;
        Idleani.PlayInFixedTime (playerIdleAnimatorStatename, -1, 0.0f);
	}

	// 播放左手push动画。根据是否普通状态做不同切换
	public void PlayerHitLeftAnimation (float speed = 1.0f) {
		if (isSkillStart == true) {
			return;
		}

		// Dropping the pending reset lets the new hit's timer decide when the flag clears. The
		// right hit uses the same method name, so either hand cancels the other's timer.
		if(isHittingStart){
			CancelInvoke("ResetHitState");
		}
		isHittingStart = true;

        SetCurrentObject(playerHitLeft);
        HitaniLeft.speed = speed;

        // If the punch state is already current, it restarts from time 0 on layer 0. Otherwise the
        // "hit" trigger starts the transition into it.
        if (HitaniLeft.GetCurrentAnimatorStateInfo (0).IsName (playerHitLeftAnimatorStatename)) {
          HitaniLeft.Play (playerHitLeftAnimatorStatename, 0, 0.0f);
        } else {
          HitaniLeft.SetTrigger ("hit");
        }

        if (leftHitAniaplaySpeed < 0.001f) {
			leftHitAniaplaySpeed = 1.0f;
		}

		// The delay uses leftHitAniaplaySpeed, not the speed argument. A 1.2 s clip with the field
		// at 0 (so 1.0) resets after 1.2 s, and with the field at 2.0 after 0.6 s. If no clip name
		// matches, no reset is scheduled.
		AnimationClip[] clips =HitaniLeft.runtimeAnimatorController.animationClips;
		foreach (AnimationClip clip in clips){
			if (clip.name.Equals(playerHitLeftAnimatorClipname)){			
				Invoke("ResetHitState",clip.length / leftHitAniaplaySpeed);
				break;
			}
		}
	}

	// 播放右手push动画。
	public void PlayerHitRightAnimation (float speed = 1.0f) {
		if (isSkillStart == true) {
			return;
		}

		if(isHittingStart){
			CancelInvoke("ResetHitState");
		}
		isHittingStart = true;
		
        SetCurrentObject(playerHitRight);
        HitaniRight.speed = speed;
		if (HitaniRight.GetCurrentAnimatorStateInfo(0).IsName(playerHitRightAnimatorStatename)) {
			HitaniRight.Play(playerHitRightAnimatorStatename,0,0.0f);
		}
		else {
            HitaniRight.SetTrigger("hit");
		}

		AnimationClip[] clips =HitaniRight.runtimeAnimatorController.animationClips;
		if (RightHitAniaplaySpeed < 0.001f) {
			RightHitAniaplaySpeed = 1.0f;
		}
		foreach (AnimationClip clip in clips)
			if (clip.name.Equals(playerHitRightAnimatorClipname)){
				Invoke("ResetHitState",clip.length / RightHitAniaplaySpeed);
				break;
			}
	}

	/// <summary>
	/// Stores the flag in hit1 and sets isSkillStart, which blocks hits and idle until ResetSkill
	/// clears it.
	/// </summary>
	public void PlayerHitSkill (bool Ishit) {//接受来自ETC的Event 投掷事件

        hit1 = Ishit;
		isSkillStart = true; 
		SetCurrentObject (playerSkill); 
		skillController.Combo1Start ();
	}

	// 重置技能状态。
	public void ResetSkill(int ComboNub) {
		isSkillStart = false;
		SetCurrentObject(playerIdle);
		// Only combo number 5 changes the expression. Other values just return to idle.
		switch (ComboNub)
		{     
			case 5:
				expressionController.SetExpression(2,2);
				break;    
		}

	}

	// 重置击打状态。
	private void ResetHitState(){
		isHittingStart = false;
	}
}
