/*
 * Moves this object onto the car's position every frame. Until CarController.Instance exists, it
 * retries the lookup each frame and skips moving on the frame it first finds the car.
 */
using UnityEngine;


public class FixPlayerShadow : MyMono {

	private Transform m_player;
	void Start () {
        if (m_player == null)
        {
            ResetPlayer();
        }
	}


	private void ResetPlayer(){
		if(CarController.Instance==null)return;
		m_player = CarController.Instance.transform;
	}

	void Update () {
		if (m_player == null) {
			ResetPlayer ();
			return;
		}
		transform.position = m_player.position;
	}
}
