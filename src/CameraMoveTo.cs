/*
 * Keeps the camera at a fixed offset from the current car on every fixed step. The offset depends
 * on the state (normal or high speed) and on the side (left or right) chosen by isRight. For each
 * CameraMoveToState there is an enter method and a fixed-step method: the enter method picks the
 * side's offset and the fixed-step method applies it. The car transform is held in curCar, which
 * the CarController.instanceChangedEvent handler sets. Stop and Start freeze and release
 * positioning without changing the state, and InitGameRun resets to RunNormal.
 */
using LUtilty;
using UnityEngine;

/// <summary>
/// 摄像头状态机
/// </summary>

[RequireComponent(typeof(TimeScaleNode))]
public class CameraMoveTo : StateMachineBehaviourExStateTime, IGameRun {

    public static CameraMoveTo _instance;

    public enum CameraMoveToState
    {
        UI, RunNormal, RunHighSpeed
    }

    public static CameraMoveTo Instance
    {
        get
        {
			if(_instance == null){
               _instance = FindObjectOfType(typeof(CameraMoveTo)) as CameraMoveTo;
			}
            return _instance;
        }
    }


    [SerializeField]
	private Vector3 offsetPlayer_Normal_Left=new Vector3 ( 2,2.5f,-3.5f);
    private Vector3 offsetPlayer_Normal_Right;
    private Vector3 offsetPlayer_Normal_Default;

    [SerializeField]
	private Vector3 offsetPlayer_HighSpeed_Left=new Vector3 ( 8,2.5f,-8);
    private Vector3 offsetPlayer_HighSpeed_Right;
    private Vector3 offsetPlayer_HighSpeed_Default;

    protected override void OnAwake()
    {
        // The right offset mirrors the left offset across x. For example, a left offset of (2,
        // 2.5, -3.5) gives a right offset of (-2, 2.5, -3.5).
        offsetPlayer_Normal_Right = new Vector3(-offsetPlayer_Normal_Left.x, offsetPlayer_Normal_Left.y, offsetPlayer_Normal_Left.z);
        // The side picked here at random is replaced on every RunNormal entry by the isRight
        // choice, which starts false and so gives the left offset.
        offsetPlayer_Normal_Default = Random.Range(-1f, 1f) > 0 ? offsetPlayer_Normal_Left : offsetPlayer_Normal_Right;

        offsetPlayer_HighSpeed_Right = new Vector3(-offsetPlayer_HighSpeed_Left.x, offsetPlayer_HighSpeed_Left.y, offsetPlayer_HighSpeed_Left.z);

        m_tsn = GetComponent<TimeScaleNode>();

        // Registers with GameRunContainer and clears the stop flag before any state runs.
        Add();
        Start();

        // curCar is set only when the car instance changes, so it stays null until that event has
        // fired at least once.
        CarController.instanceChangedEvent += delegate()
        {
            curCar = CarController.Instance.transform;
        };
    }

    TimeScaleNode m_tsn;


    Transform curCar;
    private bool isRight;
    #region UI状态
    void UI_EnterState()
    {
    
    }
    #endregion

    #region 行驶状态
    void RunNormal_EnterState()
    {
        offsetPlayer_Normal_Default = isRight ? offsetPlayer_Normal_Right : offsetPlayer_Normal_Left;
        // Applies the new offset at once instead of waiting for the next fixed step.
        RunNormal_FixedUpdate();
    }
    void RunNormal_FixedUpdate()
    {
        if (stoped) return;
        transform.position = curCar.position + offsetPlayer_Normal_Default;
    }
    #endregion

    #region 高速状态
    void RunHighSpeed_EnterState()
    {
        // Unlike RunNormal entry, the position here is not updated at once, so the camera jumps on
        // the next fixed step.
        offsetPlayer_HighSpeed_Default = isRight ? offsetPlayer_HighSpeed_Right : offsetPlayer_HighSpeed_Left;
    }
    void RunHighSpeed_FixedUpdate()
    {
        if (stoped) return;
        transform.position = curCar.position + offsetPlayer_HighSpeed_Default;
    }
    #endregion

    private bool stoped = false;

    public void Stop()
    {
        stoped = true;
    }

    public void Start()
    {
        stoped = false ;
    }

    public void SetOffset(bool right)
    {
        isRight = right;
        // Compares the two values as ints. Any state other than RunNormal, including UI, updates
        // the high-speed offset.
        if ((int)currentState == (int)CameraMoveToState.RunNormal)
        {
            offsetPlayer_Normal_Default = isRight ? offsetPlayer_Normal_Right : offsetPlayer_Normal_Left;
        }
        else
        { 
            offsetPlayer_HighSpeed_Default = isRight ? offsetPlayer_HighSpeed_Right : offsetPlayer_HighSpeed_Left;
        }
    }

    public void InitGameRun()
    {
        stoped = false;
        // Each new run clears the stop flag and starts in RunNormal, whatever state the last run
        // ended in.
        currentState = CameraMoveToState.RunNormal;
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
