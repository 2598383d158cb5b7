/*
 * Checks the rules the road behaviours depend on: how speed sources raise, lower and restore the
 * car's speed, how crashes depend on invincibility and car properties, how lane limits and swipe
 * input behave, how the first-time guides gate input and the finish line, and how time scales
 * multiply down the TimeScaleNode tree. Tests change static or car data before the first step
 * where the rule is read at run start.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: speed sources, lane limits and input, crashes, car data, the
/// first-time guide and the time scale tree.
/// </summary>
public class RuleTests : SceneTest
{
	[Fact]
	public void PublicSpeedPullsAnOverFastCarDownAndCrashesRecover()
	{
		Host.Step();
		LSpeed.curSpeed = 30;
		Host.Step();
		Assert.True(Speed.publicSpeed.IsActive);
		// After one frame the speed falls from 30 by publicSpeed.acc multiplied by the frame time.
		Assert.Equal(30 - Speed.publicSpeed.acc * Host.FrameTime, Car.GetCurForwardSpeed(), 3);
		StepUntil(() => Car.GetCurForwardSpeed() == 10);
		Car.Crash(0.5f, false);
		StepUntil(() => !Speed.barrierSpeed.IsActive);
		// Crashing with a factor of 0.5 from speed 10 leaves 5 once the barrier speed ends,
		// recovering to 10 within 50 frames.
		Assert.Equal(5, Car.GetCurForwardSpeed());
		Host.Step(50);
		Assert.Equal(10, Car.GetCurForwardSpeed(), 3);
	}

	[Fact]
	public void InvincibleCrashOnlyPlaysTheSound()
	{
		Host.Step();
		CarController.invincible = true;
		AudioManager.AudioCrash.TestCur(AIParent.BarrierType.Box);
		Car.Crash(0.5f, true);
		Assert.False(Speed.barrierSpeed.IsActive);
		Assert.True(Playing(AudioManager.AudioCrash.cur));
		Assert.Equal(SmoothFollowController.SmothFollowControllerEnum.Rest, SmoothFollowController.Instance.currentState);
	}

	[Fact]
	public void LossLessCarSoftensSpecialCrashesOnly()
	{
		AllCarsManager.Instance.cars[0].specialProperties[(int)CarData.SpecialPropertyType.B_LossLessSpeed] = 0.4f;
		Host.Step();
		AudioManager.AudioCrash.TestCur(AIParent.BarrierType.Stone);
		Car.Crash(0.5f, true);
		// With the property at 0.4, a crash with the flag set yields a target of 8, while the same
		// crash without the flag still gives 5.
		Assert.Equal(8, Speed.barrierSpeed.TargetSpeed, 3);
		Car.Crash(0.5f, false);
		Assert.Equal(5, Speed.barrierSpeed.TargetSpeed, 3);
	}

	[Fact]
	public void BeachCarKeepsTheBaseSpeedOnSand()
	{
		AllCarsManager.Instance.cars[0].specialProperties[(int)CarData.SpecialPropertyType.D_NotSlowDownOnBeach] = 1;
		StepUntil(() => CarPos.z > 5);
		Assert.Equal(10, Speed.roadSpeed.TargetSpeed);
	}

	[Fact]
	public void SwipeDuringAMoveAndAtTheLeftEdgeAreHandled()
	{
		Host.Step();
		GameScene.Swipe(DirectionState.Left);
		Host.Step(3);
		// The second swipe comes 3 frames into the first move and must still end one lane over,
		// without a crash.
		GameScene.Swipe(DirectionState.Left);
		Host.Step(20);
		Assert.Equal(-1, CarPos.x, 3);
		Assert.False(Speed.barrierSpeed.IsActive);
		GameScene.Swipe(DirectionState.Left);
		Host.Step();
		Assert.True(Speed.barrierSpeed.IsActive);
		Assert.True(CarPos.x < -1);
		Host.Step(20);
		Assert.Equal(-1, CarPos.x, 3);
	}

	[Fact]
	public void SlowOrShortSwipesAndAClosedInputMoveNothing()
	{
		Host.Step();
		Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(400, 0) } };
		Host.Step();
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(420, 0) } };
		// The first move covers only 20 pixels and the next comes 40 frames later, so neither
		// counts as a swipe.
		Host.Step(40);
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(500, 0) } };
		Host.Step();
		Input.touches = new Touch[0];
		Host.Step(20);
		Assert.Equal(0, CarPos.x);
		// With input closed even a full swipe must leave the car in the centre lane.
		MyInput.Open = false;
		GameScene.Swipe(DirectionState.Right);
		Host.Step(20);
		Assert.Equal(0, CarPos.x);
	}

	[Fact]
	public void NewRunWithoutTheN2OGuideKeepsInputClosed()
	{
		MyInput.Open = false;
		PlayerGuid.guidN2O.Data = false;
		Host.Step();
		GameScene.Swipe(DirectionState.Right);
		Host.Step(20);
		Assert.Equal(0, CarPos.x);
	}

	[Fact]
	public void FinishLineSeenBeforeOnlyRefuels()
	{
		PlayerGuid.guidEndLine.Data = true;
		Teleport(236);
		StepUntil(() => Gas_UI_AI.Instance.oil == 100);
		Assert.Equal(1, TimeScaleNodeHead.Instance.TimeScale);
		Assert.False(Obj("Guid_EndLine").active);
		Assert.True(Playing(AudioManager.Instance.finishAudio));
	}

	[Fact]
	public void SharkOutOfTheCarsLaneStaysWaiting()
	{
		Teleport(30);
		StepUntil(() => CarPos.z > 37);
		Assert.False(Part<Animation>("Shark").isPlaying);
		Assert.Equal(0, Obj("SharkBody").transform.eulerAngles.z, 3);
		Assert.False(Speed.barrierSpeed.IsActive);
	}

	[Fact]
	public void TimeScaleMultipliesDownTheTree()
	{
		Host.Step();
		Part<TimeScaleNode>("Shark").timeScale = 0.5f;
		TimeScaleNodeHead.Instance.TimeScale = 0.5f;
		// SharkBody inherits 0.5 from the Shark node and 0.5 from the head, 0.5 × 0.5 = 0.25, so
		// its DeltaTime is 0.005, a quarter of a 0.02 frame delta.
		Assert.Equal(0.25f, Part<TimeScaleNode>("SharkBody").TimeScaleHierarchy);
		Assert.Equal(0.005f, Part<TimeScaleNode>("SharkBody").DeltaTime, 5);
		Assert.Equal(0.5f, Car.GetComponent<TimeScaleNode>().TimeScaleHierarchy);
	}
}
