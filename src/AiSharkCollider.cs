/*
 * Passes the first Player-tagged trigger hit to the parent's Crash, then disables itself until
 * re-enabled.
 */
using UnityEngine;

public class AiSharkCollider : MonoBehaviour {	
		
	[SerializeField]private ICrash parent;
	
	void OnEnable()
	{
		collider.enabled=true;
	}
		
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag.Equals("Player"))
		{
			collider.enabled=false;
			parent.Crash();			
		}
	}
}
