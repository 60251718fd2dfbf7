/*
 * Base class for note objects that carries shared timing, hit-state and position fields. Its
 * virtual methods are empty, so a subclass that does not override one does nothing when it is
 * called.
 */
using UnityEngine;

public class NoteControllerBase : MonoBehaviour {

	public bool isHit = false;

	public bool SkillIsPerfectHit = false;

	public int GOType;
	/// <summary>
	/// Two fixed coordinate sets, named for the throw position and the default punch position,
	/// shared as constants.
	/// </summary>
	public const float ThrowPosX = 12.0f;
	public const float ThrowPosY = 35.7f;
	public const float ThrowPosZ = -47.2f;
	
	public const float DefaultPunchPosX = -18.0f;
	public const float DefaultPunchPosY = 47f;
	public const float DefaultPunchPosZ = 8.2f;
	
	[HideInInspector]public GameController gameController;
	
	[HideInInspector]public float oneBeatTime;

	[HideInInspector]public float accurateBeatTime;
	
	[HideInInspector]public float minAccutateBeatTime;
	[HideInInspector]public float minDeviationBeatTime;
	[HideInInspector]public float accurateBtnReleasedTime;
	
	[HideInInspector]public float deadlineTime;
	[HideInInspector]public float currentPlayTime;
	[HideInInspector]public float TotalflyingTime;
	[HideInInspector]public BeatData beatData;

	
	 public float CreatTime;

	public int  TapContinueTime;


	public int NoteIndex;
	public int NotewavIndex;

	public virtual void PopulateInitialValues(bool defaultPunchPosition = true){

	}
	
	/// <summary>
	/// Changes to accurate punch.
	/// </summary>
	public virtual void ChangeToAccuratePunch(){
		
	}
	
	/// <summary>
	/// Changes the none accurate punch.
	/// </summary>
	public virtual void ChangeToNoneAccuratePunch(){
		
		
	}

	public virtual void ChangeAccuratePunchNotOffset(){
	}


	public virtual void Destroyself(){

	}
}
