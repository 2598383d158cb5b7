/*
 * A side wall trigger: when the player enters, it limits the car's track on the side named by
 * position, and when the player leaves, it resets that limit. Each event is logged.
 */
using UnityEngine;

public class WallCollider : MyMono
{
    public DirectionState position;
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            LUtilty.LLog.Log("enter " + position.ToString());
            CarController.Instance.LimitTrackBaseCollinderPos(position);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            LUtilty.LLog.Log("exit " + position.ToString());
            CarController.Instance.ResetTrackBaseCollinderPos(position);
        }
    }
}
