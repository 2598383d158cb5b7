/*
 * Runs a state machine by method name. The state's string form is joined with a suffix, and the
 * matching parameterless instance method is found by reflection, searching the type and then its
 * bases. Setting currentState calls the old state's exit method, then the new state's enter
 * method. Each frame callback calls the current state's method of the same suffix; missing methods
 * are skipped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Setting currentState calls &lt;Old&gt;_ExitState, then &lt;New&gt;_EnterState; every frame the
/// state's &lt;State&gt;_Update, _FixedUpdate and _LateUpdate are called where it has them.
/// </summary>
public class StateMachineBehaviourEx : MonoBehaviour
{
	/// <summary>
	/// The key includes the concrete type's full name, and a null result is cached too, so each
	/// lookup happens only once per type.
	/// </summary>
	private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
	private object state;

	public object currentState {
		get { return state; }
		set {
			if (state != null) {
				Call (state + "_ExitState");
			}
			state = value;
			Call (state + "_EnterState");
		}
	}

	/// <summary>
	/// Subclasses do their setup here, because Awake is private to this class.
	/// </summary>
	protected virtual void OnAwake ()
	{
	}

	void Awake ()
	{
		OnAwake ();
	}

	void Update ()
	{
		if (state != null) {
			Call (state + "_Update");
		}
	}

	void FixedUpdate ()
	{
		if (state != null) {
			Call (state + "_FixedUpdate");
		}
	}

	void LateUpdate ()
	{
		if (state != null) {
			Call (state + "_LateUpdate");
		}
	}

	private void Call (string name)
	{
		string key = GetType ().FullName + "." + name;
		MethodInfo method;
		if (!methods.TryGetValue (key, out method)) {
			for (Type t = GetType (); method == null && t != null; t = t.BaseType) {
				method = t.GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			methods [key] = method;
		}
		if (method == null) {
			return;
		}
		try {
			method.Invoke (this, null);
		} catch (TargetInvocationException e) {
			// The state method's own exception is rethrown with its original stack trace instead
			// of the reflection wrapper.
			ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
		}
	}
}
