/*
 * Any collider entering this trigger, with no tag check, records this object's y as the car's
 * rerivePosY and switches the car to Run_Droping.
 */
using UnityEngine;

public class DropCarCollinder : MonoBehaviour {


    void OnTriggerEnter()
    {
        CarController.Instance.rerivePosY = transform.position.y;
        LUtilty.LLog.Log("set rerivePosY" + CarController.Instance.rerivePosY);
        CarController.Instance.currentState = CarController.CarControllerState.Run_Droping;
    }
}
