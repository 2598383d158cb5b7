/*
 * Moves the box forward along world z each physics step at the moveSpeed of the selected entry.
 */
using UnityEngine;
using System;

public class AiFactoryBox : AIParent
{
    [SerializeField]
    AiFields[] fields = new AiFields[1];

    [Serializable]
    public class AiFields : FieldsParent
    {
        public float moveSpeed = 10;
    }

    private void FixedUpdate()
    {
        // In FixedUpdate, deltaTime is the fixed step, so 10 at 0.02 s moves 0.2 units per step.
        transform.position += new Vector3(0, 0, fields[index].moveSpeed * Time.deltaTime);
    }
    
    private void Awake()
    {
        fp = fields;
    }
}
