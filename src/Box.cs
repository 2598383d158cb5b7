/*
 * On the first Player trigger per enable, flags the linked SuperTong and crashes the car.
 */
using UnityEngine;

public class Box : AIParent{
	
	public SuperTong st;
	
	void OnEnable()
	{
		collider.enabled=true;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag.Equals("Player"))
		{
			collider.enabled=false;
			if(st!=null)
			{
				st.crashed=true;
			}
			CrashWithCar();
		}
	}
}
