// Replacement for the iTween library (not iTween itself): MoveTo with an ease, then the oncomplete message.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutCubic }

	Vector3 from, to;
	float duration, elapsed;
	GameObject completeTarget;
	string complete;
	bool begun;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>Moves the object to "position" over "time" seconds, easing out (cubic), then sends "oncomplete".</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.to = (Vector3)args["position"];
		t.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1;
		t.completeTarget = args["oncompletetarget"] as GameObject ?? target;
		t.complete = args["oncomplete"] as string;
	}

	void Update()
	{
		if (!begun) { begun = true; from = transform.position; }
		elapsed += Time.deltaTime;
		float s = duration <= 0 ? 1 : Mathf.Clamp(elapsed / duration, 0, 1);
		float e = 1 - (1 - s) * (1 - s) * (1 - s);
		transform.position = from + (to - from) * e;
		if (s < 1) return;
		enabled = false;
		gameObject.components.Remove(this);
		if (complete != null) completeTarget.SendMessage(complete);
	}
}
