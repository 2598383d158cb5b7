/*
 * Points the shadow down, rolled to follow the parent's forward direction.
 */
using UnityEngine;

public class BlobShadowController : MyMono {
	
    
	void FixedUpdate () {
        Vector3 toward=transform.parent.forward;
		transform.rotation = Quaternion.LookRotation(-Vector3.up,toward);
	}
}
