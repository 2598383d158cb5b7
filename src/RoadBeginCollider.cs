/*
 * When the player enters this trigger, makes rs the current road and applies its speedOffset as
 * the car's base speed. rs must be assigned in the inspector.
 */
using UnityEngine;

public class RoadBeginCollider : MonoBehaviour
{

    [SerializeField]
    private RoadSetting rs;
    public static float normalSpeed;
    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            RoadSetting.CurRoad = rs;
            RoadSetting.NormalSpeedCur = rs.speedOffset;
        }
    }
}
