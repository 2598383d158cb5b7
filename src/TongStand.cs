/*
 * A jump board: when the player enters, calls the car's OnJumpBoard and sets its upward speed from
 * fields[index].heroUpSpeed. Awake hands fields to the base class through fp.
 */
using UnityEngine;

[RequireComponent(typeof(TimeScaleNode))]
public class TongStand : AIParent
{

    [SerializeField]
    private AiFields[] fields = new AiFields[1];
    
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            CarController.Instance.OnJumpBoard();
            CarController.Instance.SetUpSpeed(fields[index].heroUpSpeed);
        }
    }

    void Awake()
    {
        fp = fields;
    }

    [System.Serializable]
    public class AiFields : AIParent.FieldsParent
    {
        public float heroUpSpeed = 5;
    }
}
