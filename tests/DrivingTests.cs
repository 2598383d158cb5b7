/*
 * Drives a freshly built scene frame by frame through the Host and checks the car's own behaviour
 * on the road against fixed positions, speeds, states and sounds. Each test places the car with
 * Teleport or waits with StepUntil, then reads state through the static shortcuts inherited from
 * SceneTest. The expected numbers rest on the base forward speed of 10.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs of the car itself: run start, ground, lanes, drop, push, road sections, walls,
/// camera, visuals, wheel tracks, pause and the Begin and UI states.
/// </summary>
public class DrivingTests : SceneTest
{
	[Fact]
	public void RunStartInitsEveryPartAndDrivesAlongZ()
	{
		// The coins are set before the first step so that the check below shows starting the run
		// zeroes them.
		CoinsNumAIGameRun.Instance.coins = 5;
		Host.Step();
		Assert.Equal(CarController.CarControllerState.Run, Car.currentState);
		Assert.Equal(CameraMoveTo.CameraMoveToState.RunNormal, CameraMoveTo.Instance.currentState);
		Assert.Equal(0, CoinsNumAIGameRun.Instance.coins);
		Assert.Equal(5, Speed.roadSpeed.acc);
		Assert.Equal(10, Car.GetCurForwardSpeed());
		// Ten frames at speed 10 are expected to carry the car to z = 2.2, straight down the
		// centre lane.
		Host.Step(10);
		Assert.Equal(2.2f, CarPos.z, 2);
		Assert.Equal(0, CarPos.x);
	}

	[Fact]
	public void CarRidesAboveTheRoadPitchesOnAStepAndFallsAcrossAGap()
	{
		Host.Step(5);
		// 0.18 is the same lift above the road top that Teleport applies, so the car settles at
		// that height when resting on the road.
		Assert.Equal(0.18f, CarPos.y, 3);
		Teleport(149.7f);
		Host.Step();
		Assert.Equal(0.28f, CarPos.y, 3);
		Teleport(39);
		StepUntil(() => CarPos.z > 40);
		// SignedAngle turns the Euler x into a range around zero, so a nose-up pitch reads as a
		// negative angle below -1 degree.
		Assert.True(SignedAngle(Car.transform.eulerAngles.x) < -1);
		// The accel area before the gap brings the car across it; a slow car falls in.
		Teleport(130);
		// The car must first dip below 0.25 and later be back at 0.28 past z = 153; both waits
		// fail the test after 500 frames.
		StepUntil(() => CarPos.y < 0.25f);
		StepUntil(() => CarPos.z > 153);
		Assert.Equal(0.28f, CarPos.y, 2);
		Assert.True(Playing(AudioManager.Instance.dropSandCarAudio));
	}

	[Fact]
	public void SwipeChangesLaneAndTheEdgeIsALightCrash()
	{
		Host.Step();
		GameScene.Swipe(DirectionState.Right);
		Host.Step();
		Assert.True(Car.GetComponent<Animation>()["Right"].time > 0);
		Assert.True(Playing(AudioManager.Instance.switchTrackAudio));
		Host.Step(20);
		// One swipe moves the car one lane, from x = 0 to x = 1, within 20 frames.
		Assert.Equal(1, CarPos.x, 3);
		Assert.Equal(CarPos.x - 2, Obj("CameraRig").transform.position.x, 3);
		GameScene.Swipe(DirectionState.Right);
		Host.Step();
		Assert.True(Speed.barrierSpeed.IsActive);
		// A second right swipe from x = 1 is expected to crash the car lightly, activating the
		// barrier speed and pushing it briefly past x = 1 before it returns.
		Assert.True(CarPos.x > 1);
		Host.Step(20);
		Assert.Equal(1, CarPos.x, 3);
	}

	[Fact]
	public void DropStopsTheCameraAndRespawnsAhead()
	{
		Teleport(209);
		StepUntil(() => InState(CarController.CarControllerState.Run_Droping));
		float enterZ = CarPos.z;
		Vector3 camera = Obj("CameraRig").transform.position;
		Host.Step(27);
		// The camera's z must not move at all while the car is dropping, so an exact comparison is
		// used.
		Assert.Equal(camera.z, Obj("CameraRig").transform.position.z);
		Assert.True(CarPos.y < 0.2f);
		Assert.True(Playing(AudioManager.Instance.dropAudio));
		StepUntil(() => InState(CarController.CarControllerState.Run));
		// After the drop the car is expected back in Run about one unit ahead of where the drop
		// began.
		Assert.Equal(enterZ + 1, CarPos.z, 1);
		Assert.Equal(0.29f, CarPos.y, 2);
		Host.Step(5);
		Assert.True(Obj("CameraRig").transform.position.z > camera.z);
		// The car stops completely after respawning and must be moving again, above speed 1,
		// within 20 frames.
		StepUntil(() => Car.GetCurForwardSpeed() == 0);
		Host.Step(20);
		Assert.True(Car.GetCurForwardSpeed() > 1);
	}

	[Fact]
	public void PushBarrierKnocksTheCarBackToTheCentre()
	{
		Teleport(216);
		Host.Step();
		GameScene.Swipe(DirectionState.Left);
		StepUntil(() => InState(CarController.CarControllerState.Run_BePushing));
		StepUntil(() => InState(CarController.CarControllerState.Run));
		Assert.Equal(0, CarPos.x, 3);
		// The narrow z range pins where the push ends, not only that it happened.
		Assert.InRange(CarPos.z, 222.9f, 223.11f);
		float z = CarPos.z;
		Host.Step(20);
		Assert.True(CarPos.z > z);
		Assert.Equal(CarController.CarControllerState.Run, Car.currentState);
	}

	[Fact]
	public void RoadSectionsSetSandAndBaseSpeed()
	{
		StepUntil(() => CarPos.z > 4);
		Assert.Equal(Part<RoadSetting>("SandRoad"), RoadSetting.CurRoad);
		// On sand the target speed is 12, above the base of 10 restored at the end of the test.
		Assert.Equal(12, Speed.roadSpeed.TargetSpeed);
		Assert.True(Car.effectSand.Result);
		Assert.True(Part<ParticleSystem>("SandFx").isPlaying);
		Teleport(205);
		StepUntil(() => CarPos.z > 208);
		Assert.False(Car.effectSand.Result);
		Assert.False(CarCommonProps.tracks[0].track);
		Assert.Equal(10, Speed.roadSpeed.TargetSpeed);
	}

	[Fact]
	public void WallNarrowsTheLanesWhileTheCarIsInside()
	{
		StepUntil(() => CarPos.z > 10);
		GameScene.Swipe(DirectionState.Left);
		Host.Step(20);
		// The first left swipe leaves the car at x = 0, which shows the left lane is closed at
		// this point.
		Assert.Equal(0, CarPos.x, 3);
		StepUntil(() => CarPos.z > 18);
		GameScene.Swipe(DirectionState.Left);
		Host.Step(20);
		Assert.Equal(-1, CarPos.x, 3);
	}

	[Fact]
	public void CameraFollowsTheCarAtTheSideOffset()
	{
		Host.Step(30);
		Vector3 offset = Obj("CameraRig").transform.position - CarPos;
		Assert.Equal(2, offset.x, 3);
		Assert.Equal(2.5f, offset.y, 3);
		// The lower bound allows the camera up to one frame of lag at speed 12, that is 12 times
		// Host.FrameTime behind the -3.5 offset.
		Assert.InRange(offset.z, -3.5f - 12 * Host.FrameTime, -3.5f);
	}

	[Fact]
	public void WheelsSpinAndSteerAndGameOverStopsTheCar()
	{
		Host.Step(5);
		Quaternion before = Obj("WheelBL").transform.localRotation;
		Host.Step();
		Assert.NotEqual(before, Obj("WheelBL").transform.localRotation);
		GameScene.Swipe(DirectionState.Right);
		Host.Step(5);
		Assert.True(SignedAngle(Obj("PivotFL").transform.localEulerAngles.y) > 5);
		Host.Step(20);
		Assert.Equal(0, SignedAngle(Obj("PivotFL").transform.localEulerAngles.y), 2);
		// Three frames after this call the car component must be disabled, its animation stopped
		// and the car back at the origin.
		Car.OnDisableMine();
		Host.Step(3);
		Assert.False(Car.GetComponent<Car>().enabled);
		Assert.False(Car.GetComponent<Animation>().isPlaying);
		Assert.Equal(Vector3.zero, CarPos);
		Car.GetComponent<Car>().enabled = true;
		Host.Step();
		Assert.Equal(1, Car.GetComponent<Animation>()["Drive"].speed);
	}

	[Fact]
	public void WheelTracksLayATrailAndClear()
	{
		StepUntil(() => CarPos.z > 8);
		WheelTrack track = CarCommonProps.tracks[0];
		Assert.Equal(Obj("WheelBL").transform, track.wheel);
		Vector3[] vertices = track.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Contains(vertices, v => v.y == 0.01f && v.z > 7);
		CarCommonProps.ClearTracks();
		// Clearing is expected to move every vertex of the track mesh to Vector3.down.
		Assert.All(track.GetComponent<MeshFilter>().mesh.vertices, v => Assert.Equal(Vector3.down, v));
		CarCommonProps.CloseTracks();
		Assert.False(track.enabled);
	}

	[Fact]
	public void PauseStopsTimeScaledMotionAndContinueResumes()
	{
		Host.Step(5);
		Vector3 car = CarPos, barrel = Obj("Barrel").transform.position;
		Car.Pause();
		// While paused, both the car and the barrel must keep exactly the positions recorded
		// before the pause.
		Host.Step(10);
		Assert.Equal(car, CarPos);
		Assert.Equal(barrel, Obj("Barrel").transform.position);
		Car.Continue();
		Host.Step(10);
		Assert.True(CarPos.z > car.z);
		Assert.True(Obj("Barrel").transform.position.z < barrel.z);
	}

	[Fact]
	public void BeginFollowsTheLookAtPointAndUiResetsTheCar()
	{
		Host.Step();
		Car.currentState = CarController.CarControllerState.Begin;
		Transform point = CameraLookAt.Instance.transform;
		for (int i = 0; i < 17; i++)
		{
			point.position = point.position + new Vector3(0.2f, 0, 0);
			Host.Step();
			// Ten frames into the look-at point's movement the car still faces straight ahead with
			// a yaw of 0.
			if (i == 10) Assert.Equal(0, Car.transform.eulerAngles.y, 2);
		}
		Assert.Equal(new Vector3(point.position.x, 0, 30), CarPos);
		Assert.Equal(10, Car.GetComponent<Car>().carSpeed, 2);
		Assert.Equal(90, Car.transform.eulerAngles.y, 1);
		// The UI state is checked without a step, so assigning currentState alone must reset the
		// local position and rotation.
		Car.currentState = CarController.CarControllerState.UI;
		Assert.Equal(Vector3.zero, Car.transform.localPosition);
		Assert.Equal(Quaternion.identity, Car.transform.localRotation);
	}
}
