/*
 * Checks each road item and helper in a fresh scene: crashes against box, shark and stone, moving
 * decorations, jump boards, acceleration areas, pickups, the nitro can, rings, the finish line,
 * followers of the car, the UI viewport, visual effects, TongStand tuning and Kit's maths helpers.
 * Most tests teleport the car ahead of an item, step until a condition holds, then compare speeds,
 * camera states, sounds and components. A crash is identified by comparing AudioCrash.cur with the
 * crash sound indexed by the barrier type.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs of the items along the road, the followers, the viewport, the effects, the item tuning
/// and Kit.
/// </summary>
public class ItemTests : SceneTest
{
	[Fact]
	public void BoxCrashCutsSpeedShakesAndStopsItsBarrel()
	{
		Teleport(52);
		StepUntil(() => Speed.barrierSpeed.IsActive);
		// A box crash halves the forward speed, 0.5 × 10 = 5.
		Assert.Equal(0.5f * 10, Speed.barrierSpeed.TargetSpeed, 1);
		Assert.Equal(SmoothFollowController.SmothFollowControllerEnum.Shake, SmoothFollowController.Instance.currentState);
		Assert.Same(AudioManager.Instance.crashAudios[(int)AIParent.BarrierType.Drum], AudioManager.AudioCrash.cur);
		Assert.True(Playing(AudioManager.AudioCrash.cur));
		Assert.True(Part<FlyCommon>("BarrelBody").enabled);
		Assert.True(Part<SuperTong>("BarrelBody").crashed);
		Host.Step(40);
		Assert.Equal(SmoothFollowController.SmothFollowControllerEnum.Rest, SmoothFollowController.Instance.currentState);
		// Once the shake ends, the main camera must be back at a local position of exactly zero.
		Assert.Equal(Vector3.zero, Obj("Main Camera").transform.localPosition);
		Assert.True(Car.GetCurForwardSpeed() > 6);
	}

	[Fact]
	public void SharkLeapsWhenTheCarIsInItsLaneAndCrashes()
	{
		Teleport(26);
		Host.Step();
		GameScene.Swipe(DirectionState.Left);
		Transform body = Obj("SharkBody").transform;
		StepUntil(() => SignedAngle(body.eulerAngles.z) > 40);
		// The leap must start no farther from z = 36 than the car travels in 0.35 seconds at its
		// current speed.
		Assert.True(36 - CarPos.z <= Car.GetCurForwardSpeed() * 0.35f);
		Assert.True(Playing(AudioManager.Instance.sharkAudio));
		Assert.True(Part<Animation>("Shark").isPlaying);
		Host.Step(3);
		// Three frames after passing 40 degrees the shark's roll must still be below 45.
		Assert.True(SignedAngle(body.eulerAngles.z) < 45);
		StepUntil(() => Speed.barrierSpeed.IsActive);
		Assert.Same(AudioManager.Instance.crashAudios[(int)AIParent.BarrierType.Shark], AudioManager.AudioCrash.cur);
		Assert.True(Part<SharkFly>("SharkBody").enabled);
	}

	[Fact]
	public void StoneDropsInTimeThenDustsAndStands()
	{
		Teleport(70);
		MeshRenderer rock = Part<MeshRenderer>("Rock");
		Host.Step();
		Assert.False(rock.enabled);
		StepUntil(() => rock.enabled);
		// Together with the next assert this pins the moment the rock appears: within 0.3 units
		// after the distance to z = 85 falls to speed × 0.5 + 5.
		Assert.InRange(85 - CarPos.z, 0, Car.GetCurForwardSpeed() * 0.5f + 5);
		Assert.True(85 - CarPos.z > Car.GetCurForwardSpeed() * 0.5f + 5 - 0.3f);
		StepUntil(() => Part<ParticleSystem>("Stone").isPlaying);
		Assert.True(Playing(AudioManager.Instance.dropSandStoneAudio));
		StepUntil(() => Speed.barrierSpeed.IsActive);
		Assert.Same(AudioManager.Instance.crashAudios[(int)AIParent.BarrierType.Stone], AudioManager.AudioCrash.cur);
		Assert.True(Part<FlyCommon>("Rock").enabled);
	}

	[Fact]
	public void MovingItemsRollMoveAndSpin()
	{
		Host.Step(50);
		// Fifty frames from the start are expected to leave the items at these exact positions and
		// angles.
		Assert.Equal(59, Obj("Barrel").transform.position.z, 2);
		Assert.Equal(75, Obj("FactoryBox").transform.position.z, 2);
		Assert.Equal(180, Obj("Windmill").transform.eulerAngles.y, 1);
		Assert.Equal(180, Obj("RingIn").transform.eulerAngles.z, 1);
	}

	[Fact]
	public void JumpBoardAndStandLaunchTheCar()
	{
		Teleport(155);
		StepUntil(() => Speed.jumpSpeed.IsActive);
		Assert.True(Playing(AudioManager.Instance.jumpAudio));
		// Launching disables the board's collider, so the car cannot be launched twice by the same
		// board.
		Assert.False(Part<BoxCollider>("Jumpboard").enabled);
		StepUntil(() => !Speed.jumpSpeed.IsActive);
		Assert.Equal(20, Car.GetCurForwardSpeed(), 1);
		Assert.True(CarPos.y > 0.5f);
		StepUntil(() => CarPos.y < 0.3f);
		StepUntil(() => CarPos.z > 191 && CarPos.y > 0.6f);
		// Turning the board off and on again must re-enable its collider.
		Obj("Jumpboard").active = false;
		Obj("Jumpboard").active = true;
		Assert.True(Part<BoxCollider>("Jumpboard").enabled);
	}

	[Fact]
	public void NestedAccelAreasBoostOnceUntilTheLastExit()
	{
		Teleport(130);
		StepUntil(() => AccArea.IsIn());
		Assert.True(Speed.accAreaSpeed.IsActive);
		Assert.True(Playing(AudioManager.Instance.accAudio));
		Assert.True(Part<ParticleSystem>("AccFx").isPlaying);
		StepUntil(() => CarPos.z > 144);
		// Past z = 144 the car is still inside at least one area, so the boost must still be
		// active.
		Assert.True(Speed.accAreaSpeed.IsActive);
		StepUntil(() => !AccArea.IsIn());
		// The boost ends only at the last exit, beyond z = 146, and then the speed is allowed up
		// to 200 frames to return to 10.
		Assert.True(CarPos.z > 146);
		Assert.False(Playing(AudioManager.Instance.accAudio));
		StepUntil(() => Car.GetCurForwardSpeed() == 10, 200);
	}

	[Fact]
	public void PickupsCountAndCoinsSpinBobAndResetOutOfSight()
	{
		Transform coin = Obj("Coin").transform;
		Host.Step(10);
		Assert.NotEqual(0, coin.eulerAngles.y);
		Assert.NotEqual(0.68f, coin.position.y);
		StepUntil(() => CarPos.z > 12);
		Assert.Equal(1, CoinsNumAIGameRun.Instance.coins);
		// Collecting the coin is expected to count one coin and leave the oil at 70.
		Assert.Equal(70, Gas_UI_AI.Instance.oil);
		Assert.False(Obj("Coin").active);
		StepUntil(() => !Obj("MagnetCoin").active);
		Assert.True(CarPos.z > 35);
		// The magnet coin is reset to its start position without being counted, so the coin count
		// stays at 1.
		Assert.Equal(new Vector3(1, 0.68f, 34), Obj("MagnetCoin").transform.localPosition);
		Assert.Equal(1, CoinsNumAIGameRun.Instance.coins);
	}

	[Fact]
	public void MagnetPullsCoinsFromAfar()
	{
		Coin.isInMagnet = true;
		StepUntil(() => CoinsNumAIGameRun.Instance.coins == 2);
		Coin.isInMagnet = false;
		// With the magnet on, two coins must be collected before the car reaches z = 20.
		Assert.True(CarPos.z < 20);
	}

	[Fact]
	public void NitroCanGivesN2OUntilItIsSpent()
	{
		Teleport(90);
		StepUntil(() => Car.GetCurForwardSpeed() > 12.5f);
		Assert.True(CarController.invincible);
		Assert.True(Part<ParticleSystem>("N2O_L").isPlaying);
		Assert.True(Playing(AudioManager.Instance.n2oAudio));
		Assert.Equal(CameraMoveTo.CameraMoveToState.RunHighSpeed, CameraMoveTo.Instance.currentState);
		// At high speed the camera rig must sit 8 units behind the car.
		Assert.Equal(-8, Obj("CameraRig").transform.position.z - CarPos.z, 0);
		StepUntil(() => !CarController.invincible, 120);
		Assert.Equal(CameraMoveTo.CameraMoveToState.RunNormal, CameraMoveTo.Instance.currentState);
		Assert.False(Speed.n2oSpeed.IsActive);
		Assert.False(Playing(AudioManager.Instance.n2oAudio));
	}

	[Fact]
	public void RingCountsOnceAndHidesItsShadow()
	{
		Teleport(116);
		StepUntil(() => GameRunQuan.Instance.quanNum == 1);
		Assert.True(Playing(AudioManager.Instance.circleAudio));
		Assert.True(Part<Animation>("Ring").isPlaying);
		Assert.False(Obj("RingShadow").active);
		// Moving back into the ring and stepping 40 frames must not count it a second time.
		Teleport(118);
		Host.Step(40);
		Assert.Equal(1, GameRunQuan.Instance.quanNum);
	}

	[Fact]
	public void FinishLinePausesAndShowsTheGuideTheFirstTime()
	{
		Teleport(236);
		StepUntil(() => Gas_UI_AI.Instance.oil == 100);
		// The first crossing sets the time scale to 0 and shows the guide.
		Assert.Equal(0, TimeScaleNodeHead.Instance.TimeScale);
		Assert.True(Obj("Guid_EndLine").active);
		Assert.True((bool)PlayerGuid.guidEndLine);
		Assert.True(Playing(AudioManager.Instance.finishAudio));
	}

	[Fact]
	public void FollowersTrackTheCar()
	{
		Host.Step();
		GameScene.Swipe(DirectionState.Right);
		Host.Step(20);
		Assert.Equal(CarPos, Obj("PlayerShadow").transform.position);
		Assert.Equal(-1, Obj("BlobShadow").transform.forward.y, 3);
		// The light follows the car's lane: at x = 1 it is expected at -(1 + 2) × 0.5 = -1.5.
		Assert.Equal(-(CarPos.x + 2) * 0.5f, Obj("Light").transform.position.x, 3);
		Assert.Equal(CarPos.z, Obj("Light").transform.position.z, 3);
	}

	[Fact]
	public void ViewportMapsTheAreaBetweenItsCorners()
	{
		Host.Step(2);
		Camera main = Part<Camera>("Main Camera"), ui = Part<Camera>("UICamera");
		Vector3 tl = main.WorldToScreenPoint(Obj("TopLeft").transform.position);
		Vector3 br = main.WorldToScreenPoint(Obj("BottomRight").transform.position);
		// The UI camera's rect must start where the TopLeft and BottomRight markers project on the
		// main camera's screen, as fractions of the screen size.
		Assert.Equal(tl.x / Screen.width, ui.rect.x, 4);
		Assert.Equal(br.y / Screen.height, ui.rect.y, 4);
		Assert.Equal(0.2f, ui.rect.height, 4);
		Assert.Equal(0.2f, ui.orthographicSize, 4);
	}

	[Fact]
	public void EffectsScrollLerpAndClear()
	{
		Host.Step(50);
		// Water scrolls at -0.025 per second, so its offset tracks Time.time.
		Assert.Equal(-0.025f * Time.time, Part<MeshRenderer>("Water").material.mainTextureOffset.x, 4);
		LerpValue lerp = Part<LerpValue>("LerpValue");
		lerp.Target = 10;
		Host.Step(60);
		Assert.Equal(10f, (float)Field(lerp, "mCur"));
		Car.BeginN2O();
		// Clearing right after starting nitro must stop the particles and reset their playback
		// speed to 1.
		Car.ClearWhenScreenBlack();
		Assert.False(Part<ParticleSystem>("N2O_L").isPlaying);
		Assert.Equal(1, Part<ParticleSystem>("N2O_L").playbackSpeed);
	}

	[Fact]
	public void SetFieldsPicksTheNamedEntryOrLogsAnError()
	{
		Host.Step();
		TongStand stand = Part<TongStand>("TongStand");
		var fields = (TongStand.AiFields[])Field(stand, "fields");
		var two = new[] { fields[0], new TongStand.AiFields { name = "high" } };
		Host.SetField(stand, "fields", two);
		// Both fields and fp are replaced so that the two arrays hold the same two entries.
		Host.SetField(stand, "fp", two);
		stand.SetFields("high");
		Assert.Equal(1, (int)Field(stand, "index"));
		var log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured to find the error text; the finally restores the real writer
		// even if SetFields throws.
		Console.SetOut(log);
		try { stand.SetFields("none"); }
		finally { Console.SetOut(console); }
		Assert.Contains("ERROR", log.ToString());
		// An unknown name must leave the index of the last match unchanged.
		Assert.Equal(1, (int)Field(stand, "index"));
	}

	[Fact]
	public void KitSwapsAndInterpolates()
	{
		int a = 1, b = 2;
		Kit.Swap(ref a, ref b);
		Assert.Equal((2, 1), (a, b));
		Assert.Equal(5, Kit.Linear(0, 10, 0.5f));
		// A t of 2 is expected to give 10, not 20, so Linear clamps t at 1.
		Assert.Equal(10, Kit.Linear(0, 10, 2));
		Assert.Equal(7.5f, Kit.Quadratic(0, 10, 0.5f), 4);
		Assert.Equal(1.5625f, Kit.Cubic(0, 10, 0.25f), 4);
		// The Sigmoid checks pin it to zero at 0, to an odd function and to tanh(1) at 2.
		Assert.Equal(0, Kit.Sigmoid(0), 4);
		Assert.Equal(-Kit.Sigmoid(2), Kit.Sigmoid(-2), 4);
		Assert.Equal((float)Math.Tanh(1), Kit.Sigmoid(2), 4);
	}
}
