/*
 * Builds a scene in code and lets a caller drive it frame by frame. Make creates each root object
 * inactive and queues it in roots, then components are added and wired, many private fields
 * through Host.SetField. Build's last step activates every root together, so no part of the scene
 * is active before all of it is wired. Objects records each made object under its name for later
 * lookup, and a repeated name replaces the earlier entry. After Build, Swipe and RunTo advance the
 * scene through Host.Step and read the car's position through CarPosition.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine's part: builds the scene that Unity would load (managers, camera, car, road and
/// one of each item along it), with its serialized values, then activates it.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// The layer index given to every road box; Build names it "RoadCollider" before any road is
	/// made.
	/// </summary>
	public const int RoadLayer = 8;
	/// <summary>The scene's objects by name.</summary>
	public static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();
	/// <summary>
	/// Only objects made without a parent are added here; each starts inactive and is activated by
	/// the last loop in Build, in the order it was made.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();

	public static CarController Car { get { return CarController.Instance; } }
	public static Vector3 CarPosition { get { return Car.transform.position; } }

	/// <summary>Height of the road's top at z: a step up of 0.1 at z 40, a gap from 150 to 152.</summary>
	public static float Top(float z) { return z < 40 ? 0 : 0.1f; }

	/// <summary>
	/// Build makes objects in a fixed order, because later steps read back earlier ones: CarObject
	/// looks up the wheels in Objects, and Items looks up Objects["Car"].
	/// </summary>
	public static void Build()
	{
		Host.NewScene();
		// Clearing both collections means the final activation loop touches only this build's
		// roots, and name lookups find only this build's objects.
		Objects.Clear();
		roots.Clear();
		Coin.isInMagnet = false;
		Host.layers[RoadLayer] = "RoadCollider";
		PlayerGuid.guidN2O.Data = true;

		Add<TimeScaleNodeHead>(Make("TimeScaleNodeHead"));
		Add<GameManager>(Make("GameManager"));
		Add<AudioManager>(Make("AudioManager"));
		Add<AllCarsManager>(Make("AllCarsManager"));
		Add<RunTimeSpawnedObjectManager>(Make("RunTimeSpawnedObjects"));
		// The point the car drives towards in the Begin state is 30 ahead on z.
		Add<CameraLookAt>(Make("CameraLookAt", new Vector3(0, 0, 30)));
		CarCommonPropsObject();
		Add<MyInput>(Make("MyInput"));
		GameObject ui = Make("UI");
		Add<CoinsNumAIGameRun>(ui);
		Add<GameRunQuan>(ui);
		// The run starts with 50 fuel instead of the component's default of 100.
		Add<Gas_UI_AI>(ui).oil = 50;
		Add<N2O_UI_AI>(ui);
		// The guide is a child of UI, so Make does not queue it in roots. It stays inactive after
		// the final activation until DialogManager.ShowGuid turns on slot 0 (Guid_EndLine).
		GameObject guide = Make("Guid_EndLine", Vector3.zero, ui.transform);
		guide.active = false;
		Add<DialogManager>(ui).dialogs[0] = guide;
		Cameras();
		// The roads cover z -20 to 40, 40 to 150 and 152 to 400, which leaves an open gap from 150
		// to 152.
		Road("Road1", -20, 40);
		Road("Road2", 40, 150);
		Road("Road3", 152, 400);
		CarObject();
		Items();

		// Roots are activated in the order they were made, starting with TimeScaleNodeHead and
		// ending with the last item made in Items.
		foreach (GameObject root in roots) root.active = true;
	}

	static GameObject Make(string name) { return Make(name, Vector3.zero, null); }
	/// <summary>
	/// With a parent, the object follows that parent's activation and position is local to it.
	/// Without one, the object is held inactive in roots. Either way the name becomes its key in
	/// Objects.
	/// </summary>
	static GameObject Make(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent == null)
		{
			go.active = false;
			roots.Add(go);
		}
		else go.transform.parent = parent;
		go.transform.localPosition = position;
		Objects[name] = go;
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>
	/// The center is in the object's local space, so a center of (0, h/2, 0) puts the box's bottom
	/// at the object's origin.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = center;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// namesAndLengths alternates a clip name (string) with its length, which must be a float such
	/// as 1f for the cast to succeed. For example, "Drive", 1f, "Left", 0.3f adds two clips, and
	/// the first name added becomes the default clip.
	/// </summary>
	static Animation Clips(GameObject go, params object[] namesAndLengths)
	{
		Animation anim = go.AddComponent<Animation>();
		for (int i = 0; i < namesAndLengths.Length; i += 2)
			anim.AddClip(new AnimationClip { length = (float)namesAndLengths[i + 1] }, (string)namesAndLengths[i]);
		return anim;
	}

	/// <summary>
	/// The box is centred between the two ends with its top at Top(fromZ). Road2 (40 to 150), for
	/// example, is centred at z 95 and y 0.1 - 0.5 = -0.4. It is 1 high and 110 long, so its top is
	/// at 0.1.
	/// </summary>
	static void Road(string name, float fromZ, float toZ)
	{
		GameObject road = Make(name, new Vector3(0, Top(fromZ) - 0.5f, (fromZ + toZ) / 2));
		road.layer = RoadLayer;
		Box(road, new Vector3(3, 1, toZ - fromZ), Vector3.zero, false);
	}

	/// <summary>
	/// Sets the shared speed sources and the steering curves. Jump and barrier speeds get
	/// offOnReached, so each switches itself off once curSpeed reaches its target; the accel-area
	/// and N2O speeds are given only targets here.
	/// </summary>
	static void CarCommonPropsObject()
	{
		// The prefab gets its WheelTrack component before CarCommonProps is given a reference to
		// it.
		GameObject prefab = Host.Prefab("WheelTrack");
		prefab.AddComponent<WheelTrack>();
		CarCommonProps props = Add<CarCommonProps>(Make("CarCommonProps"));
		Host.SetField(props, "profebRoadTrack", prefab.GetComponent<WheelTrack>());
		CarController.ForwardSpeed speed = props.m_forwardSpeed;
		speed.accAreaSpeed.TargetSpeed = 25;
		speed.n2oSpeed.TargetSpeed = 20;
		speed.jumpSpeed.TargetSpeed = 20;
		speed.jumpSpeed.acc = 40;
		speed.jumpSpeed.offOnReached = true;
		speed.barrierSpeed.acc = 50;
		speed.barrierSpeed.offOnReached = true;
		// The turn curve rises to 15 at 0.15 and falls back to 0 at 0.3, and it serves both the
		// road and the border rotation. The sideways move reaches 1 at 0.3 on the road, but at the
		// border it peaks at 0.3 and returns to 0.
		AnimationCurve turn = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.15f, 15), new Keyframe(0.3f, 0));
		Host.SetField(props.m_motorInput, "aniCurveHorMove", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 1)));
		Host.SetField(props.m_motorInput, "aniCurveHorYRotate", turn);
		Host.SetField(props.m_motorInput, "aniCurveHorMoveBorder", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.15f, 0.3f), new Keyframe(0.3f, 0)));
		Host.SetField(props.m_motorInput, "aniCurveHorYRotateBorder", turn);
	}

	static void Cameras()
	{
		// The rig is tilted 20 degrees about x, and the main camera inherits that tilt as its
		// child.
		GameObject rig = Make("CameraRig");
		rig.transform.rotation = Quaternion.Euler(20, 0, 0);
		Add<CameraMoveTo>(rig);
		GameObject main = Make("Main Camera", Vector3.zero, rig.transform);
		main.tag = "MainCamera";
		Camera mainCamera = Add<Camera>(main);
		Add<SmoothFollowController>(main);
		// These two corners, at x ±2 and y ±1, 5 ahead in the main camera's space, are the
		// rectangle UIViewport reads from sourceCamera.
		GameObject topLeft = Make("TopLeft", new Vector3(-2, 1, 5), main.transform);
		GameObject bottomRight = Make("BottomRight", new Vector3(2, -1, 5), main.transform);
		GameObject uiCamera = Make("UICamera");
		Add<Camera>(uiCamera);
		UIViewport viewport = Add<UIViewport>(uiCamera);
		viewport.sourceCamera = mainCamera;
		viewport.topLeft = topLeft.transform;
		viewport.bottomRight = bottomRight.transform;
	}

	static void CarObject()
	{
		// The car starts 0.18 up. Its box is centred 0.25 up with height 0.5, so the box's bottom
		// sits at the car's origin.
		GameObject car = Make("Car", new Vector3(0, 0.18f, 0));
		car.tag = "Player";
		Box(car, new Vector3(0.6f, 0.5f, 0.8f), new Vector3(0, 0.25f, 0), false);
		Add<Rigidbody>(car);
		Animation other = Clips(car, "Drive", 1f, "Left", 0.3f, "Right", 0.3f);
		Car visuals = Add<Car>(car);
		CarController controller = Add<CarController>(car);
		Host.SetField(controller, "printLog", false);
		Host.SetField(visuals, "otherAnim", other);
		Host.SetField(visuals, "shakeAnim", Clips(Make("Body", Vector3.zero, car.transform), "Shake", 0.5f));
		// The two ray emitters sit 0.4 ahead and 0.4 behind, at the front and back faces of the
		// 0.8-long box.
		Host.SetField(controller, "frontRayEmitter", Make("FrontRay", new Vector3(0, 0, 0.4f), car.transform).transform);
		Host.SetField(controller, "gearRayEmitter", Make("GearRay", new Vector3(0, 0, -0.4f), car.transform).transform);
		string[] wheels = { "FL", "FR", "BL", "BR" };
		for (int i = 0; i < 4; i++)
		{
			// Even i is the left side (x -0.3) and odd i the right (x 0.3); i below 2 is the front
			// (z 0.35), the rest the back. For example, i 3 ("BR") gets (0.3, 0, -0.35). Each
			// wheel hangs under its own pivot.
			GameObject pivot = Make("Pivot" + wheels[i], new Vector3(i % 2 == 0 ? -0.3f : 0.3f, 0, i < 2 ? 0.35f : -0.35f), car.transform);
			Host.SetField(visuals, "wheel" + wheels[i], Make("Wheel" + wheels[i], Vector3.zero, pivot.transform).transform);
		}
		// Only the back wheels go to the controller, read back from Objects by the names the loop
		// just made.
		controller.wheels = new[] { Objects["WheelBL"].transform, Objects["WheelBR"].transform };
		Host.SetField(controller, "psN2O", new[] { Add<ParticleSystem>(Make("N2O_L", Vector3.zero, car.transform)), Add<ParticleSystem>(Make("N2O_R", Vector3.zero, car.transform)) });
		Host.SetField(controller, "psAccArea", Add<ParticleSystem>(Make("AccFx", Vector3.zero, car.transform)));
		Host.SetField(controller.effectSand, "psSand", new[] { Add<ParticleSystem>(Make("SandFx", Vector3.zero, car.transform)) });
		Add<BlobShadowController>(Make("BlobShadow", Vector3.zero, car.transform));
	}

	/// <summary>An item on the road at lane x: its root on the road's top, a trigger box above it.</summary>
	static GameObject Item(string name, float x, float z, Vector3 size, string tag = "Untagged")
	{
		// The trigger's centre is lifted by half its height, so it rests on the road top. ItemSize
		// at z 60, for example, spans y 0.1 to 1.1.
		GameObject item = Make(name, new Vector3(x, Top(z), z));
		item.tag = tag;
		Box(item, size, new Vector3(0, size.y / 2, 0), true);
		return item;
	}

	/// <summary>
	/// ItemSize fits one lane; AcrossRoad is 3 wide, the full width of the road boxes.
	/// </summary>
	static readonly Vector3 ItemSize = new Vector3(0.8f, 1, 0.8f);
	static readonly Vector3 AcrossRoad = new Vector3(3, 2, 1);

	static void CoinItem(string name, Coin.Type type, float x, float z, float value)
	{
		// The coin floats 0.68 above the road top. value is passed through as given: 1 for the
		// coins, 20 for Gas and 2 for N2O.
		GameObject go = Make(name, new Vector3(x, Top(z) + 0.68f, z));
		Add<MeshRenderer>(go);
		Coin coin = Add<Coin>(go);
		Host.SetField(coin, "type", type);
		coin.value = value;
	}

	static void RoadSection(string name, RoadSetting.RoadType type, float speedOffset, float z)
	{
		// The RoadBeginCollider is given the RoadSetting on the same trigger object through its
		// "rs" field.
		GameObject go = Item(name, 0, z, AcrossRoad);
		RoadSetting setting = Add<RoadSetting>(go);
		setting.roadType = type;
		setting.speedOffset = speedOffset;
		Host.SetField(Add<RoadBeginCollider>(go), "rs", setting);
	}

	static T Obstacle<T>(GameObject go, AIParent.BarrierType type, float weight, Fly fly) where T : AIParent
	{
		T obstacle = Add<T>(go);
		obstacle.barrierType = type;
		obstacle.weight = weight;
		obstacle.fly = fly;
		// The fly part starts disabled. A null fly, as used for FactoryBox, skips this step.
		if (fly != null) fly.enabled = false;
		return obstacle;
	}

	/// <summary>
	/// Items are placed in rising z along the route, alongside the points where Program swipes
	/// (13.5, 24, 43 and 216).
	/// </summary>
	static void Items()
	{
		RoadSection("SandRoad", RoadSetting.RoadType.ShaTan, 2, 4);
		CoinItem("Coin", Coin.Type.COIN, 0, 8, 1);
		CoinItem("Gas", Coin.Type.GAS, 0, 11, 20);
		// The wall is centred at z 13 and 8 long, so it runs from 9 to 17.
		Add<WallCollider>(Item("Wall", 0, 13, new Vector3(3, 2, 8))).position = DirectionState.Left;
		// The coin at lane 1, z 34, lies inside the 28 to 40 stretch where Program sets
		// Coin.isInMagnet.
		CoinItem("MagnetCoin", Coin.Type.COIN, 1, 34, 1);

		// The shark root sits off the road at x -4. Its hit box, 3 to the right, lands at x -1,
		// over the road.
		GameObject shark = Make("Shark", new Vector3(-4, Top(36), 36));
		shark.tag = "Barrier";
		Clips(shark, "Shark", 0.6f);
		GameObject sharkBody = Make("SharkBody", Vector3.zero, shark.transform);
		AiShark aiShark = Obstacle<AiShark>(shark, AIParent.BarrierType.Shark, 0.6f, Add<SharkFly>(sharkBody));
		Host.SetField(aiShark, "ani", shark.GetComponent<Animation>());
		GameObject sharkHit = Make("SharkHit", new Vector3(3, 0, 0), shark.transform);
		sharkHit.tag = "Barrier";
		Box(sharkHit, ItemSize, new Vector3(0, 0.5f, 0), true);
		// The hit trigger passes collisions to the shark through its "parent" field.
		Host.SetField(Add<AiSharkCollider>(sharkHit), "parent", aiShark);

		GameObject barrel = Item("Barrel", 0, 60, ItemSize, "Barrier");
		GameObject barrelBody = Make("BarrelBody", Vector3.zero, barrel.transform);
		Obstacle<Box>(barrel, AIParent.BarrierType.Drum, 0.5f, Add<FlyCommon>(barrelBody)).st = Add<SuperTong>(barrelBody);
		Obstacle<AiFactoryBox>(Make("FactoryBox", new Vector3(1, Top(65), 65)), AIParent.BarrierType.Box, 0.5f, null);
		// The windmill's y of 0.1 equals Top(70).
		Add<RotateY>(Make("Windmill", new Vector3(2.5f, 0.1f, 70)));

		GameObject stone = Make("Stone", new Vector3(0, Top(85), 85));
		Make("StoneShadow", Vector3.zero, stone.transform);
		// The rock starts 3 above the stone's base, and its FlyCommon is handed to the obstacle as
		// its fly part.
		GameObject rock = Make("Rock", new Vector3(0, 3, 0), stone.transform);
		Add<MeshRenderer>(rock);
		SuperStone superStone = Obstacle<SuperStone>(stone, AIParent.BarrierType.Stone, 0.5f, Add<FlyCommon>(rock));
		Host.SetField(superStone, "ani", Clips(stone, "Stone", 0.5f));
		Host.SetField(superStone, "psDust", Add<ParticleSystem>(stone));
		GameObject stoneHit = Make("StoneHit", Vector3.zero, stone.transform);
		stoneHit.tag = "Barrier";
		Box(stoneHit, ItemSize, new Vector3(0, 0.5f, 0), true);
		// The stone's hit box uses the same collider type as the shark, with superStone set as its
		// parent.
		Host.SetField(Add<AiSharkCollider>(stoneHit), "parent", superStone);

		CoinItem("N2O", Coin.Type.N2O, 0, 95, 2);
		GameObject box = Item("Box", 0, 105, ItemSize, "Barrier");
		Obstacle<Box>(box, AIParent.BarrierType.Box, 0.5f, Add<FlyCommon>(Make("BoxBody", Vector3.zero, box.transform)));

		GameObject ring = Item("Ring", 0, 120, new Vector3(1.2f, 2, 0.4f));
		Clips(ring, "Hit", 0.3f);
		QuanAIOut ringOut = Add<QuanAIOut>(ring);
		ringOut.child = Make("RingBody", Vector3.zero, ring.transform).transform;
		Host.SetField(ringOut, "shadow", Make("RingShadow", Vector3.zero, ring.transform).transform);
		// RingIn sits 1 up under RingBody, so it moves with the ring's body.
		Add<QuanAIIn>(Make("RingIn", new Vector3(0, 1, 0), ringOut.child));

		// Both areas are centred at z 140. The outer one spans 133 to 147 and the inner one 137 to
		// 143.
		Add<AccArea>(Item("AccArea", 0, 140, new Vector3(3, 2, 14)));
		Add<AccArea>(Item("AccAreaInner", 0, 140, new Vector3(3, 2, 6)));
		Add<AiJumpboard>(Item("Jumpboard", 0, 160, ItemSize));
		Add<TongStand>(Item("TongStand", 0, 190, ItemSize));
		RoadSection("LandRoad", RoadSetting.RoadType.LuDi, 0, 207);
		// The drop trigger sits 0.18 above the road top, the same height as the car's start.
		GameObject drop = Make("Drop", new Vector3(0, Top(212) + 0.18f, 212));
		Box(drop, new Vector3(3, 2, 0.1f), Vector3.zero, true);
		Add<DropCarCollinder>(drop);
		Add<PushCarBarrier>(Item("PushBarrier", -1, 225, new Vector3(0.8f, 2, 0.4f), "Barrier"));
		Add<Dest>(Item("Finish", 0, 240, AcrossRoad));

		Add<FixPlayerShadow>(Make("PlayerShadow"));
		// The light keeps its position relative to the car, with reverseX set.
		FixPositionBaseTarget light = Make("Light", new Vector3(2, 5, 0)).AddComponent<FixPositionBaseTarget>();
		light.target = Objects["Car"].transform;
		light.reverseX = true;
		GameObject water = Make("Water", new Vector3(-6, -0.5f, 100));
		Add<MeshRenderer>(water);
		Add<WaterFlow>(water);
		GameObject lerp = Make("LerpValue");
		// LerpValue shares its object with a TimeScaleNode.
		Add<TimeScaleNode>(lerp);
		Add<LerpValue>(lerp);
	}

	/// <summary>A finger swiping sideways over two frames, as MyInput reads it.</summary>
	public static void Swipe(DirectionState direction)
	{
		// The finger goes down at (400, 200). Next frame it moves 100 pixels along x times the
		// direction's numeric value. Each Host.Step is one frame, so a swipe takes two frames.
		Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(400, 200) } };
		Host.Step();
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(400 + 100 * (int)direction, 200) } };
		Host.Step();
		// Clearing the touches afterwards keeps the last touch from being read again on the
		// following frames.
		Input.touches = new Touch[0];
	}

	/// <summary>Steps frames until the car reaches z, at most maxFrames; returns whether it did.</summary>
	public static bool RunTo(float z, int maxFrames = 3000)
	{
		// The loop stops as soon as z is reached. The result is false when maxFrames ran out
		// first.
		for (int i = 0; i < maxFrames && CarPosition.z < z; i++) Host.Step();
		return CarPosition.z >= z;
	}
}
