/*
 * Follows target at the offset measured in Awake, which needs target assigned by then. With
 * reverseX, x becomes the negated x scaled by controlField: for example, x = 4 with 0.5 gives -2.
 */
using UnityEngine;
using ExtensionMethods;

public class FixPositionBaseTarget : MyMono
{
    public Transform target;
    private Vector3 offsetFromTarget;
    public bool reverseX = false;
    public float controlField = 0.5f;
	
	void Awake () 
	{
        offsetFromTarget = transform.position - target.position;
    }
	
    void LateUpdate()
    {
        transform.position = offsetFromTarget + target.position ;
        if(reverseX)
        {
            transform.SetX(-transform.position.x * controlField);
        } 
    }
}
