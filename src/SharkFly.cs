/*
 * When enabled, SharkFly launches sideways away from the car at 5 and forward at 10, then falls
 * under gravity for as long as it stays enabled. Disabling it returns it to its parent's origin
 * and switches the component off.
 */
using UnityEngine;

[RequireComponent(typeof(TimeScaleNode))]
public class SharkFly : Fly 
{
    private Vector3 m_curSpeed;
    private TimeScaleNode m_tsn;
    private float acceleration = -1;

    [SerializeField]
    private float gravity = 18;

    void Awake()
    {
        m_tsn = GetComponent<TimeScaleNode>();
    }

    void OnEnable()
    {
        float playPosX = CarController.Instance.transform.position.x;
        float curPosX = transform.position.x;
        // When the car is to the right, x speed is -5. Otherwise, including equal x, it is +5.
        m_curSpeed = new Vector3(playPosX > curPosX ? -5 : 5, 0, 10);
    }

    void OnDisable()
    {
        transform.localPosition = Vector3.zero;
        enabled = false;
    }

    void FixedUpdate()
    {
        // Vertical speed falls by gravity each scaled second, reaching for example -18 after one
        // second at the default value.
        m_curSpeed.y -= gravity * m_tsn.DeltaTime;
        transform.position += m_curSpeed * m_tsn.DeltaTime;
    }
}
