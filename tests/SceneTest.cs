/*
 * Builds a fresh scene for each test in the constructor and gives the tests shortcuts to the car,
 * its speed sources, named scene objects and private fields. Parallel runs are disabled because
 * the scene, Host and the singletons are reached through static members.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh copy of the example's scene, not yet started.
/// </summary>
public abstract class SceneTest
{
	protected SceneTest()
	{
		GameScene.Build();
	}

	protected static CarController Car { get { return GameScene.Car; } }
	protected static Vector3 CarPos { get { return GameScene.CarPosition; } }
	protected static CarController.ForwardSpeed Speed { get { return CarCommonProps.Instance.m_forwardSpeed; } }
	protected static GameObject Obj(string name) { return GameScene.Objects[name]; }
	protected static T Part<T>(string name) { return Obj(name).GetComponent<T>(); }

	/// <summary>Puts the car on the road at z in the centre lane.</summary>
	protected static void Teleport(float z)
	{
		// The car is placed 0.18 above the road top at z, in the centre lane.
		Car.transform.position = new Vector3(0, GameScene.Top(z) + 0.18f, z);
	}

	protected static void StepUntil(Func<bool> done, int maxFrames = 500)
	{
		// The condition is checked before every step, so a condition already true costs no frame.
		for (int i = 0; i < maxFrames && !done(); i++) Host.Step();
		Assert.True(done(), "condition not reached");
	}

	protected static object Field(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			// DeclaredOnly with the walk up BaseType finds private fields declared in base
			// classes, which GetType alone would not return.
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(target);
		}
		throw new MissingFieldException(name);
	}

	protected static bool InState(CarController.CarControllerState state) { return state.Equals(Car.currentState); }

	protected static bool Playing(AudioManager.Sound sound) { return sound.source.isPlaying; }

	/// <summary>
	/// Maps 0 to 360 degrees onto -180 to 180, for example 350 becomes -10.
	/// </summary>
	protected static float SignedAngle(float degrees) { return degrees > 180 ? degrees - 360 : degrees; }
}
