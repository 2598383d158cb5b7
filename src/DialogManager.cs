using UnityEngine;

/// <summary>
/// Shows the scene object kept for each dialog.
/// </summary>
public class DialogManager : MonoBehaviour
{
	public enum DialogContentState
	{
		Guid_EndLine
	}

	public static DialogManager Instance;

	/// <summary>
	/// One object for each DialogContentState, in its order.
	/// </summary>
	public GameObject[] dialogs = new GameObject[1];

	void Awake ()
	{
		Instance = this;
	}

	public void ShowGuid (DialogContentState state)
	{
		dialogs [(int)state].active = true;
	}
}
