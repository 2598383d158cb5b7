/*
 * A shark obstacle waits beside the road until the car is close ahead and in its lane, then jumps
 * by playing its animation while spinning its child model every frame. Awake caches the child
 * transform, its starting rotation and the "Shark" animation state. OnEnable rewinds these and
 * returns to Waiting, so a reused shark starts fresh. The static car reference is shared by all
 * sharks and is only filled once AddCarInstanceChangeListener has been called and the car instance
 * changes. Crash sets m_crashed, which freezes the spin.
 */
using UnityEngine;

[RequireComponent(typeof(TimeScaleNode))]
public class AiShark : ICrash {
	
	public enum AiSharkState{
		Waiting,
		Fly
	}
	
	[System.Serializable]
	public class AiFields : AIParent.FieldsParent
	{
	};
	
	/// <summary>
	/// Changed only through SetState; Update dispatches on it each frame.
	/// </summary>
	AiSharkState state;
	private float rotateSpeed=-90;//每秒旋转角度
	[SerializeField]private bool isRight;
	/// <summary>
	/// Waiting_Update ignores the car unless the shark is between 0 and this many units ahead of it
	/// in z.
	/// </summary>
	[SerializeField]private float maxTestOffset=10;//提前判断的量程
	
	/// <summary>
	/// The car must be able to cover the z gap within this time; at speed 20 that is 20*0.35 = 7
	/// units.
	/// </summary>
	private float aniTime=0.35f;//起跳动画 间距 s
	private Quaternion m_initRotation;//旋转 角度
	[SerializeField]private AiFields[] fields=new AiFields[1];
	
	private AnimationState jumpAni;
	[SerializeField]
	private Animation ani;
	private static bool listenerAdded;
	/// <summary>
	/// Static, so every shark reads the same car; it stays null until the change event fires.
	/// </summary>
	private static CarController car=null;
	private Transform child;
	private Transform mTrans;
	private Vector3 prePosition;
	
	bool m_crashed;
	TimeScaleNode m_tsn;
	
	void OnEnable()
	{			
		if(isRight)
			transform.eulerAngles=new Vector3(0,180,0);
		
		// Undoes the previous jump's 45 degree tilt and spin; relies on Awake having cached
		// jumpAni and child first.
		jumpAni.time=0;
		child.localRotation=m_initRotation;
		
		SetState(AiSharkState.Waiting);		
	}
	
	/// <summary>
	/// Registers the listener once for all sharks; the static listenerAdded flag stops each shark
	/// from adding another copy.
	/// </summary>
	public static void AddCarInstanceChangeListener()
	{
		if(!listenerAdded)
		{
			listenerAdded=true;
			CarController.instanceChangedEvent+=delegate {
				car=CarController.Instance;
			};
		}		
	}
	
	public void SetState(AiSharkState state)
	{
		this.state=state;
		switch (state) {
		case AiSharkState.Waiting:
			m_crashed=false;
			break;
			
		case AiSharkState.Fly:
			AudioManager.Instance.sharkAudio.PlayOneShot();
			// Tilts the model 45 degrees to start the leap, mirrored for right-side sharks.
			child.Rotate(isRight?Vector3.back:Vector3.forward,45,Space.World);
			prePosition=child.position;
			ani.Play();
			break;
		}		
	}
	
	
	void Update()
	{
		switch (state) {
		case AiSharkState.Waiting:			
			Waiting_Update();break;
		case AiSharkState.Fly:	
			Fly_Update();
			break;
		}		
	}
	
	void Fly_Update()
	{
		if(m_crashed) return;
		
		// Keeps the animation in step with the hierarchy time scale, so slow motion also slows the
		// jump.
		jumpAni.speed=m_tsn.TimeScaleHierarchy;		
		child.Rotate(isRight?Vector3.back:Vector3.forward,rotateSpeed*m_tsn.DeltaTime,Space.World);	
	}
	
	void Waiting_Update()
	{
		if(car==null||!car.enabled) return;
		// Positive when the shark is ahead of the car.
		float distanceZ=mTrans.position.z-car.transform.position.z;
		if(distanceZ<0||distanceZ>maxTestOffset) return;
		
		float curx=transform.position.x;
		bool testInTrack=false;
		// Lane test: a shark left of x=-3 needs the car below x=-0.5, one right of x=3 needs it
		// above 0.5, and a middle shark needs |x|<0.5.
		if(curx<-3)
		{
			if(car.transform.position.x<-0.5f)
			{
				testInTrack=true;
			}
		}else if(curx>3)
		{
			if(car.transform.position.x>0.5f)
			{
				testInTrack=true;
			}
		}
		else
		{
			if(Mathf.Abs(car.transform.position.x)<0.5f)
			{
				testInTrack=true;
			}
		}	
		
		// Example: car speed 20 gives 7, so a shark 6 units ahead in the car's lane jumps now,
		// while one 8 ahead waits.
		if(testInTrack&&car.GetCurForwardSpeed()*aniTime>=distanceZ)
		{
			SetState(AiSharkState.Fly);
		}
		
	}
	
	public override void Crash ()
	{
		// Set first so Fly_Update stops rotating immediately.
		m_crashed=true;
		CrashWithCar();
		ani.Stop();
	}
	
	void Awake () {	
		mTrans= transform;
		jumpAni=ani["Shark"];		
		m_tsn=GetComponent<TimeScaleNode>();
		
		fp=fields;		
		child=transform.GetChild(0);
		m_initRotation=child.localRotation;
	}		
}
