/*
 * Fly is an empty base type. FlyCommon launches sideways and forward when enabled, and its
 * constant acceleration of minus twice the start velocity brings it to rest after 0.5 scaled
 * seconds. Disabling it returns it to its parent's origin and switches the component off.
 */
using UnityEngine;

public class Fly : MyMono
{
}

/// <summary>
/// 鸟通用类
/// </summary>
[RequireComponent(typeof(TimeScaleNode))]
public class FlyCommon : Fly
{

    private Vector3 m_curSpeed;

    private TimeScaleNode m_tsn;
    void Awake()
    {
        m_tsn = GetComponent<TimeScaleNode>();
    }

    private Vector3 acceleration;
    void OnEnable()
    {
        float playPosX = CarController.Instance.transform.position.x;
        float curPosX = transform.position.x;
        float direction = playPosX - curPosX;
        // Objects more than 0.05 off centre keep going outward on their own side. Near the centre
        // they move away from the car: for example, at x = 0 with the car at 2, the value 2 gives
        // -1, so the object moves left.
        if (curPosX > 0.05f)
        {
            direction = 1;
        }
        else if (curPosX < -0.05f)
        {
            direction = -1;
        }
        else if (direction > 0.05f)
        {
            direction = -1;
        }
        else if (direction < -0.05f)
        {
            direction = 1;
        }
        else
        {
            // Random.Range(0, 2) returns 0 or 1, which maps to -1 or 1.
            direction = Random.Range(0, 2) * 2 - 1;
        }
        m_curSpeed = new Vector3(15 * direction, 0, 20);
        // The start velocity is (±15, 0, 20). At a = -2·v0 the object covers about v0/4 before
        // stopping, roughly 3.75 sideways and 5 forward.
        acceleration = -m_curSpeed * 2;
    }

    void OnDisable()
    {
        transform.localPosition = Vector3.zero;
        enabled = false;
    }

    void FixedUpdate()
    {
        // x and z speed shrink by the same factor, so checking z stops both together.
        if (m_curSpeed.z <= 0)
        {
            return;
        }

        m_curSpeed += m_tsn.DeltaTime * acceleration;
        transform.position += m_curSpeed * m_tsn.DeltaTime;
    }

}
