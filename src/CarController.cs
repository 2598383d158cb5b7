/*
 * Moves a player car through a small state machine: UI, Begin, Run, Run_BePushing and Run_Droping.
 * Per-tick work is handed to four nested helpers: ForwardSpeed for speed along Z, MotorInput for
 * lane changes, GravityAndGround for rays and falling, and RoadTrack for lane bookkeeping.
 * EffectSand decides whether the sand particles play. OnEnable takes the helper instances from
 * CarCommonProps.Instance and binds them to itself with SetContainer, so they are shared objects
 * that act on whichever controller was enabled last. Run_FixedUpdate then drives them in order
 * (ground, speed, input), all timed by the required TimeScaleNode. InitGameRun resets every helper
 * and so has to follow OnEnable.
 */
using UnityEngine;
using ExtensionMethods;

[RequireComponent(typeof(TimeScaleNode))]
public class CarController:StateMachineBehaviourEx,IGameRun
{


		/// <summary>
		/// Each value pairs with private methods named after it in this class, such as
		/// Run_EnterState, Run_FixedUpdate and Run_Droping_ExitState.
		/// </summary>
		public enum CarControllerState
		{
				UI,
				Begin,
				Run,
				Run_BePushing,
				Run_Droping
				
		}

		public delegate void EnterRunState ();
		public delegate void ExitRunState ();
		public delegate void InstanceChangedDelegate ();

		#region Singleton
		/// <summary>
		/// Assigned in both OnAwake and OnEnable, so it points at the controller that woke or was
		/// enabled most recently.
		/// </summary>
		private static CarController _instance;
		public static EnterRunState EnterRun=null;	//剧情过场动画专用
		public static ExitRunState ExitRun;	//剧情过场动画专用
		/// <summary>
		/// Raised once in every OnEnable, right after Coin, AiShark and SuperStone register their
		/// listeners.
		/// </summary>
		public static event InstanceChangedDelegate instanceChangedEvent;
		public static CarController Instance {
				get {
						return _instance;
				}
		}
		#endregion


		private Car car;

		private TimeScaleNode m_tsn;

		#region Public Propertys
		[SerializeField]
		private bool printLog=true;	//打印日志
		/// <summary>
		/// Reset to 15 in Begin_EnterState. Because Begin_LateUpdate post-decrements before
		/// comparing, LookAt first runs on the 17th counted frame (values 15 down to 0 all fail the
		/// test).
		/// </summary>
		private int waitSomeFrame = 15;
	#endregion



		#region ! Move

		/// <summary>
		/// Six layered LSpeed components that share the static LSpeed.curSpeed; Update decides each
		/// tick which of them get to Apply.
		/// </summary>
		[System.Serializable]
		public class ForwardSpeed
		{
				//路中轴线，汽车初始速度
				public LSpeed roadSpeed;
				//加速区增加的速度
				public LSpeed accAreaSpeed;
				//跳板增加的速度
				public LSpeed jumpSpeed;
				//N2O增加的速度
				public LSpeed n2oSpeed;
				//撞击障碍器增加的速度
				public LSpeed barrierSpeed;
				//垫步到公共据点的增加速度
				public LSpeed publicSpeed;

				[HideInInspector]
				public float roadBaseSpeed=10;	//汽车初始前进速度

				private CarController container;

				public LUtilty.Clock clock=new LUtilty.Clock();


				public ForwardSpeed ()
				{
				}





				public void SetContainer (CarController container)
				{
						this.container = container;
				}

				/// <summary>
				/// Puts the six speeds into LSpeed.speeds slots 0 to 5 in this fixed order and
				/// resets them all. It then starts the car at 10 with the road target also at 10,
				/// so a run begins already at cruising speed.
				/// </summary>
				public void Reset ()
				{
						clock.Stop ();
						int index = 0;
						LSpeed.speeds [index++] = roadSpeed;
						LSpeed.speeds [index++] = accAreaSpeed;
						LSpeed.speeds [index++] = jumpSpeed;
						LSpeed.speeds [index++] = n2oSpeed;
						LSpeed.speeds [index++] = barrierSpeed;
						LSpeed.speeds [index++] = publicSpeed;
						LSpeed.ResetAllSpeed ();
						LSpeed.curSpeed = 10f;
						roadSpeed.TargetSpeed = 10f;
						roadSpeed.IsActive = true;
				}

				/// <summary>
				/// Same as Reset, except the current speed becomes 0, so after a push the road
				/// speed has to build back up to its target of 10.
				/// </summary>
				public void ResetPush ()
				{
						clock.Stop ();
						int index = 0;
						LSpeed.speeds [index++] = roadSpeed;
						LSpeed.speeds [index++] = accAreaSpeed;
						LSpeed.speeds [index++] = jumpSpeed;
						LSpeed.speeds [index++] = n2oSpeed;
						LSpeed.speeds [index++] = barrierSpeed;
						LSpeed.speeds [index++] = publicSpeed;
						LSpeed.ResetAllSpeed ();
						LSpeed.curSpeed = 0f;
						roadSpeed.TargetSpeed = 10f;
						roadSpeed.IsActive = true;
				}

				/// <summary>
				/// Turns barrierSpeed on with a target of 0. It leaves the slot registration and
				/// the current speed untouched.
				/// </summary>
				public void ResetAfterDrop ()
				{
						barrierSpeed.TargetSpeed = 0;
						barrierSpeed.IsActive = true;
				}

				/// <summary>
				/// Applies speeds by priority. If jump or barrier reports true, nothing below them
				/// applies this tick. Otherwise the public cap is re-armed and tried next, then N2O
				/// and the acceleration area, and the road speed applies only when the acceleration
				/// area returns false. The result moves the car along world Z: at speed 10 and
				/// DeltaTime 0.02 that is 0.2 units.
				/// </summary>
				public void Update ()
				{
						clock.AddTime (container.m_tsn.DeltaTime);
						LSpeed.deltaTime = container.m_tsn.DeltaTime;
						bool jump = jumpSpeed.Apply ();
						bool barrier = barrierSpeed.Apply ();
						if (!(jump || barrier)) {
								ResetPublicSpeed ();
								jump = publicSpeed.Apply ();
								if (!jump) {
										jump = n2oSpeed.Apply ();
										barrier = accAreaSpeed.Apply ();
										if (!barrier) {
												roadSpeed.Apply ();
										}
								}
						}

						container.transform.Translate (0, 0, GetCurSpeed () * container.m_tsn.DeltaTime, Space.World);
						if (container.printLog) {
								Debug.Log ("curSpeed: " + GetCurSpeed ());
						}
				}

				/// <summary>
				/// Arms the public speed only while the car is faster than LSpeed.maxTargetSpeed,
				/// using that max as its target; for example max 15 and current 18 makes it active
				/// with target 15.
				/// </summary>
				private void ResetPublicSpeed ()
				{
						publicSpeed.TargetSpeed = LSpeed.maxTargetSpeed;
						publicSpeed.IsActive = publicSpeed.TargetSpeed < LSpeed.curSpeed;

				}

				/// <summary>
				/// Reads the static LSpeed.curSpeed, so every reader sees one shared value.
				/// </summary>
				public float GetCurSpeed()
				{
						return LSpeed.curSpeed;
				}
				public void SetCurSpeed (float cur)
				{
						LSpeed.curSpeed = cur;
				}
	}
	#endregion

	#region ! Key Input
	[System.Serializable]
	public class MotorInput
	{
			/// <summary>
			/// inputState holds the direction consumed this tick. movingState stays non-None for
			/// the whole lane-change animation, which blocks new moves.
			/// </summary>
			private DirectionState inputState;
			private DirectionState movingState;

			/// <summary>
			/// Points at either the normal or the border curve pair; the choice is made when a move
			/// starts.
			/// </summary>
			private AnimationCurve aniMoveCur;
			[SerializeField]
			private AnimationCurve aniCurveHorMove;
			[SerializeField]
			private AnimationCurve aniCurveHorYRotate;

			private AnimationCurve aniRotateCur;

			[SerializeField]
			private AnimationCurve aniCurveHorMoveBorder;
			[SerializeField]
			private AnimationCurve aniCurveHorYRotateBorder;

			private CarController container;
			/// <summary>
			/// X where the current move began; the move curve gives an offset from it.
			/// </summary>
			private float m_posXBeforeMove;
			private float m_movingTime;
			[SerializeField]
			private float m_rotateSelfYAngleSpeed=200;
			[SerializeField]
			private float m_rotateSelfYAngle=15;

			[HideInInspector]
			public bool inputEnable=true;


			public MotorInput ()
			{
			}


			public void SetContainer (CarController container)
			{
					this.container = container;
						
			}


			public void Reset ()
			{
					inputState = DirectionState.None;
					movingState = DirectionState.None;

					inputEnable=true;

					m_posXBeforeMove = 0;
					m_movingTime = 0;
			}



			/// <summary>
			/// Input is read before moving so that a move can start, and take its first frame, in
			/// the same tick.
			/// </summary>
			public void ApplyInput ()
			{
					CheckInputState ();
					MovingAndRotate ();
			}

			/// <summary>
			/// Clears MyInput.direction after reading it, so one input is handled once. While input
			/// is disabled it returns before clearing, so a pending direction stays in MyInput
			/// until input is enabled again.
			/// </summary>
			private void CheckInputState ()
			{
					if (!inputEnable) {
							inputState = DirectionState.None;
							return;
					}
					inputState = MyInput.direction;
					MyInput.direction = DirectionState.None;

			}

			/// <summary>
			/// While a move is running, X is the start X plus curve(t) times a sign, and the Y
			/// angle is the rotate curve times the same sign. The sign is +1 only for Right; for
			/// example a curve value of 0.5 gives start+0.5 going right and start−0.5 going left.
			/// </summary>
			private void MovingAndRotate ()
			{
					if (movingState == DirectionState.None) {
							TestAndApplyIfInputIsValidate ();
							return;
					}

					m_movingTime += container.m_tsn.DeltaTime;


					int movingModifier = movingState == DirectionState.Right ? 1 : -1;
						

					container.SetX (m_posXBeforeMove + aniMoveCur.Evaluate (m_movingTime) * movingModifier);
					container.SetYEulerAngle (aniRotateCur.Evaluate (m_movingTime) * movingModifier);


					// Once time passes the last curve key, X snaps to the lane centre. After a
					// border bump the lane was never changed, so this pulls the car back onto its
					// own lane.
					if (m_movingTime >= aniMoveCur [aniMoveCur.length - 1].time) {
							movingState = DirectionState.None;
							container.SetX (container.m_roadTrack.GetCurPosition ());
					}

			}

			/// <summary>
			/// If a neighbouring lane exists, it uses the normal curves and steps RoadTrack before
			/// recording the start X. Otherwise it plays the crash sound, calls Crash with weight
			/// 0.5 and plays the border curves without changing lane.
			/// </summary>
			private void TestAndApplyIfInputIsValidate ()
			{
					if (movingState != DirectionState.None)
							return;


					if (inputState == DirectionState.Left) {
							if (container.m_roadTrack.HasLeft ()) {
									aniMoveCur = aniCurveHorMove;
									aniRotateCur = aniCurveHorYRotate;
									container.car.carState = Car.CarState.TurnLeft;
									movingState = DirectionState.Left;
									container.m_roadTrack.Left ();
									m_posXBeforeMove = container.transform.position.x;
									m_movingTime = 0;
									MovingAndRotate ();

									// After a successful left move that lands on a lane other than
									// 1, the camera offset is set with false; the right branch
									// uses true.
									if (!container.m_roadTrack.TestCurTrack (1)) {
											CameraMoveTo.Instance.SetOffset (false);
									}

							} else {
									AudioManager.AudioCrash.TestCur(AIParent.BarrierType.Other);
									container.Crash (0.5f, false);
									aniMoveCur = aniCurveHorMoveBorder;
									aniRotateCur = aniCurveHorYRotateBorder;
									container.car.carState = Car.CarState.TurnLeft;
									movingState = DirectionState.Left;
									m_posXBeforeMove = container.transform.position.x;
									m_movingTime = 0;
									MovingAndRotate ();
							}

					} else if (inputState == DirectionState.Right) {
							if (container.m_roadTrack.HasRight ()) {
									aniMoveCur = aniCurveHorMove;
									aniRotateCur = aniCurveHorYRotate;
									container.car.carState = Car.CarState.TurnRight;
									movingState = DirectionState.Right;
									container.m_roadTrack.Right ();
									m_posXBeforeMove = container.transform.position.x;
									m_movingTime = 0;
									MovingAndRotate ();
									if (!container.m_roadTrack.TestCurTrack (1)) {
											CameraMoveTo.Instance.SetOffset (true);
									}
							} else {
									AudioManager.AudioCrash.TestCur(AIParent.BarrierType.Other);
									container.Crash (0.5f, false);
									aniMoveCur = aniCurveHorMoveBorder;
									aniRotateCur = aniCurveHorYRotateBorder;
									container.car.carState = Car.CarState.TurnRight;
									movingState = DirectionState.Right;
									m_posXBeforeMove = container.transform.position.x;
									m_movingTime = 0;
									MovingAndRotate ();
							}

					}

					
			}

			/// <summary>
			/// Stops the lane animation wherever it is, without snapping X to a lane centre.
			/// </summary>
			public void ResetMovingState ()
			{
					movingState = DirectionState.None;
					m_movingTime = 0;
			}
	}
	#endregion

	#region ! Gravity Ground

	[System.Serializable]
	public class GravityAndGround
	{
			private CarController container;

			[HideInInspector]
			public Transform frontRayEmitter;
			[HideInInspector]
			public Transform gearRayEmitter;
			//射线碰撞的轨迹信息
			private RaycastHit m_frontRay;
			private RaycastHit m_gearRay;
			//射线层mask
			private int m_rayMask;
			//下落状态
			public bool isDroping;
			//垂直方向的速度
			private float m_verticalSpeed = 0;
			[SerializeField]
			private float gravity = -18f;
			//射线距离车底盘的长度
			private float m_groundHeight=0.18f;
			//射线与车底盘的互动长度
			private float m_underGround=0.2f;
			//前齿轮的射线碰撞检测结果
			private bool m_frontIsGround=true;
			//中齿轮碰撞检测结果
			private bool m_gearIsGround=true;
			/// <summary>
			/// Ground result from the previous tick; compared with m_isGround to detect landing and
			/// take-off.
			/// </summary>
			private bool m_preIsGround=true;
			private bool m_isGround=true;
			[SerializeField]
			private LUtilty.LLerp m_lLerpRotateY = new LUtilty.LLerp (50f);
			[SerializeField]
			private LUtilty.LLerp
					m_lLerpRotateX = new LUtilty.LLerp (500f);
            /// <summary>
            /// Static flag. OnTriggerEnter sets it when a Barrier is hit in the air, and FireRays
            /// clears it on the first grounded tick. While set, ApplyGravity skips all rotation.
            /// </summary>
            public static bool crashedOnAir = false;

			public GravityAndGround ()
			{
			}


			public void SetContainer (CarController container)
			{
					this.container = container;
					// Raycasts should only react to objects in the RoadCollider layer.
					m_rayMask = 1 << LayerMask.NameToLayer ("RoadCollider");
			}

			public void Reset ()
			{
					m_verticalSpeed = 0;
					m_isGround = true;
					m_preIsGround = true;
					m_frontIsGround = true;
					m_gearIsGround = true;
					isDroping = false;
					m_lLerpRotateY.curValue = 0f;
					m_lLerpRotateX.curValue = 0f;
                    crashedOnAir = false;
			}


			//用射线来探测汽车是否接触地面
			private void FireRays ()
			{
					if (m_verticalSpeed > 0) {
							m_preIsGround = m_isGround;
							m_isGround = false;
							return;
					}

					m_frontIsGround = Physics.Raycast (frontRayEmitter.position, frontRayEmitter.TransformDirection (Vector3.down), out m_frontRay, m_groundHeight + m_underGround, m_rayMask);
					m_gearIsGround = Physics.Raycast (gearRayEmitter.position, gearRayEmitter.TransformDirection (Vector3.down), out m_gearRay, m_groundHeight + m_underGround, m_rayMask);
					m_preIsGround = m_isGround;
					m_isGround = (m_frontIsGround | m_gearIsGround) & !isDroping;
                    if (m_isGround) {
                        crashedOnAir = false;
                    }
					Debug.DrawRay (frontRayEmitter.position, frontRayEmitter.TransformDirection (Vector3.down)	, Color.red);
					Debug.DrawRay (gearRayEmitter.position, gearRayEmitter.TransformDirection (Vector3.down), Color.red);
	
			}

			//起跳
			public void Jump (float upSpeed)
			{
					// Doubles the requested speed, so SetUpSpeed(5) launches at 10.
					m_verticalSpeed = upSpeed * 2;	
			}

			public bool IsGround ()
			{
					return m_isGround;
			}

			/// <summary>
			/// On landing it zeroes vertical speed and loads the current pitch, mapped into (−180,
			/// 180], into the X lerp so smoothing starts from the real angle. Examples: 350 maps to
			/// −10, and −370 maps via (360 + (−10)) % 360 = 350 to −10.
			/// </summary>
			public void ApplyGroundAndGravity ()
			{
					FireRays ();
					if (IsGround ()) {
							if (!m_preIsGround) {
									AudioManager.Instance.dropSandCarAudio.PlayOneShot ();
									container.effectSand.FlagJump = false;
									m_verticalSpeed = 0;
									float angle = container.transform.eulerAngles.x;
									angle = (360 + angle % 360) % 360;
									angle = angle > 180 ? angle - 360 : angle;
									m_lLerpRotateX.curValue = angle;
							}
							ApplyGround ();
					} else {
							// On take-off it sets the sand jump flag and restarts the Y lerp from
							// 0.
							if (m_preIsGround) {
									container.effectSand.FlagJump = true;
									m_lLerpRotateY.curValue = 0f;
							}
							ApplyGravity ();
					}
			}

			//应用重力
			private void ApplyGravity ()
			{
					float moveSpeed = container.m_tsn.DeltaTime * gravity;
					float averageSpeed = m_verticalSpeed + moveSpeed * 0.5f;
					m_verticalSpeed += moveSpeed;

					container.transform.Translate (Vector3.up * container.m_tsn.DeltaTime * averageSpeed, Space.World);

								
					if (crashedOnAir) {//如果撞墙,car不旋转
						return;
					}

					//计算Y 轴的角度
					{
							// Points the nose along the flight path, built from the smoothed
							// vertical speed against the forward speed.
							moveSpeed = m_lLerpRotateY.Lerp (container.m_tsn.DeltaTime, averageSpeed);
							float curSpeed = container.m_forwardSpeed.GetCurSpeed ();
							container.transform.rotation = Quaternion.LookRotation (new Vector3 (0, moveSpeed, curSpeed));
					}
					//计算X轴角度
					{
							float angle = container.transform.eulerAngles.x;
							angle = (360 + angle % 360) % 360;
							// Keeps pitch within ±30 degrees: 40 becomes 30, and 300 (that is −60)
							// becomes −30.
							angle = Mathf.Clamp (angle > 180 ? angle - 360 : angle, -30, 30);
							container.transform.SetXRotation (angle);
					}

					
			}

			//应用地面
			private void ApplyGround ()
			{
					// Pulls the body back to m_groundHeight above the front hit point, or above the
					// gear hit point when only the gear ray hits.
					float deltaHeight = m_groundHeight - (m_frontIsGround ? m_frontRay.distance : m_gearRay.distance);	
					container.transform.Translate (0, deltaHeight, 0, Space.Self);
					// With both rays hitting, the target pitch is the slope angle between the two
					// hit points in the z-y plane. It is negated when the front point is higher: a
					// rise of 0.1 over 1 in z gives about −5.7 degrees. With only one hit the
					// target is 0.
					float rotateX = 0;
					//双轮碰触地面的指定偏角
					if (m_frontIsGround & m_gearIsGround) {
							Vector2 v2 = new Vector2 (m_frontRay.point.z - m_gearRay.point.z, m_frontRay.point.y - m_gearRay.point.y);
							rotateX = Vector2.Angle (Vector2.right, v2);
							if (m_frontRay.point.y > m_gearRay.point.y) {
									rotateX = -rotateX;
							}
					}
					container.SetXEulerAngle (m_lLerpRotateX.Lerp (container.m_tsn.DeltaTime, rotateX));
			}
	}


	#endregion

	#region ! RoadTracked
	[System.Serializable]
	public class RoadTrack
	{
			private CarController container;

			public float trackWide = 1;
			public int trackNum = 3;
			public float mostLeftPos=-1;

			/// <summary>
			/// Lane index into roadsPosition. Reset and ResetAfterDrop always put it back to 1.
			/// </summary>
			private int curTrack = 1;
			#region private value
			private float[] roadsPosition;	//路的位置
			/// <summary>
			/// Current lane bounds. LimitTrackBaseCollinderPos narrows them and
			/// ResetTrackBaseCollinderPos restores them from the *Init values.
			/// </summary>
			private int mostLeftIndexCur;	//最远左路
			private int mostRightIndexCur;
			private int mostLeftIndexInit;
			private int mostRightIndexInit;
			#endregion

			public RoadTrack ()
			{
			}

			public float GetCurPosition(){return roadsPosition[curTrack];}
			public void SetCurTrack(int index){curTrack=index;}
			public bool TestCurTrack(int index){return curTrack==index;}

			#region public value


			/// <summary>
			/// Calls Init, so lane positions are rebuilt from the current inspector values on every
			/// enable.
			/// </summary>
			public void SetContainer (CarController container)
			{
					this.container = container;
					Init ();
			}

			public void Init ()
			{
					InitRoadsPosition ();
					mostLeftIndexInit = 0;
					mostRightIndexInit = trackNum - 1;
			}

			public void Reset ()
			{
					curTrack = 1;
					mostLeftIndexCur = mostLeftIndexInit;
					mostRightIndexCur = mostRightIndexInit;
			}

			/// <summary>
			/// Unlike Reset, this keeps any narrowed lane bounds.
			/// </summary>
			public void ResetAfterDrop ()
			{
					curTrack = 1;
			}

			#endregion

			/// <summary>
			/// Compares against the current bounds, not the array length, so narrowed lanes count
			/// as walls.
			/// </summary>
			public bool HasLeft ()
			{
					return curTrack > mostLeftIndexCur;
			}

			/// <summary>
			/// Has no bounds check of its own; MotorInput calls HasLeft first.
			/// </summary>
			public void Left ()
			{
					AudioManager.Instance.switchTrackAudio.PlayOneShot ();
					curTrack--;
			}

			public bool HasRight ()
			{
					return curTrack < mostRightIndexCur;
			}

			public void Right ()
			{
					AudioManager.Instance.switchTrackAudio.PlayOneShot ();
					curTrack++;
			}

			/// <summary>
			/// Each call narrows one side by one lane and calls add up until the matching reset.
			/// The current lane is not moved.
			/// </summary>
			public void LimitTrackBaseCollinderPos (DirectionState directionState)
			{
					if (directionState == DirectionState.Left) {
							mostLeftIndexCur++;
							LUtilty.LLog.Log ("mostLeftIndexCur:" + mostLeftIndexCur);
					} else if (directionState == DirectionState.Right) {
							mostRightIndexCur--;
							LUtilty.LLog.Log ("mostRightIndexCur:" + mostRightIndexCur);
					}
			}

			public void ResetTrackBaseCollinderPos (DirectionState directionState)
			{
					if (directionState == DirectionState.Left) {
							mostLeftIndexCur = mostLeftIndexInit;
							LUtilty.LLog.Log ("mostLeftIndexCur:" + mostLeftIndexCur);
					} else if (directionState == DirectionState.Right) {
							mostRightIndexCur = mostRightIndexInit;
							LUtilty.LLog.Log ("mostRightIndexCur:" + mostRightIndexCur);
					}
			}

			/// <summary>
			/// Lays lanes out from mostLeftPos in steps of trackWide; the defaults (−1, width 1, 3
			/// lanes) give −1, 0 and 1.
			/// </summary>
			private void InitRoadsPosition ()
			{
					float startX = mostLeftPos;
					roadsPosition = new float[trackNum];
					for (int i = 0; i < trackNum; i++) {
							roadsPosition [i] = startX;
							startX += trackWide;
					}

			}
	}


	#endregion

	#region ! EffectSand
	/// <summary>
	/// Sand particles play only when sand is on, the car is not jumping and it is not in an
	/// acceleration area.
	/// </summary>
	[System.Serializable]
	public class EffectSand
	{
			[SerializeField]
			ParticleSystem[] psSand;
			#region privateValue
			bool result;
			bool flagSand;
			bool flagJump;
			bool flagAcc;
			bool flagN2O;
			#endregion
			public bool Result { get { return result; } }
			#region flag Property
			public bool FlagSand {
					set {
							flagSand = value;
							RefreshResult ();
					}
			}

			public bool FlagJump {
					set {
							flagJump = value;
							RefreshResult ();
					}
			}

			public bool FlagAcc {
					set {
							flagAcc = value;
							RefreshResult ();
					}
			}

			public bool FlagN2O {
					set {
							flagN2O = value;
							RefreshResult ();
					}
			}
			#endregion

			/// <summary>
			/// Runs on every flag set. It recomputes the result, plays or stops each system
			/// accordingly and reports the result to CarCommonProps.Track. For example sand on plus
			/// jump on stops them all.
			/// </summary>
			private void RefreshResult ()
			{
					result = flagSand && !flagJump && !flagAcc;
					if (psSand != null && psSand.Length != 0) {
							foreach (var item in psSand) {
									if (result) {
											item.Play ();

									} else {
											item.Stop ();
									}
							}
					}
					CarCommonProps.Track (result);
			}

			/// <summary>
			/// Sets every flag and the result without going through RefreshResult, so
			/// CarCommonProps.Track is not called here.
			/// </summary>
			public void Clear ()
			{
					flagSand = false;
					flagJump = false;
					flagAcc = false;
					flagN2O = false;
					result = false;

					if (psSand != null && psSand.Length != 0) {
							foreach (var item in psSand) {
									item.Stop ();
							}
					}

			}
			public void UpdateEmmiter (float timeScale)
			{
					if (psSand != null && psSand.Length > 0 && result) {		//还原特效的TimeScale,是为了那些流星在战斗中能够继续移动
							foreach (var item in psSand) {
									item.playbackSpeed = timeScale;
							}
					}
			}

			/// <summary>
			/// Acts only while the result is true, and leaves the result itself unchanged.
			/// </summary>
			public void ClearWhenScreenBlack ()
			{
					if (psSand != null && psSand.Length > 0 && result) {		//还原特效的TimeScale,是为了那些流星在战斗中能够继续移动
							foreach (var item in psSand) {
									item.playbackSpeed = 1;
									item.Stop();
									
							}
					}
			}
	}
	#endregion

	#region ! ShortCuts Using

		/// <summary>
		/// Sets the scale on the global TimeScaleNodeHead rather than on this car's own node.
		/// </summary>
		public void Pause(){
				TimeScaleNodeHead.Instance.TimeScale=0;
		}

		public void Continue(){
				TimeScaleNodeHead.Instance.TimeScale=1;
		}

		/// <summary>
		/// Unregisters from GameRunContainer, returns to UI and marks the car GameOver.
		/// </summary>
		public void OnDisableMine ()
		{
				Remove ();
				currentState = CarControllerState.UI;
				car.carState = Car.CarState.GameOver;
		}

		/// <summary>
		/// When not invincible, barrierSpeed takes the current speed as its target and DecreseSpeed
		/// returns a shake range. That range feeds the camera shake and sets the crash volume to
		/// 0.5 + range × 0.1. With useSpeCrash the weight is remapped: w=0.5 and a percent of 0.6
		/// give 1 − 0.5 × 0.6 = 0.7.
		/// </summary>
		public void Crash (float weight,bool useSpeCrash)
		{
				if (!invincible && !N2O_UI_AI.invincibleKeep) {
						m_forwardSpeed.barrierSpeed.TargetSpeed = LSpeed.curSpeed;
						m_forwardSpeed.barrierSpeed.IsActive = true;
						if (useSpeCrash) {
								weight = 1 - (1 - weight) * lessLossSpeedPercent;
						}
						float shakeRange = m_forwardSpeed.barrierSpeed.DecreseSpeed (weight);
						SmoothFollowController.Instance.shakeDanmping = shakeRange;
						AudioManager.AudioCrash.cur.PlayOneShot (0.5f + shakeRange * 0.1f);
						SmoothFollowController.Instance.currentState = SmoothFollowController.SmothFollowControllerEnum.Shake;
						AudioManager.Instance.motorAudio.Play ();
				} else {
						AudioManager.AudioCrash.cur.PlayOneShot ();
				}
		}

		public float GetCurForwardSpeed ()
		{
				return m_forwardSpeed.GetCurSpeed ();
		}


		/// <summary>
		/// jumpSpeed has the top priority in ForwardSpeed.Update, so it overrides the others while
		/// it applies.
		/// </summary>
		public void OnJumpBoard ()
		{
				m_forwardSpeed.jumpSpeed.IsActive = true;
		}

		/// <summary>
		/// Sets the static invincible flag, so Crash only plays a sound until EndN2O.
		/// </summary>
		public void BeginN2O ()
		{
				invincible = true;
				m_forwardSpeed.n2oSpeed.IsActive = true;
				foreach (var item in psN2O) {
						item.Play ();
				}
				AudioManager.Instance.n2oAudio.Play ();
		}

		public void EndN2O ()
		{
				AudioManager.Instance.n2oAudio.Stop ();
				invincible = false;
				m_forwardSpeed.n2oSpeed.IsActive = false;
				foreach (var item in psN2O) {
						item.Stop ();
				}
		}

		/// <summary>
		/// FlagAcc also switches the sand particles off while in the area.
		/// </summary>
		public void InAccArea ()
		{
				AudioManager.Instance.accAudio.Play ();
				effectSand.FlagAcc = true;
				m_forwardSpeed.accAreaSpeed.IsActive = true;
				psAccArea.Play ();
		}

		public void OutAccArea ()
		{
				AudioManager.Instance.accAudio.Stop ();
				effectSand.FlagAcc = false;
				m_forwardSpeed.accAreaSpeed.IsActive = false;
				psAccArea.Stop ();
		}

		public void SetUpSpeed (float upSpeed)
		{
				m_gravityAndGround.Jump (upSpeed);
		}

		/// <summary>
		/// The road target is roadBaseSpeed plus curBaseSpeed, but a fly car ignores the addition:
		/// a base of 10 with 4 added gives 14, or 10 for a fly car.
		/// </summary>
		public void ChangeBaseSpeed (float curBaseSpeed)
		{
				m_forwardSpeed.roadSpeed.TargetSpeed = m_forwardSpeed.roadBaseSpeed + (isFlyCar ? 0 : curBaseSpeed);
		}

		public void LimitTrackBaseCollinderPos (DirectionState directionState)
		{
				m_roadTrack.LimitTrackBaseCollinderPos (directionState);
		}

		public void ResetTrackBaseCollinderPos (DirectionState directionState)
		{
				m_roadTrack.ResetTrackBaseCollinderPos (directionState);
		}
	#endregion

	#region # Cache Fields

		private Quaternion initRotate;
		/// <summary>
		/// Static, and filled only while null, so every controller shares the first CameraLookAt
		/// transform.
		/// </summary>
		private static Transform claTrans;
		private Vector3 mPrePosition;

		/// <summary>
		/// Y used for the revive position built in Run_Droping_EnterState.
		/// </summary>
		[HideInInspector]
		public float
				rerivePosY;
	#endregion

		#region # Unique Fields
		private Vector3 m_revivePos = Vector3.zero;
		public Transform[] wheels;
		[SerializeField]
		private ParticleSystem[] psN2O;
		[SerializeField]
		private ParticleSystem psAccArea;
		public EffectSand effectSand;

		[SerializeField]
		private Transform frontRayEmitter;
		[SerializeField]
		private Transform gearRayEmitter;

		/// <summary>
		/// Shared helpers from CarCommonProps, filled in OnEnable.
		/// </summary>
		private ForwardSpeed m_forwardSpeed;
		private MotorInput m_motorInput;
		private GravityAndGround m_gravityAndGround;
		private RoadTrack m_roadTrack;


		#region ! TimingField
		/// <summary>
		/// Drop timeline in seconds: after 0.2 the car starts falling, at 0.5 the drop sound plays,
		/// and at 0.7 it returns to Run.
		/// </summary>
		private float m_runBeforeRealDropTime = 0.2f;
		private float m_curDropingTime;
		private bool dropAudioPlayed;

		private float dropingTime=0.7f;
		private float playDropAudioTime=0.5f;

		public static bool invincible;

		private static bool isFlyCar;	//如果飞行汽车

		#endregion

		#endregion

		#region # Overrides

		protected override void OnAwake ()
		{
				_instance = this;	//为每一帧打bossRocket_AI指定到正确的汽车
								
				initRotate = transform.rotation;
				car = GetComponent <Car> ();
				m_tsn = this.GetSafeComponent<TimeScaleNode> ();
				if (claTrans == null) {
						claTrans = CameraLookAt.Instance.transform;
				}

		}

		/// <summary>
		/// Listeners register before instanceChangedEvent is raised. The helpers are bound after
		/// that, and the ray emitters are pushed into the shared GravityAndGround last.
		/// </summary>
		void OnEnable ()
		{
				_instance = this;	//为每一帧打bossRocket_AI指定到正确的汽车
				Coin.AddCarInstanceChangeListener();
				AiShark.AddCarInstanceChangeListener();
				SuperStone.AddCarInstanceChangeListener ();
				instanceChangedEvent.Invoke();
				car.carState = Car.CarState.Driving;
				Add ();		//只有每个游戏正式开始时调用

				m_forwardSpeed = CarCommonProps.Instance.m_forwardSpeed;
				m_gravityAndGround = CarCommonProps.Instance.m_gravityAndGround;
				m_motorInput = CarCommonProps.Instance.m_motorInput;
				m_roadTrack = CarCommonProps.Instance.m_roadTrack;
				m_forwardSpeed.SetContainer (this);
				m_motorInput.SetContainer (this);
				m_gravityAndGround.SetContainer (this);
				m_roadTrack.SetContainer (this);

				
				#region Points
				m_gravityAndGround.frontRayEmitter = frontRayEmitter;
				m_gravityAndGround.gearRayEmitter = gearRayEmitter;
				#endregion
		}

		#region ! ObstacleScript
		/// <summary>
		/// A barrier counts as an air crash only while the car is not grounded.
		/// </summary>
		void OnTriggerEnter (Collider col)
		{
		    if (col.tag == "Barrier" && !m_gravityAndGround.IsGround())
		    {
                GravityAndGround.crashedOnAir = true;
		    }
		}

		#endregion
		#region ! States



		private void UI_EnterState ()
		{
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
				transform.localScale = Vector3.one;
		}

		private void Begin_EnterState ()
		{
				mPrePosition = transform.position;
				waitSomeFrame = 15;
				effectSand.Clear ();
				effectSand.FlagSand = true;
		}

		/// <summary>
		/// Estimates speed from the distance moved, for example 0.3 units in 0.02 s gives 15, and
		/// skips the division when time is paused. The car then follows claTrans in X and Z with Y
		/// fixed at 0.
		/// </summary>
		private void Begin_LateUpdate ()
		{
				if (m_tsn.DeltaTime == 0) {
						car.carSpeed = 0;
						return;
				}
				car.carSpeed = (transform.position - mPrePosition).magnitude / m_tsn.DeltaTime;
				mPrePosition = transform.position;
				
				Vector3 pos = new Vector3 (claTrans.position.x, 0, claTrans.position.z);
				if (waitSomeFrame-- < 0) {
						transform.LookAt (pos);
				}
				
				transform.position = pos;
		}

		private void Run_EnterState ()
		{
				transform.rotation = Quaternion.identity;
				if (EnterRun != null) {
						EnterRun ();
				}
				
		}

		/// <summary>
		/// Order per tick: ground and gravity adjust Y and pitch, the forward speed moves Z, then
		/// lane input sets X and yaw.
		/// </summary>
		private void Run_FixedUpdate ()
		{
				//一下两句为了美术那些流星->“特效”这个类干脆合并进CarController类，降低特效麻烦
				UpdateEmmiter ();

				m_gravityAndGround.ApplyGroundAndGravity ();
				m_forwardSpeed.Update ();
				m_motorInput.ApplyInput ();
				
				car.carSpeed = m_forwardSpeed.GetCurSpeed ();
		}

		private void Run_ExitState ()
		{
				if (ExitRun != null) {
						ExitRun ();
				}
		}

		#endregion

		#region Runing_Droping

		//监控到自己的车没有油料后会执行的调。“播放动画”
		private void Run_Droping_EnterState ()
		{
				dropAudioPlayed = false;
				AudioManager.Instance.motorAudio.Stop ();
				CameraMoveTo.Instance.Stop ();
				m_gravityAndGround.isDroping = false;
				m_revivePos = new Vector3 (0, rerivePosY + 0.01f, transform.position.z + 1);
				m_curDropingTime = 0;
				m_motorInput.inputEnable = false;
				m_motorInput.ResetMovingState ();
		}

		/// <summary>
		/// Runs the normal Run physics each tick while the timer walks through the drop timeline,
		/// with input disabled since entry.
		/// </summary>
		private void Run_Droping_FixedUpdate ()
		{
				UpdateEmmiter ();
				Run_FixedUpdate ();
				m_curDropingTime += m_tsn.DeltaTime;
				if (m_curDropingTime >= m_runBeforeRealDropTime) {
						if (!m_gravityAndGround.isDroping) {
								m_gravityAndGround.isDroping = true;
						}
						if (!dropAudioPlayed && m_curDropingTime >= playDropAudioTime) {
								dropAudioPlayed = true;
								AudioManager.Instance.dropAudio.PlayOneShot ();
						}
						if (m_curDropingTime >= dropingTime) {
								currentState = CarControllerState.Run;
						}
				}
		}

		/// <summary>
		/// Restores sound and camera, resets the helpers, then teleports the car to the revive
		/// point with level rotation.
		/// </summary>
		private void Run_Droping_ExitState ()
		{
				AudioManager.Instance.motorAudio.Play ();
				CameraMoveTo.Instance.Start ();
				m_forwardSpeed.ResetAfterDrop ();
				m_roadTrack.ResetAfterDrop ();
				m_gravityAndGround.Reset ();
				m_motorInput.Reset ();
				transform.rotation = Quaternion.identity;
				transform.position = m_revivePos;
				
		}



		#endregion

		#region ! Push
		/// <summary>
		/// Called by iTween through the string "OnBePushingOver", so renaming it breaks the end of
		/// the push.
		/// </summary>
		private void OnBePushingOver(){
				AudioManager.Instance.motorAudio.Play ();
				m_forwardSpeed.ResetPush ();
				m_roadTrack.Reset ();
				m_gravityAndGround.Reset ();
				m_motorInput.Reset ();
				currentState = CarControllerState.Run;
				transform.rotation = Quaternion.identity;
		}
		/// <summary>
		/// Zeroes speed, then eases the car to X=0 and 1.5 units back in Z over 0.2 s.
		/// </summary>
		private void Run_BePushing_EnterState(){
				AudioManager.Instance.motorAudio.Stop ();
				AudioManager.AudioCrash.TestCur(AIParent.BarrierType.Box);
				AudioManager.AudioCrash.cur.PlayOneShot(1);
				m_forwardSpeed.ResetPush ();
				iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (0,transform.position.y,transform.position.z-1.5f),
						"easetype", iTween.EaseType.easeOutCubic, "time", 0.2f,  "oncompletetarget", gameObject, "oncomplete", "OnBePushingOver"));
		}



		/// <summary>
		/// No movement physics run in this state; iTween moves the car.
		/// </summary>
		private void Run_BePushing_Update(){
						UpdateEmmiter ();
		}

		#endregion

		#endregion

		#region  ! Other

		/// <summary>
		/// Keeps particle playback in step with the hierarchy time scale, so effects slow down
		/// along with game time.
		/// </summary>
		void UpdateEmmiter ()
		{
				foreach (var item in psN2O) {
						item.playbackSpeed = m_tsn.TimeScaleHierarchy;
				}
				psAccArea.playbackSpeed = m_tsn.TimeScaleHierarchy;
				effectSand.UpdateEmmiter (m_tsn.TimeScaleHierarchy);
		}

		public void ClearWhenScreenBlack ()
		{
				foreach (var item in psN2O) {
						item.playbackSpeed = 1;
						item.Stop ();
				}
				psAccArea.playbackSpeed = 1;
				psAccArea.Stop ();
				effectSand.ClearWhenScreenBlack ();
		}

		#endregion

	#region Registers

		/// <summary>
		/// Uses m_forwardSpeed and the other helpers, which are only set in OnEnable, so it must
		/// run after that. It reads the car's special properties, enters Run and resets all
		/// helpers.
		/// </summary>
		public void InitGameRun ()
		{
				invincible = false;
				isFlyCar = AllCarsManager.Instance.GetCurCarSpePropValue(CarData.SpecialPropertyType.D_NotSlowDownOnBeach)>0;
				lessLossSpeedPercent = AllCarsManager.Instance.GetCurCarSpePropValue(CarData.SpecialPropertyType.B_LossLessSpeed);
				currentState = CarControllerState.Run;
				m_forwardSpeed.Reset ();
				m_roadTrack.Reset ();
				m_gravityAndGround.Reset ();
				m_motorInput.Reset ();
		}
		//有些新东西不能定义在这，是因为这些方法开始都没被执行Awake方法
	    private static float lessLossSpeedPercent;

		public void Add ()
		{
				GameRunContainer.Add (this);
		}

		public void Remove ()
		{
				GameRunContainer.Remove (this);
		}

		#endregion

}
