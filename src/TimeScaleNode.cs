using UnityEngine;

/// <summary>
/// A node of the time scale tree: its scale multiplies that of the nearest node on a parent,
/// or of TimeScaleNodeHead at the top.
/// </summary>
public class TimeScaleNode : MonoBehaviour
{
	public float timeScale = 1;

	public float TimeScaleHierarchy {
		get {
			TimeScaleNode parentNode = null;
			for (Transform t = transform.parent; t != null && parentNode == null; t = t.parent) {
				parentNode = t.GetComponent<TimeScaleNode> ();
			}
			return timeScale * (parentNode != null ? parentNode.TimeScaleHierarchy : TimeScaleNodeHead.Instance.TimeScale);
		}
	}

	public float DeltaTime {
		get { return Time.deltaTime * TimeScaleHierarchy; }
	}
}
