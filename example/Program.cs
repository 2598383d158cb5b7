/*
 * Plays a scripted drive through the built scene. Each loop pass either performs the next swipe
 * once the car passes its z, or steps one frame. Watch prints a line only when the visible state
 * string changes. The loop ends after 3000 counted frames or when TimeScaleNodeHead's scale is 0.
 * Ten more frames then run before the summary is printed.
 */
using System;
using UnityEngine;

/// <summary>
/// Loads the scene, plays the run as a player would (swipes at set points) and prints what
/// happens, frame by frame, then a summary.
/// </summary>
public static class Program
{
	/// <summary>
	/// The last printed state; it starts empty, so the first Watch always prints.
	/// </summary>
	static string last = "";

	public static void Main()
	{
		GameScene.Build();
		Watch(0);
		(float z, DirectionState swipe, string note)[] script = {
			(13.5f, DirectionState.Left, "swipe left beside the wall"),
			(24, DirectionState.Left, "swipe left"),
			(43, DirectionState.Right, "swipe right"),
			(216, DirectionState.Left, "swipe left towards the push barrier"),
		};
		int next = 0, frame = 0;
		while (frame < 3000 && TimeScaleNodeHead.Instance.TimeScale > 0)
		{
			float z = GameScene.CarPosition.z;
			// The magnet flag is on only for z strictly between 28 and 40, around the MagnetCoin
			// at 34.
			Coin.isInMagnet = z > 28 && z < 40;
			// At most one script entry runs per pass, so entries already passed fire on
			// consecutive passes.
			if (next < script.Length && z >= script[next].z)
			{
				Console.WriteLine("-- " + script[next].note);
				GameScene.Swipe(script[next++].swipe);
				// A swipe steps two frames, so the frame count advances by 2.
				frame += 2;
			}
			else
			{
				Host.Step();
				frame++;
			}
			Watch(frame);
		}
		// Ten further frames let effects after the end settle before the summary reads them.
		Host.Step(10);
		CarController car = GameScene.Car;
		Console.WriteLine("== summary: car at " + car.transform.position + ", speed " + car.GetCurForwardSpeed().ToString("F1")
			+ ", lane x " + car.transform.position.x.ToString("F1") + ", coins " + CoinsNumAIGameRun.Instance.coins
			+ ", rings " + GameRunQuan.Instance.quanNum + ", fuel " + Gas_UI_AI.Instance.oil + ", nitro " + N2O_UI_AI.Instance.n2oTime.ToString("F1")
			+ ", paused " + (TimeScaleNodeHead.Instance.TimeScale == 0) + ", end-line guide shown " + GameScene.Objects["Guid_EndLine"].active);
	}

	/// <summary>Prints a line whenever something the player would see changes.</summary>
	static void Watch(int frame)
	{
		CarController car = GameScene.Car;
		CarController.ForwardSpeed speed = CarCommonProps.Instance.m_forwardSpeed;
		Vector3 p = car.transform.position;
		// "In the air" means more than 0.5 above the road top; "falling" means below it. The lane
		// is x rounded to the nearest whole number.
		string state = "car " + car.currentState + ", camera " + CameraMoveTo.Instance.currentState
			+ ", lane " + (int)Math.Round(p.x) + (p.y > GameScene.Top(p.z) + 0.5f ? ", in the air" : p.y < GameScene.Top(p.z) ? ", falling" : "")
			+ (speed.barrierSpeed.IsActive ? ", speed cut" : "") + (speed.jumpSpeed.IsActive ? ", jump boost" : "")
			+ (speed.accAreaSpeed.IsActive ? ", accel area" : "") + (speed.n2oSpeed.IsActive ? ", N2O" : "")
			+ ", shake " + SmoothFollowController.Instance.currentState
			+ (AudioManager.AudioCrash.cur == null ? "" : ", crash sound " + (AIParent.BarrierType)Array.IndexOf(AudioManager.Instance.crashAudios, AudioManager.AudioCrash.cur))
			+ ", coins " + CoinsNumAIGameRun.Instance.coins + ", rings " + GameRunQuan.Instance.quanNum
			+ ", fuel " + Gas_UI_AI.Instance.oil + ", paused " + (TimeScaleNodeHead.Instance.TimeScale == 0);
		if (state == last) return;
		last = state;
		Console.WriteLine(string.Format("frame {0,4} z {1,6:F1} speed {2,5:F1}: {3}", frame, p.z, car.GetCurForwardSpeed(), state));
	}
}
