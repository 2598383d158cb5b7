/*
 * A pickup that spins and bobs while it is fewer than 60 z-units ahead of the car, and that is
 * collected once its distance to the car, raised by m_offset, is within beEatRange. While the
 * static isInMagnet is true, a coin within beginMovingDistance flies toward the car until it is
 * collected. Collecting applies the effect for its Type, hides the object and restores its start
 * position and speed so it can be reused. All coins share the static car reference, which
 * AddCarInstanceChangeListener keeps current.
 */
using UnityEngine;
using ExtensionMethods;

/// <summary>
/// 金币类
/// </summary>
[RequireComponent(typeof(TimeScaleNode))]
public class Coin : MyMono
{
    public float value = 1;
    [SerializeField]
    private Type type;

    /// <summary>
    /// Start replaces this value with begingMovingSpeed (30).
    /// </summary>
    private float m_Speed = 15f;

    public static CarController car;
    private static bool listenerAdded = false;
    private TimeScaleNode m_tsn;
    private bool m_IsNeedMove;
    private float m_addSpeed = 5f;

    public float beEatRange = 0.7f;



    public static int index = 0;

    private static float begingMovingSpeed = 30;
    /// <summary>
    /// 开始吸引距离
    /// </summary>
    private static float beginMovingDistance = 20;


    private Vector3 m_offset = new Vector3(0, 0.5f, 0);

    void Start()
    {
        m_tsn = GetComponent<TimeScaleNode>();
        m_Speed = begingMovingSpeed;
        m_IsNeedMove = false;
        // The local position saved at Start is restored after each collection and whenever the
        // coin leaves view.
        restoredPosition = transform.localPosition;
    }

    /// <summary>
    /// The static listenerAdded flag makes sure the handler is added only once, whatever the
    /// number of coins.
    /// </summary>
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

    Vector3 restoredPosition;

    private Transform mTrans;
    public static bool isInMagnet;

    /// <summary>
    /// Returns false when the coin has been collected and true otherwise, so the magnet branch can
    /// stop its update for that step.
    /// </summary>
    private bool MyOnTriggerEnter(float distance)
    {
        if (IsInRect(distance))
        {
            Eat();
            m_IsNeedMove = false;
            gameObject.SetActiveRecursively(false);
            m_Speed = begingMovingSpeed;
            mTrans.localPosition = restoredPosition;
            return false;
        }
        return true;
    }

    private void Eat()
    {

        switch (type)
        {
            case Type.COIN:
                AudioManager.Instance.coinAudio.PlayOneShot();
                // A COIN always counts as 1, while GAS and N2O pass the value field to their
                // handlers.
                CoinsNumAIGameRun.Instance.EatCoin(1);
                break;
            case Type.GAS:
                AudioManager.Instance.diamondAudio.PlayOneShot();
                Gas_UI_AI.Instance.AddSpoiliageTime(value);
                break;
            case Type.N2O:
                AudioManager.Instance.diamondAudio.PlayOneShot();
                N2O_UI_AI.Instance.AddSpoiliageTime(value);
                break;
            // A CIRCLE only plays no sound and adds nothing, but it is still hidden by the caller.
            case Type.CIRCLE:
                break;
            default:
                break;
        }
    }

    private bool IsInRect(float distance)
    {
        // Compares the squared distance to the car, raised by m_offset, against the given range.
        if ((mTrans.position - car.transform.position - m_offset).sqrMagnitude > distance * distance)
        {
            return false;
        }
        return true;
    }

    void Awake()
    {
        mTrans = transform;
        // The local y saved here is the base height for the bobbing motion.
        initY = transform.localPosition.y;
    }

    private float initY;
    private float mMoveTime = 0;

    void OnEnable()
    {
        // Resets the rotation and the bob phase so a reused coin starts its motion fresh.
        transform.rotation = Quaternion.Euler(0, 0, 0);
        mMoveTime = 0;
    }

    private int rotateSpeed = 200;
    void FixedUpdate()
    {
        // With no car, or a disabled car, the coin neither animates nor can be collected.
        if (car == null || !car.enabled)
        {
            return;
        }


        // The z difference is negative when the coin is behind the car, so coins behind the car
        // also keep animating.
        if (mTrans.position.z - car.transform.position.z < 60)
        {
            transform.Rotate(Vector3.up * rotateSpeed * m_tsn.DeltaTime);

            mMoveTime += m_tsn.DeltaTime;
            // The height is initY + sin(3t)·0.2 + 0.1, so y swings between initY - 0.1 and initY +
            // 0.3.
            mTrans.SetY(initY + Mathf.Sin(mMoveTime * 3) * 0.2f + 0.1f);
        }

        if (isInMagnet)
        {
            if (m_IsNeedMove)
            {
                // The pull uses Time.deltaTime instead of the node's scaled time, so it moves at
                // m_Speed units per unscaled second.
                mTrans.position = Vector3.MoveTowards(transform.position, car.transform.position, Time.deltaTime * m_Speed);
                if (!MyOnTriggerEnter(beEatRange))
                {
                    return;
                }
            }
            else if (IsInRect(beginMovingDistance))
            {
                m_IsNeedMove = true;
            }
        }
        else
        {
            // Without a magnet, a coin is collected only when the car itself reaches it.
            MyOnTriggerEnter(beEatRange);
        }

    }

    /// <summary>
    /// Leaving view resets the coin in the same way as collection, but it gives no reward.
    /// </summary>
    void OnBecameInvisible()
    {
        mTrans.localPosition = restoredPosition;
        m_Speed = begingMovingSpeed;
        m_IsNeedMove = false;
        gameObject.SetActiveRecursively(false);
    }

    public enum Type
    {
        COIN,
        N2O,
        GAS,
        CIRCLE
    }
}
