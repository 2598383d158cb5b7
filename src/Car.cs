/*
 * Drives a car's visual animation through a small state machine. Setting carState plays the drive,
 * turn or shake clips, plus propeller particles on flying machines. FixedUpdate scales clip speeds
 * by the hierarchy time scale, returns to Driving whenever otherAnim stops, and steers and spins
 * the wheels. After GameOver is set, the next FixedUpdate zeroes clip speeds and straightens the
 * front wheels. The step after that stops both animations and disables the component, and OnEnable
 * later restarts in Driving.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
	public enum CarState
	{
		Driving,
		TurnLeft,
		TurnRight,
		GameOver
	}
	
	private CarState _carState;
	
	[SerializeField]private bool flyMachine;
	
	/// <summary>
	/// Refreshed from the time scale node at the start of each FixedUpdate.
	/// </summary>
	[HideInInspector]private float timeScale=1;

	[SerializeField]
	private Transform wheelFL;
	[SerializeField]
	private Transform wheelFR;
	[SerializeField]
	private Transform wheelBL;
	[SerializeField]
	private Transform wheelBR;
	[SerializeField]
	private Animation shakeAnim;
	[SerializeField]
	private Animation otherAnim;
	
	
	public float carSpeed;
	
	[SerializeField]
	private float wheelSpeed=10;//轮胎速度系数
	
	[SerializeField]
	private float maxTurnAngle=22.5f;//轮胎最大旋转角度
	[SerializeField]
	private float driveAnimSpeed=1;
	[SerializeField]
	private float turnAnimSpeed=1;
	[SerializeField]
	private float shakeAnimSpeed=2.5f;
	
	/// <summary>
	/// Set in the GameOver branch so shutdown waits one physics step after the speeds are zeroed.
	/// </summary>
	private bool toBeClose;//标记是否马上关闭
	

	[SerializeField]
	private string driveName="Drive";
	[SerializeField]
	private string leftName="Left";
	[SerializeField]
	private string rightName="Right";
	[SerializeField]
	private string shakeName="Shake";
	
	private AnimationState driveClip;
	private AnimationState leftClip;
	private AnimationState rightClip;
	private AnimationState shakeClip;
	
	/// <summary>
	/// The setter plays clips before storing the value, so assigning the same state again replays
	/// them.
	/// </summary>
	public CarState carState{
		get { return  _carState; }
		set {
			switch (value) {
			case CarState.Driving:					
				if(flyMachine)
				{
					PropellerA.Play();
					PropellerB.Play();
				}	
				otherAnim.Play(driveName);
					shakeAnim.Play(shakeName);	
				
				break;
			case CarState.TurnLeft:
					otherAnim.Play(leftName);
				break;
			case CarState.TurnRight:
					otherAnim.Play(rightName);
				break;
			case CarState.GameOver:				
				if(flyMachine)
				{
					PropellerA.Stop();
					PropellerB.Stop();
				}	
				// Rewinds every clip so the next Driving starts from the beginning; needs the clip
				// states cached in Start.
				driveClip.time=0;
				leftClip.time=0;
				rightClip.time=0;
				shakeClip.time=0;
				break;
			}
			_carState= value; 
		}
	}
	
	[SerializeField]private ParticleSystem PropellerA;
	[SerializeField]private ParticleSystem PropellerB;
	
	[SerializeField]
	private TimeScaleNode tsn;
	
	void Start () {
		// Overwrites any serialized reference with this object's own TimeScaleNode.
		tsn=GetComponent<TimeScaleNode>();
		driveClip=otherAnim[driveName];
		leftClip=otherAnim[leftName];
		rightClip=otherAnim[rightName];
		shakeClip=shakeAnim[shakeName];
	}
	
	void OnEnable()
	{
		toBeClose=false;
		// Unity calls OnEnable before Start, so this first Driving switch only plays clips by name
		// and must not touch the cached clip states.
		carState=CarState.Driving;
	}	
	void FixedUpdate () {
		
		float deltaTime=tsn.DeltaTime;
		timeScale=tsn.TimeScaleHierarchy;
		
		if(toBeClose)
		{
			otherAnim.Stop();
			shakeAnim.Stop();
			enabled=false;
		}
		else if(_carState!=CarState.GameOver)
		{
			driveClip.speed=driveAnimSpeed*timeScale;
			leftClip.speed=turnAnimSpeed*timeScale;
			rightClip.speed=turnAnimSpeed*timeScale;			
			shakeClip.speed=shakeAnimSpeed*timeScale;		
			
			//重新车回到驱动状态
			if(!otherAnim.isPlaying)
			{
				carState=CarState.Driving;
			}		
			
			if(flyMachine)
			{
				//飞行器 绕y旋转
				wheelBL.Rotate(Vector3.up,wheelSpeed*deltaTime,Space.Self);
				wheelBR.Rotate(Vector3.up,wheelSpeed*deltaTime,Space.Self);
			}
			else
			{
				// Steering follows half a sine wave over the turn clip, 0 at its start and end and
				// at mid-clip sin(pi/2)*22.5 = 22.5 degrees, negated for left turns.
				float angle=_carState==CarState.Driving?0:
					(_carState==CarState.TurnLeft?-Mathf.Sin(leftClip.time*Mathf.PI/leftClip.length)*maxTurnAngle:
					 Mathf.Sin(rightClip.time*Mathf.PI/rightClip.length)*maxTurnAngle);		
			
				//上为 y
				wheelFL.parent.localEulerAngles=new Vector3(0,angle,0);
				// Copies the left pivot's world rotation so both front wheels steer alike.
				wheelFR.parent.rotation=wheelFL.parent.rotation;
					
					
				// Example: carSpeed 20, deltaTime 0.02 and wheelSpeed 10 give 4 degrees of roll
				// this step.
				float rx=carSpeed*deltaTime*wheelSpeed;
				wheelFL.Rotate(Vector3.left,rx,Space.Self);
				wheelFR.rotation=wheelFL.rotation;
				wheelBL.Rotate(Vector3.left,rx,Space.Self);
				wheelBR.rotation=wheelBL.rotation;		
			}
			
			
			
		}		
		else{ 		
			
			//游戏结束，速度为0
			driveClip.speed=0;
			leftClip.speed=0;
			rightClip.speed=0;
			shakeClip.speed=0;
			
			if(!flyMachine)
			{
				wheelFL.parent.localEulerAngles=new Vector3(0,0,0);
				wheelFR.parent.rotation=wheelFL.parent.rotation;
			}
			
			
			// Next step takes the toBeClose branch and disables the component.
			toBeClose=true;
		}
	}
}
