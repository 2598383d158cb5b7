/*
 * On contact with the Player, plays the jump sound, starts the car's jump and gives it the
 * selected entry's upward speed.
 */
using UnityEngine;
using System;

public class AiJumpboard : AIParent
{
    [SerializeField]
    AiFields[] fields = new AiFields[1];

    [Serializable]
    public class AiFields : FieldsParent
    {
        public float heroUpSpeed = 5;
    }
    private void OnEnable()
    {
        collider.enabled = true;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            AudioManager.Instance.jumpAudio.PlayOneShot();
            // The trigger fires once per activation, and OnEnable turns it back on when the board
            // is reused.
            collider.enabled = false;
            CarController.Instance.OnJumpBoard();
            CarController.Instance.SetUpSpeed(fields[index].heroUpSpeed);
        }
    }
    private void Awake()
    {
        fp = fields;
    }
}
