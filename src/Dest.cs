/*
 * When a Player-tagged collider enters the trigger, the first time only (while guidEndLine is
 * false) it marks the end-line guide as shown, pauses the game and opens that guide dialog. Every
 * time, it plays the finish sound and refills the oil.
 */
using UnityEngine;
using LUtilty;

public class Dest : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag.Equals("Player"))
		{
            if (!((bool)PlayerGuid.guidEndLine))
            {
                PlayerGuid.endLineToastAfterOilOver = false;
                PlayerGuid.guidEndLine.Data = true;
                GameManager.Instance.PauseGame();
                DialogManager.Instance.ShowGuid(DialogManager.DialogContentState.Guid_EndLine);
            }
            AudioManager.Instance.finishAudio.PlayOneShot();
            Gas_UI_AI.Instance.AddOilFull();
		}
	}
}
