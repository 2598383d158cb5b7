/*
 * When a Player-tagged collider enters the trigger, switches the car to Run_BePushing. Start and
 * Update are empty.
 */
using UnityEngine;

public class PushCarBarrier : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            CarController.Instance.currentState = CarController.CarControllerState.Run_BePushing;
        }
    }
}
