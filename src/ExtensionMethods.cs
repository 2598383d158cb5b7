/*
 * Component helpers. GetSafeComponent logs an error when the component is missing but still
 * returns the result. Each setter copies the world position or Euler angles, changes one axis and
 * writes the whole vector back, because changing a field on a copy alone would not move or turn
 * the transform.
 */
using UnityEngine;

namespace ExtensionMethods
{
	/// <summary>
	/// Short cuts on a component's transform (world position and Euler angles).
	/// </summary>
	public static class TransformExtensions
	{
		public static T GetSafeComponent<T> (this Component component)
		{
			T result = component.GetComponent<T> ();
			// The error is only logged; callers still receive the missing result and must handle
			// it.
			if (result == null) {
				Debug.LogError ("Expected to find component of type " + typeof(T) + " on " + component.name + " but found none");
			}
			return result;
		}

		public static void SetX (this Component component, float x)
		{
			Vector3 position = component.transform.position;
			position.x = x;
			component.transform.position = position;
		}

		public static void SetY (this Component component, float y)
		{
			Vector3 position = component.transform.position;
			position.y = y;
			component.transform.position = position;
		}

		/// <summary>
		/// This does the same as SetXEulerAngle.
		/// </summary>
		public static void SetXRotation (this Component component, float angle)
		{
			SetXEulerAngle (component, angle);
		}

		public static void SetXEulerAngle (this Component component, float angle)
		{
			Vector3 angles = component.transform.eulerAngles;
			angles.x = angle;
			component.transform.eulerAngles = angles;
		}

		public static void SetYEulerAngle (this Component component, float angle)
		{
			Vector3 angles = component.transform.eulerAngles;
			angles.y = angle;
			component.transform.eulerAngles = angles;
		}
	}
}
