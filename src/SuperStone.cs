/*
 * A crash obstacle that stays hidden until the car comes near, then plays the "Stone" animation
 * timed to land just ahead of the car, then raises dust. In Waiting the child mesh is hidden and
 * the distance is tested each fixed step. In Drop the mesh shows and the animation plays with its
 * speed following the node's time scale until it ends. Stand keeps the dust in step with the time
 * scale. OnEnable rewinds the animation and child position so the stone can drop again.
 */
using UnityEngine;

[RequireComponent(typeof(TimeScaleNode))]
public class SuperStone : ICrash {

    [SerializeField]
    private ParticleSystem psDust;

    private AnimationState dropAni;
    [SerializeField]
	private Animation ani;

    [SerializeField]
    private AiFields[] fields = new AiFields[1];
    [SerializeField]
    private float maxTestOffset = 40;

    private static CarController car = null;

    private static bool listenerAdded = false;
    private SuperStoneState state;

    private Transform child;
    private MeshRenderer childMesh;

    public enum SuperStoneState
    {
        Waiting, Drop, Stand
    }


    void OnEnable()
    {
        if (psDust != null)
        {
            // The dust plays at the node's time scale and is stopped until the landing.
            psDust.playbackSpeed = m_tsn.TimeScaleHierarchy;
            psDust.Stop();
        }
        dropAni.time = 0;
        child.localPosition = initPos;
        SetState(SuperStoneState.Waiting);
    }

	void Awake() {
        // The Animation needs a clip named "Stone", and aniTime is that clip's length in seconds.
        dropAni = ani["Stone"];
        aniTime = dropAni.clip.length;
        m_tsn = GetComponent<TimeScaleNode>();

        fp = fields;

        // The second child (index 1) is the falling mesh, and its local position is saved for the
        // reset in OnEnable.
        child = transform.GetChild(1);
        initPos = child.localPosition;
        childMesh = child.GetComponent<MeshRenderer>();
    }
	
	public static void AddCarInstanceChangeListener()
    {
        if (!listenerAdded)
        {
            listenerAdded = true;
            CarController.instanceChangedEvent += delegate()
            {
                car = CarController.Instance;
            };
        }
    }

    private float aniTime;

    public void SetState(SuperStoneState state)
    {
        this.state = state;
        switch (state)
        {
            case SuperStoneState.Waiting:
                childMesh.enabled = false;
                break;
            case SuperStoneState.Drop:
                childMesh.enabled = true;
                ani.Play();
                break;
            case SuperStoneState.Stand:
                break;
            default:
                break;
        }
    }

    void FixedUpdate()
    {
        switch (state)
        {
            case SuperStoneState.Waiting:
                Waiting_Update();
                break;
            case SuperStoneState.Drop:
                Drop_Update();
                break;
            case SuperStoneState.Stand:
                Stand_Update();
                break;
            default:
                break;
        }
    }

    private void Drop_Update()
    {
        if (psDust != null && dropAni.time >= aniTime)
        {
            AudioManager.Instance.dropSandStoneAudio.PlayOneShot();
            psDust.Play();
            SetState(SuperStoneState.Stand);
        }
        else
        {
            // Animation speed is matched to the node's time scale on every step, so the drop slows
            // or pauses with it.
            dropAni.speed = m_tsn.TimeScaleHierarchy;
        }
    }

    private void Waiting_Update()
    {
        if (car == null || !car.enabled)
        {
            return;
        }

        // Only stones ahead of the car by 0 to maxTestOffset (40 by default) z-units are tested.
        float testOffset = transform.position.z - car.transform.position.z;
        if (testOffset < 0 || testOffset > maxTestOffset)
        {
            return;
        }

        // Drops once the distance the car covers during the animation, plus the margin, reaches
        // the gap. For example, speed 20, aniTime 1.5 and margin 5 give 35, so a stone 35 units
        // ahead lands about 5 units before the car if its speed holds.
        if (car.GetCurForwardSpeed() * aniTime + fields[index].targetOffsetFromCarGround >= testOffset)
        {
            SetState(SuperStoneState.Drop);
        }
    }

    private void Stand_Update()
    {
        if (psDust != null && psDust.isPlaying)
        {
            psDust.playbackSpeed = m_tsn.TimeScaleHierarchy;
        }
    }

    public override void Crash()
    {
        CrashWithCar();
        // Stops the drop animation after the crash handling.
        ani.Stop();
    }

    private TimeScaleNode m_tsn;
    [System.Serializable]
    public class AiFields : AIParent.FieldsParent
    {
        public float targetOffsetFromCarGround = 5;
    }

    private Vector3 initPos;
}
