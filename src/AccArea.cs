/*
 * A static counter shared by all acceleration areas counts how many of them the Player is inside.
 * The car is told only when the count goes from 0 to 1 or back to 0. Clear resets the count
 * without telling the car.
 */
using UnityEngine;
using System;

public class AccArea : AIParent
{
    private static int carInAccNum = 0;
    public static void Clear()
    {
        carInAccNum = 0;
    }
    public static bool IsIn()
    {
        return carInAccNum > 0;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            carInAccNum++;
            // Across two overlapping areas, entering both gives 1 (InAccArea) then 2 (no call),
            // and leaving one drops it to 1, which keeps the car accelerating.
            if (carInAccNum == 1)
            {
                CarController.Instance.InAccArea();
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            carInAccNum--;
            if (carInAccNum == 0)
            {
                
                CarController.Instance.OutAccArea();
            }
        }
    }

    [SerializeField]
    AiFields[] fields = new AiFields[1];

    [Serializable]
    public class AiFields : FieldsParent
    {
        
    }

    private void Awake()
    {
        fp = fields;
    }
}
