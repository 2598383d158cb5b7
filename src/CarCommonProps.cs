/*
 * A singleton holding shared car tuning and a pool of wheel trail effects. Awake registers with
 * GameRunContainer, creates trackNum disabled WheelTrack copies under the run-time spawn manager,
 * and subscribes CarChanged to the car change event. CarChanged binds each track to the matching
 * wheel of the new car. The static track helpers act only when the current car has exactly as many
 * wheels as there are tracks. InitGameRun loads speed and acceleration from the selected car's
 * data at the start of each run.
 */
using UnityEngine;

public class CarCommonProps : MonoBehaviour,IGameRun {
	
	/// <summary>
	/// Assigned in Awake; if several exist, the last one to wake wins.
	/// </summary>
	public static CarCommonProps Instance;
	
	public CarController.ForwardSpeed m_forwardSpeed;	
	public CarController.MotorInput m_motorInput;	
	public CarController.GravityAndGround m_gravityAndGround;	
	public CarController.RoadTrack m_roadTrack;
	
	
	[SerializeField]private WheelTrack profebRoadTrack;
	/// <summary>
	/// Static and shared; each Awake replaces the array.
	/// </summary>
	public static WheelTrack[] tracks;
	
	/// <summary>
	/// Must equal the car's wheel count, or every track helper does nothing; with 2 tracks a
	/// four-wheeled car gets no trails.
	/// </summary>
	[SerializeField]private int trackNum=2;
    private void Awake()
    {
        Instance = this;

        Add();


        tracks = new WheelTrack[trackNum];

        for (int i = 0; i < trackNum; i++)
        {
            WheelTrack wt = GameObject.Instantiate(profebRoadTrack, Vector3.zero, Quaternion.identity) as WheelTrack;
            wt.name = "_WheelTrack" + i;
            // Stays off until CarChanged binds it to a wheel.
            wt.enabled = false;
            // Needs RunTimeSpawnedObjectManager.Instance to exist before this Awake.
            wt.transform.parent = RunTimeSpawnedObjectManager.Instance.transform;
            wt.transform.position = Vector3.zero;
            wt.transform.localScale = Vector3.one;

            tracks[i] = wt;
        }

        CarController.instanceChangedEvent += CarChanged;
    }



    //车改变后 尾迹效果
    public static void ClearTracks()
    {
        // Requires a current CarController and a matching wheel count; otherwise it silently
        // skips.
        if (CarController.Instance.wheels != null && CarController.Instance.wheels.Length == tracks.Length)
        {
            foreach (var v in tracks)
            {
                v.Clear();
            }
        }
    }
    public static void CloseTracks()
    {
        if (CarController.Instance.wheels != null && CarController.Instance.wheels.Length == tracks.Length)
        {
            foreach (var v in tracks)
            {
                v.enabled = false;
            }
        }
    }
    public static void Track(bool neadTrack)
    {
        if (CarController.Instance.wheels != null && CarController.Instance.wheels.Length == tracks.Length)
        {
            foreach (var v in tracks)
            {
                // Writes only when the value differs.
                if (v.track != neadTrack)
                {
                    v.track = neadTrack;
                }
            }
        }
    }

    private void CarChanged()
    {
        if (CarController.Instance.wheels != null && CarController.Instance.wheels.Length == tracks.Length)
        {
            int wheelIndex = 0;
            foreach (var v in tracks)
            {
                v.enabled = true;
                // Pairs tracks[i] with wheels[i] by index.
                v.wheel = CarController.Instance.wheels[wheelIndex++];
                v.Clear();
                v.track = true;
            }
        }
    }
	
	
	//游戏开始的时候


    public void InitGameRun()
    {
        AccArea.Clear();
        m_forwardSpeed.roadBaseSpeed = AllCarsManager.Instance.GetCurCarPropValue(CarData.PropertyType.Speed);
        float acc = AllCarsManager.Instance.GetCurCarPropValue(CarData.PropertyType.Acceleration);
        m_forwardSpeed.roadSpeed.acc = acc;
        // Accelerator zones and n2o accelerate twice as fast as the road: a car acceleration of 5
        // gives them 10.
        acc *= 2;
        m_forwardSpeed.accAreaSpeed.acc = acc;
        m_forwardSpeed.n2oSpeed.acc = acc;
    }
    public void Add()
    {
        GameRunContainer.Add(this);
    }

    public void Remove()
    {
        GameRunContainer.Remove(this);
    }
}
