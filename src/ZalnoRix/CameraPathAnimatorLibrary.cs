/*
 * Moves a controlled GameObject along a spline built from weighted control points, and blends
 * rotation, scale, field of view and focal distance from stored spline points. Update turns a
 * normalized timer in [0,1] into a segment index i and a local parameter t according to PlayMode.
 * It then evaluates position and tangent from four consecutive control points, adds shake and walk
 * offsets, orients the object per DirectionMode, and raises TimerEvent when the timer crosses
 * enabled timer points. Until Start sets ProgramRun, Update follows ManualTimerSlider instead of
 * advancing the timer. Control and spline point positions are stored local to OwnTransform, and
 * the getters convert them to world space.
 */
namespace ZalnoRix {
	using UnityEngine;
	
	/// <summary>
	/// CAMERA PATH ANIMATOR
	/// </summary>

	[System.Serializable]
	public class CameraPathAnimatorLibrary {
		public delegate void TimerEventHandler(int EventId);
		/// <summary>
		/// Raised from Update with the index into TimerPointArray of each enabled timer point the
		/// timer crosses this frame.
		/// </summary>
		public event TimerEventHandler TimerEvent;
				
		public enum LAYER {Path, Modify, ControlPoints, SplinePoints, TimerPoints};
		public LAYER SelectedLayer = LAYER.Path;
		
		public enum PLAYMODE { Forward, Backward, PingPong, ClosedCurveForward, ClosedCurveBackward, ClosedCurvePingPong}
		public PLAYMODE PlayMode = PLAYMODE.ClosedCurveForward;
		
		/// <summary>
		/// Seconds for the timer to run from 0 to 1. Each frame adds deltaTime/PlayTime, so 10 s at
		/// 60 fps adds about 0.00167; it must be nonzero.
		/// </summary>
		public float PlayTime = 10f;
		
		public bool PlayAutomaticallyFlag = true;
		
		public enum DIRECTION { None, SplineTangent, Frustrum, TargetObject};
		public DIRECTION DirectionMode = DIRECTION.SplineTangent;
		
		public Transform OwnTransform;

		public DeptOfFieldWrapper Dof;

		public int ControlPointButtonPosition = 0;
		[SerializeField]
        public CONTROLPOINT[] ControlPointArray;
		[SerializeField]
        public SPLINEPOINT[] SplinePointArray;
		
		[SerializeField]
        public TIMERPOINT[] TimerPointArray;

        public GameObject ControlledGameObject;
		public Vector3 SavedControlledGameObjectPosition;
		public Quaternion SavedControlledGameObjectRotation;
		public Vector3 SavedControlledGameObjectScale;
		public float SavedControlledGameObjectFov;
		public float SavedControlledGameObjectFocalDistance;
		
		/// <summary>
		/// Set only by Start. While false, Update poses the object from ManualTimerSlider and never
		/// advances Timer.
		/// </summary>
		private bool ProgramRun = false;
		
		/// <summary>
		/// Normalized play progress. OldTimer holds the previous frame's sampled value, which
		/// Update compares with the new one to detect timer point crossings.
		/// </summary>
		private float Timer;
		private float OldTimer;

        private bool PlayingFlag = false;
		private bool EndingFlag = false;
        public bool LoopFlag = false;

        public Color SplineColor = Color.white;
        public Color SplinePointColor = new Color(1f, 0.5f, 0f, 1);		
		public Color TangentLineColor = new Color(0, 0.97f, 0.247f, 0.376f);

        public GameObject TargetGameObject;
		
		public bool EnableScaleFlag = false;
		public bool EnableFieldOfViewFlag = false;
		public bool EnableFocalDistanceFlag = false;
		
		public bool ManualTimerEnableFlag = false;		
		public bool OldManualTimerEnableFlag = false;		
		/// <summary>
		/// While running, Update copies the timer here every frame. Play starts from this value
		/// when ManualTimerEnableFlag is set.
		/// </summary>
		public float ManualTimerSlider = 0.0f;
		
		public bool ShockEnableFlag = false;
        public float ShockIntensity = 1f;
        public float ShockSpeed = 1f;
		public float ShockIntensityRatio = 1f;
		private float ShockRandomSpeedValue;
		private Vector3 ShockRandomValue = Vector3.zero;
		private float ShockTimer = 0f;
        private Vector3 ShockOffsetValue = Vector3.zero;

        public bool WalkEnableFlag = false;
        public float WalkSpeed = 1f;
        public float WalkIntensity = 1f;
		public float WalkIntensityRatio = 1f;
		private Vector3 WalkRandomValue = Vector3.zero;
		private float WalkTimer = 0f;
		private Vector3 WalkOffsetValue = Vector3.zero;

		public float SplineLenght;
		public float SplineAverageSpeed;

		private static int SegmentCount = 64;
		private static float RecSegmentCount = 1f/SegmentCount;
		private static float SplinePointSize = 0.03f;

		public float FrustrumSizeSlider = 0.50f;
		private static float FrustrumSize = 0.30f;
		private static float CornerSize = 0.01f;
		
		private static float ScaleSize = 0.05f;
		
		private static float AxisSize = 0.12f;
		
		private static float TimerSphereSize = 0.005f;

        private static float ControlSize = 0.02f;

        public float TangentSizeSlider = 0.5f;
        private static float TangentLineSize = 0.2f;
		
		/// <summary>
		/// Exponent applied to all four blend terms when ControlPointCentralDegreeFlag is set. A
		/// higher value concentrates weight on the two inner points of a segment.
		/// </summary>
		public float Degree = 4;
		
		/// <summary>
		/// Blend factor between the spline pose and the current pose: 0 snaps to the spline, 1
		/// leaves the object unmoved, and 0.5 moves it halfway each frame.
		/// </summary>
		public float Flexibility = 0f;

		public bool ControlPointEnableFlag = true;
		public bool ControlPointCentralDegreeFlag = true;

		public bool PlayAttributeFlag = true;
		public bool PointCreationAttributeFlag = true;
		public bool ColorAttributeFlag = true;
		public bool ViewAttributeFlag = true;
		public bool PhysicsAttributeFlag = true;
		public bool ShockAttributeFlag = true;
		public bool WalkAttributeFlag = true;

		public bool ControlPointPositionAttributeFlag = true;
		public bool ControlPointWeightAttributeFlag = true;
		public bool ControlPointDegreeAttributeFlag = true;
		public bool ControlPointDeleteAttributeFlag = true;
		public bool ControlPointSubdivideAttributeFlag = true;
		
		public bool SplinePointPositionAttributeFlag = true;
		public bool ControlPointSelectAttributeFlag = true;
		public bool SplinePointSelectAttributeFlag = true;
		public bool SplinePointRotationAttributeFlag = true;
		public bool SplinePointScaleAttributeFlag = true;
		public bool SplinePointFovAttributeFlag = true;
		public bool SplinePointFocalAttributeFlag = true;
		public bool SplinePointDeleteAttributeFlag = true;
		public bool SplinePointSubdivideAttributeFlag = true;
		
		private Texture CameraPathMagicLogoTexture;
		private Texture CameraLogoTexture;
		private Texture M12LogoTexture;

		/// <summary>
		/// Builds a default closed square of four control points at ±5 on the local XZ plane, four
		/// default spline points, and ten timer points, each built with its own index.
		/// </summary>
		public CameraPathAnimatorLibrary(DeptOfFieldWrapper dof, Transform tf){

			Dof = dof;
			OwnTransform = tf;			

            ControlPointArray = new CONTROLPOINT[4];
            ControlPointArray[0] = new CONTROLPOINT(new Vector3(5f, 0f,  5f));
            ControlPointArray[1] = new CONTROLPOINT(new Vector3(5f, 0f, -5f));
            ControlPointArray[2] = new CONTROLPOINT(new Vector3(-5f, 0f, -5f));
            ControlPointArray[3] = new CONTROLPOINT(new Vector3(-5f, 0f,  5f));

            SplinePointArray = new SPLINEPOINT[4];
            SplinePointArray[0] = new SPLINEPOINT();
            SplinePointArray[1] = new SPLINEPOINT();
            SplinePointArray[2] = new SPLINEPOINT();
            SplinePointArray[3] = new SPLINEPOINT();
									
			TimerPointArray = new TIMERPOINT[10];
			for (int i=0; i < 10; i++){
                TimerPointArray[i] = new TIMERPOINT(i);
			}

		}
			
		public void Start(){
			
			ProgramRun = true;
						
			if (PlayAutomaticallyFlag){
				Play();
			}


		}

		/// <summary>
		/// Setting OldTimer equal to Timer means the first Update compares a value with itself, so
		/// no timer event fires from the reset.
		/// </summary>
		public void Play(){

			// Play only restarts the timer and its ending; Update does not move anything until
			// Start has set ProgramRun.
			PlayingFlag = true;
			EndingFlag = false;

			if (ManualTimerEnableFlag==false){

				Timer = 0.0f;
				OldTimer = 0.0f;

			}else{
				Timer = ManualTimerSlider;
				OldTimer = ManualTimerSlider;
				
			}

		}
		
		/// <summary>
		/// Update then does nothing, so the object stays where it is and Timer keeps its value for
		/// a later Play.
		/// </summary>
		public void Stop(){

			PlayingFlag = false;
			
		}
		
		public bool IsPlaying(){

			return PlayingFlag;
			
		}
		
		public bool IsEnding(){

			
			return EndingFlag;
			
		}
		
		public float GetTimer(){
			
			return Mathf.Abs(Timer);
					
		}
		
		/// <summary>
		/// Clamps into [0,1]: 1.3 becomes 1 and -0.2 becomes 0. OldTimer is left unchanged, so the
		/// next Update tests crossings between the old and new values.
		/// </summary>
		public void SetTimer(float timer){
			
			Timer = Mathf.Max(0, Mathf.Min(timer, 1));
					
		}

		public void ShockWave(float speed, float intensity, float attenuation){

			// Starts the shake that ShockUpdate draws; it runs until ShockEnableFlag is cleared.
			ShockSpeed = speed;
			ShockIntensity = intensity;
			ShockIntensityRatio = attenuation;
			ShockEnableFlag = true;
		}	

		/// <summary>
		/// The shake keeps running while ShockTimer is nonzero, so clearing the flag lets the
		/// current cycle finish; it stops when the timer passes 8π and resets to 0. Each new cycle
		/// picks new amplitudes (x, y up to 0.1, z up to 0.05) and a speed factor between 0.7 and
		/// 0.9.
		/// </summary>
		void ShockUpdate(){

			
			if (ShockEnableFlag || ShockTimer!= 0){

				if (ShockTimer == 0){
						
					ShockRandomValue.x = Random.Range(0f,0.1f);
					ShockRandomValue.y = Random.Range(0f,0.1f);
					ShockRandomValue.z = Random.Range(0f,0.05f);
					ShockRandomSpeedValue = Random.Range(0.7f,0.9f);
					
				}
				
				// Example: ShockSpeed 1, factor 0.8 and deltaTime 0.016 add 1.28 rad, so an 8π
				// (about 25.1) cycle lasts roughly 20 frames.
				ShockTimer += ShockSpeed * ShockRandomSpeedValue * Time.deltaTime * 100;

				if (ShockTimer > 8 * Mathf.PI){
					ShockTimer = 0;
				}
				
				// The x, y and z terms use 0.75, 1.25 and 1 times the phase, so the three axes
				// vibrate at different rates rather than in a straight line.
				ShockOffsetValue.x = ShockIntensityRatio * ShockIntensity * ShockRandomValue.x * Mathf.Sin(ShockTimer-0.25f*ShockTimer);
				ShockOffsetValue.y = ShockIntensityRatio * ShockIntensity * ShockRandomValue.y * Mathf.Sin(ShockTimer+0.25f*ShockTimer);
				ShockOffsetValue.z = ShockIntensityRatio * ShockIntensity * ShockRandomValue.z * Mathf.Sin(ShockTimer);

			}
			
		}
		
		/// <summary>
		/// Follows the same pattern as ShockUpdate but with a 2π cycle. Amplitudes are redrawn in
		/// narrow bands at each cycle start, so every step stays nearly the same size.
		/// </summary>
		void WalkUpdate(){

			if (WalkEnableFlag || WalkTimer != 0){
				
				if (WalkTimer == 0){
		
					WalkRandomValue.x = Random.Range(0.095f,0.100f);
					WalkRandomValue.y = Random.Range(0.065f,0.070f);
					WalkRandomValue.z = Random.Range(0.025f,0.030f);
				}
				
				// 1/0.05 is 20, so WalkSpeed 1 at deltaTime 0.016 adds 0.32 rad, and one cycle
				// takes about 20 frames.
				WalkTimer += WalkSpeed * (1f/0.05f) * Time.deltaTime;
				
				if (WalkTimer > 2 * Mathf.PI){
					WalkTimer = 0;
				}
				
				// x and z use twice the phase while y uses it once, so in Update the bob along up
				// repeats twice per sideways sway along right.
				WalkOffsetValue.x = WalkIntensityRatio * WalkIntensity * WalkRandomValue.x * Mathf.Cos(2*WalkTimer);
				WalkOffsetValue.y = WalkIntensityRatio * WalkIntensity * WalkRandomValue.y * Mathf.Cos(WalkTimer+0.5f*Mathf.PI);
				WalkOffsetValue.z = WalkIntensityRatio * WalkIntensity * WalkRandomValue.z * Mathf.Cos(2*WalkTimer + 0.5f*Mathf.PI);

			}

			
		}

		/// <summary>
		/// Each frame runs in this order: offsets, timer advance, segment mapping, position,
		/// orientation, scale and FOV, timer events, then OldTimer is stored.
		/// </summary>
		public void Update(){
			
			if (PlayingFlag){

				//SMART SPLINE DRIVEN SHAKING
				ShockUpdate();
				
				//SMART SPLINE DRIVEN WALK
				WalkUpdate();
				
				float timercopy = 0;
				// The pose and the events use this snapshot taken before the increment, so each
				// frame shows the timer value the previous frame reached.
				timercopy = Timer;
							
				if (ProgramRun){
					ManualTimerSlider = timercopy;
				
					// Example: PlayTime 10 and deltaTime 0.02 add 0.002 per frame.
					Timer += Time.deltaTime / PlayTime;
					
					// Looping subtracts one so overshoot carries into the next lap; only a play
					// that stops at the end sets EndingFlag, and Play clears it.
					if (Timer >= 1){
						
						if (LoopFlag){
							Timer --;
						}else{
							Timer = 1;
							EndingFlag = true;
						}
					}
					
				}else{
					timercopy = ManualTimerSlider;
				}
				
				int i =0;
				float t =0;
				
				
				// Open modes have Length-3 segments because each segment needs points i to i+3.
				// With 6 points there are 3 segments, and a timer of 0.5 gives 1.5, so i=1 and
				// t=0.5.
				if (PlayMode == PLAYMODE.Forward)
				{
					//forward
					int numberSectionSpline = ControlPointArray.Length - 3;
					i = Mathf.FloorToInt(numberSectionSpline * timercopy);
					t = (numberSectionSpline * timercopy) - i;
				} 
				else if (PlayMode == PLAYMODE.Backward) 
				{
					//backward
					int numberSectionSpline = ControlPointArray.Length - 3;
					// Backward runs the same mapping on 1-timer, so a timer of 0.25 samples where
					// Forward would be at 0.75.
					i = Mathf.FloorToInt(numberSectionSpline * (1-timercopy));
					t = (numberSectionSpline * (1-timercopy)) - i;
				} 
				else if (PlayMode == PLAYMODE.PingPong) 
				{
					//pingping
					if (timercopy > 0.5f)
					{
						int numberSectionSpline = ControlPointArray.Length - 3;
						i = Mathf.FloorToInt(numberSectionSpline * (1-timercopy) * 2);
						t = (numberSectionSpline * (1-timercopy) * 2) - i;
					} 
					else 
					{
						int numberSectionSpline = ControlPointArray.Length - 3;
						i = Mathf.FloorToInt(numberSectionSpline * (timercopy) * 2);
						t = (numberSectionSpline * (timercopy) * 2) - i;
					}
				} 
				else if (PlayMode == PLAYMODE.ClosedCurveBackward) 
				{
					//close backward
					int numberSectionSpline = ControlPointArray.Length;
					i = Mathf.FloorToInt(numberSectionSpline * (1-timercopy));
					t = (numberSectionSpline * (1-timercopy)) - i;
				} 
				else if (PlayMode == PLAYMODE.ClosedCurveForward) 
				{
					//close forward
					int numberSectionSpline = ControlPointArray.Length;
					i = Mathf.FloorToInt(numberSectionSpline * timercopy);
					t = (numberSectionSpline * timercopy) - i;
				}
				else if (PlayMode == PLAYMODE.ClosedCurvePingPong)
				{
					//close pingping
					if (timercopy > 0.5f)
					{
						int numberSectionSpline = ControlPointArray.Length;
						i = Mathf.FloorToInt(numberSectionSpline * (1-timercopy) * 2);
						t = (numberSectionSpline * (1-timercopy) * 2) - i;
					} 
					else 
					{
						int numberSectionSpline = ControlPointArray.Length;
						i = Mathf.FloorToInt(numberSectionSpline * (timercopy) * 2);
						t = (numberSectionSpline * (timercopy) * 2) - i;
					}
				}
			
				// The blend functions are defined over [0, π/4], so t in [0,1) is scaled into that
				// range.
				float splineT = t * Mathf.PI/4;
				
				
				Vector3 basePosition = GetSplineValue(i,splineT);
				Vector3 baseTangent = GetTangentValue(i,splineT);
					
				// Offsets are applied along the object's current axes: x along up, y along right
				// and z along forward. The shake therefore follows the camera's orientation.
				if (ControlledGameObject != null){       
					basePosition += ControlledGameObject.transform.up * ShockOffsetValue.x;
					basePosition += ControlledGameObject.transform.right * ShockOffsetValue.y;
					basePosition += ControlledGameObject.transform.forward * ShockOffsetValue.z;
						
					basePosition += ControlledGameObject.transform.up * WalkOffsetValue.x;
					basePosition += ControlledGameObject.transform.right * WalkOffsetValue.y;
					basePosition += ControlledGameObject.transform.forward * WalkOffsetValue.z;

				}
					
				// Segment i runs from near control point i+1 to near i+2, and SetSplinePointArray
				// stores the start of segment i at spline index i+1. So na and nb are the spline
				// points at this segment's start and end.
				int na = i+1;
				int nb = i+2;
				
				if (na < 0){
					na += SplinePointArray.Length; 
				}
				
				// Example: with 4 spline points and i=3, na becomes 0 and nb becomes 1.
				// SplinePointArray is expected to have the same length as ControlPointArray.
				na = na % SplinePointArray.Length;
				
				if (nb < 0){
					nb += SplinePointArray.Length; 
				}
				
				nb = nb % SplinePointArray.Length;
				
				Quaternion controlRotationA = SplinePointArray[na].Rotation;
				Quaternion controlRotationB = SplinePointArray[nb].Rotation;

				float controlTangentRotationA = SplinePointArray[na].TangentRotation;
				float controlTangentRotationB = SplinePointArray[nb].TangentRotation;
				
				Vector3 controlScaleA = SplinePointArray[na].Scale;
				Vector3 controlScaleB = SplinePointArray[nb].Scale;
				
				float controlFovA = SplinePointArray[na].Fov;
				float controlFovB = SplinePointArray[nb].Fov;
				
				float controlFocalA = SplinePointArray[na].FocalDistance;
				float controlFocalB = SplinePointArray[nb].FocalDistance;
						
				if (ControlledGameObject != null){	
					ControlledGameObject.transform.position = Vector3.Lerp(basePosition, ControlledGameObject.transform.position, Flexibility);
				}
				if (DirectionMode == DIRECTION.TargetObject && TargetGameObject!= null){
					
					if (ControlledGameObject != null){
						// The previous rotation is saved so that, after LookAt, Slerp can pull
						// back toward it by Flexibility.
						Quaternion use = ControlledGameObject.transform.rotation;
						ControlledGameObject.transform.LookAt(TargetGameObject.transform.position, ControlledGameObject.transform.up);
						ControlledGameObject.transform.rotation = Quaternion.Slerp(ControlledGameObject.transform.rotation, use, Flexibility);
					}
					
					if (EnableFocalDistanceFlag){
						if (ControlledGameObject != null && TargetGameObject != null){
							
							Camera cam = ControlledGameObject.transform.GetComponent<Camera>();
														
							if (cam != null){
	                            // Focal distance is the world distance to the target, sent only
	                            // when the object has a Camera component.
	                            Dof.SetFocalDistanceCallback(ControlledGameObject, Vector3.Distance(ControlledGameObject.transform.position, TargetGameObject.transform.position));
							}
						}
					}
				}
				
				if (DirectionMode == DIRECTION.SplineTangent){
					
                    // cos² and sin² always sum to 1, so the roll eases from A's TangentRotation to
                    // B's. At t=0.5 with A=0 and B=90, each weight is 0.5, giving a 45° roll.
                    float x0 = Mathf.Cos(t*Mathf.PI*0.5f) * Mathf.Cos(t*Mathf.PI*0.5f);
                    float x1 = Mathf.Sin(t*Mathf.PI*0.5f) * Mathf.Sin(t*Mathf.PI*0.5f);
					Quaternion x2 = Quaternion.AngleAxis(controlTangentRotationA*x0 + controlTangentRotationB * x1, baseTangent);
					
					if (ControlledGameObject != null){
						// The object first looks along the tangent with the path owner's up. The
						// roll is then multiplied on the left, so it turns about the world-space
						// tangent.
						ControlledGameObject.transform.LookAt(ControlledGameObject.transform.position + baseTangent, OwnTransform.up);
						ControlledGameObject.transform.rotation = x2 * ControlledGameObject.transform.rotation;
					}
	            }
				
				if (DirectionMode == DIRECTION.Frustrum){
					
					
					if (ControlledGameObject != null){
						// Blends the two spline points' stored rotations linearly in t, then keeps
						// the result toward the current rotation by Flexibility.
						ControlledGameObject.transform.rotation = Quaternion.Slerp(Quaternion.Slerp(controlRotationA, controlRotationB, t),	ControlledGameObject.transform.rotation,Flexibility);
					}
					
					if (EnableFocalDistanceFlag && ControlledGameObject != null){

						Camera cam = ControlledGameObject.transform.GetComponent<Camera>();
							
						if (cam != null){
                            // Uses the segment's end points' FocalDistance values, blended by t,
                            // instead of a distance to a target.
                            Dof.SetFocalDistanceCallback(ControlledGameObject, Mathf.Lerp(controlFocalA, controlFocalB, t));
                        }
					}
				}
				
				if (EnableScaleFlag){
					if (ControlledGameObject != null){
						// Vector3.Slerp blends the direction and the length of the scale vectors
						// separately.
						ControlledGameObject.transform.localScale = Vector3.Slerp(controlScaleA, controlScaleB, t);
					}
				}
					
				if (EnableFieldOfViewFlag){
					if (ControlledGameObject != null){
						
						Camera cam = ControlledGameObject.transform.GetComponent<Camera>();
						
						if (cam != null){
							
							cam.fieldOfView = Mathf.Lerp(controlFovA, controlFovB, t);
						}
					}
                }

		
					
                if (TimerEvent != null){
                    // A running timer only goes back when a loop wraps: it then goes on past one
                    // and from zero to timercopy.
                    bool wrapped = ProgramRun && timercopy < OldTimer;
                    for (int a = 0; a < TimerPointArray.Length; a++){
                        if (TimerPointArray[a].Flag){
                            float timerpoint = TimerPointArray[a].Time;

                            // An event fires once when the timer reaches a point from either
                            // side; a timer resting on it, or starting on it, fires nothing.
                            if (wrapped ? (OldTimer < timerpoint || timercopy >= timerpoint) : (OldTimer < timerpoint && timercopy >= timerpoint)){
                                TimerEvent(a);
                            }

                            // Once running, any backward step counts as a wrap, so this branch
                            // runs only before Start, when ManualTimerSlider is moved back.
                            // Example: OldTimer 0.6, new 0.4 and a point at 0.5 fire that point's
                            // event.
                            if (!wrapped && OldTimer > timerpoint && timercopy <= timerpoint){
                                TimerEvent(a);
                            }
                        }
                    }
                }
					
	            // Stored as the lower bound of the next frame's crossing test.
	            OldTimer = timercopy;
	
		        
	        }
					
        }

		/// <summary>
		/// Copies every point except the one at position: with 5 points, deleting 2 leaves 0, 1, 3,
		/// 4. A position that is negative or not below Length-1 removes the last point.
		/// SplinePointArray is not resized here.
		/// </summary>
		public void DeleteControlPoint(int position){
			
			
			CONTROLPOINT[] temp = new CONTROLPOINT[ControlPointArray.Length-1];
			
			int temp2 = 0;
			for (int i = 0; i < temp.Length; i ++){
				
				if (i == position){
					temp2++;
				}
			
				temp[i] = ControlPointArray[temp2++];
			}
			
			ControlPointArray = temp;
			
		}
		
		/// <summary>
		/// Returns the average of the shortest control edge and the mean edge length, in world
		/// space; the edge from the last point back to the first is included. A square with side 10
		/// gives (10 + 10)/2 = 10.
		/// </summary>
		public float GetSize(){
			
			float totalPathSize = 0f;
			float minSize = (GetControlPointPosition(0) - GetControlPointPosition(1)).magnitude;
			
			for (int i = 0; i < ControlPointArray.Length; i++)
			{
				totalPathSize += (GetControlPointPosition(i) - GetControlPointPosition(i+1)).magnitude;
				minSize = Mathf.Min(minSize, (GetControlPointPosition(i) - GetControlPointPosition(i+1)).magnitude);
			}
			
			return (minSize + totalPathSize/ControlPointArray.Length) * 0.5f;
			
		}
		
		/// <summary>
		/// Caches each segment's start point and tangent at t=0, in OwnTransform-local space
		/// because raw control positions are used. The control point count must be at least three
		/// for index 2. Rebuilding after a length change replaces every spline point, losing stored
		/// rotation, scale, FOV and focus.
		/// </summary>
		public void SetSplinePointArray()
		{
			int cp = ControlPointArray.Length;
			
			if (SplinePointArray == null){
               SplinePointArray = new SPLINEPOINT[cp];
			}else if (SplinePointArray.Length != cp){

               SplinePointArray = new SPLINEPOINT[cp];
				for (int a = 0 ; a < cp ; a++){
                    SplinePointArray[a] = new SPLINEPOINT();
				}
				
			}
			
			// Entry i+1 comes from segment i. The index i+1 needs no wrap because it is at most
			// cp-1.
			for (int i = 0; i < cp-1; i++)
			{
				SplinePointArray[i+1].Position = GetSplineValue(
				ControlPointArray[i].Position, 
				ControlPointArray[i+1].Position, 
				ControlPointArray[(i+2)%cp].Position, 
				ControlPointArray[(i+3)%cp].Position, 
				
				ControlPointArray[i].Weight, 
				ControlPointArray[(i+1)%ControlPointArray.Length].Weight,
				ControlPointArray[(i+2)%ControlPointArray.Length].Weight,
				ControlPointArray[(i+3)%ControlPointArray.Length].Weight,
				
				ControlPointArray[i].Degree, 
				ControlPointArray[(i+1)%ControlPointArray.Length].Degree,
				ControlPointArray[(i+2)%ControlPointArray.Length].Degree,
				ControlPointArray[(i+3)%ControlPointArray.Length].Degree, 
				
				0);
				
					
				SplinePointArray[i+1].Tangent = GetTangentValue(
					
				ControlPointArray[i].Position, 
				ControlPointArray[i+1].Position, 
				ControlPointArray[(i+2)%cp].Position, 
				ControlPointArray[(i+3)%cp].Position, 
				
				ControlPointArray[i].Weight, 
				ControlPointArray[(i+1)%ControlPointArray.Length].Weight,
				ControlPointArray[(i+2)%ControlPointArray.Length].Weight,
				ControlPointArray[(i+3)%ControlPointArray.Length].Weight,
				
				ControlPointArray[i].Degree, 
				ControlPointArray[(i+1)%ControlPointArray.Length].Degree,
				ControlPointArray[(i+2)%ControlPointArray.Length].Degree,
				ControlPointArray[(i+3)%ControlPointArray.Length].Degree, 
				
				0);
				

			}
			
			// Entry 0 comes from the wrapped segment cp-1, 0, 1, 2, which the loop above does not
			// cover.
			SplinePointArray[0].Position = GetSplineValue(
				
			ControlPointArray[cp-1].Position, 
			ControlPointArray[0].Position,
			ControlPointArray[1].Position,
			ControlPointArray[2].Position, 
				
			ControlPointArray[cp-1].Weight, 
			ControlPointArray[0].Weight,
			ControlPointArray[1].Weight,
			ControlPointArray[2].Weight,
			
			ControlPointArray[cp-1].Degree, 
			ControlPointArray[0].Degree,
			ControlPointArray[1].Degree,
			ControlPointArray[2].Degree, 
						
			0);
				
			SplinePointArray[0].Tangent = GetTangentValue(
				
			ControlPointArray[cp-1].Position, 
			ControlPointArray[0].Position,
			ControlPointArray[1].Position,
			ControlPointArray[2].Position, 
				
			ControlPointArray[cp-1].Weight, 
			ControlPointArray[0].Weight,
			ControlPointArray[1].Weight,
			ControlPointArray[2].Weight,
			
			ControlPointArray[cp-1].Degree, 
			ControlPointArray[0].Degree,
			ControlPointArray[1].Degree,
			ControlPointArray[2].Degree, 
				
			0);
			
		}
		
		public void SetSplinePointsRotationToIdentity()
		{
			for (int i = 0; i < SplinePointArray.Length; i++)
			{
				SplinePointArray[i].Rotation = Quaternion.identity;
			}
		}
		
		public void SetSplinePointsRotationToTangent(){
			for (int i = 0; i < SplinePointArray.Length; i++)
			{
				// Aims each spline point's stored rotation along its cached tangent.
				SplinePointArray[i].Rotation = Quaternion.LookRotation(SplinePointArray[i].Tangent);
			}
		}
		
		private void DrawStartIcon()
		{
			// In open modes the first segment starts near control point 1, so the start marker
			// uses spline point 1.
			Vector3 position = GetSplinePointPosition(1);
			Gizmos.DrawIcon(position, "StartIcon");
		}
		
		private void DrawEndIcon()
		{
			// The last open segment, i = Length-4, ends near point i+2 = Length-2, so the end
			// marker goes there.
			Vector3 position = GetSplinePointPosition(SplinePointArray.Length-2);
			Gizmos.DrawIcon(position, "EndIcon");
		}
		
        /// <summary>
        /// Maps a timer value to a world position the way Update's forward modes do. It applies no
        /// backward or ping-pong direction and no shake or walk offsets.
        /// </summary>
        public Vector3 GetSplineValue(float timer)
		{
			
			Vector3 timerTest = Vector3.zero;
			
			if (PlayMode == PLAYMODE.ClosedCurveBackward 
         		|| PlayMode == PLAYMODE.ClosedCurveForward 
         		|| PlayMode == PLAYMODE.ClosedCurvePingPong)
			{
			    int numberSectionSpline = ControlPointArray.Length;
			    int i = Mathf.FloorToInt(numberSectionSpline * timer);
			    float t = (numberSectionSpline * timer) - i;
			    t *= Mathf.PI/4;
			    timerTest = GetSplineValue(i,t);
			} 
			else 
			{
				int numberSectionSpline = ControlPointArray.Length - 3;
			    int i = Mathf.FloorToInt(numberSectionSpline * timer);
			    float t = (numberSectionSpline * timer) - i;
			    t *= Mathf.PI/4;
			    timerTest = GetSplineValue(i,t);
			}
			
			return timerTest;
		}
		
		/// <summary>
		/// Wraps the index once, so -1 becomes Length-1 and Length becomes 0. It returns the point
		/// in world space through OwnTransform.
		/// </summary>
		public Vector3 GetControlPointPosition(int i)
		{
			if (i < 0){
				i += ControlPointArray.Length;
			}
			
			Vector3 point = ControlPointArray[i % ControlPointArray.Length].Position;
			point = OwnTransform.TransformPoint(point);
			return point;
		}
		
		public float GetControlPointWeight(int i)
		{
			if (i < 0){
				i += ControlPointArray.Length;
			}
			return ControlPointArray[i % ControlPointArray.Length].Weight;
		}
		
		public float GetControlPointDegree(int i)
		{
			if (i < 0){
				i += ControlPointArray.Length;
			}
			return ControlPointArray[i % ControlPointArray.Length].Degree;
		}
		
		public void SetControlPointPosition(int i, Vector3 point)
		{
			// Stores the point back in OwnTransform-local space. The index is not wrapped and must
			// be in range.
			ControlPointArray[i].Position = OwnTransform.InverseTransformPoint(point);
		}
		
		public Vector3 GetSplinePointPosition(int i)
		{
			Vector3 point = SplinePointArray[i].Position;
            point = OwnTransform.TransformPoint(point);
            return point;
        }


        public Vector3 GetSplineValue(int i, float t)
		{
			// Segment i blends control points i to i+3 with indices wrapped, so closed modes can
			// run past the end of the array.
			return GetSplineValue(GetControlPointPosition(i), GetControlPointPosition(i+1), GetControlPointPosition(i+2), GetControlPointPosition(i+3),
			GetControlPointWeight(i), GetControlPointWeight(i+1), GetControlPointWeight(i+2), GetControlPointWeight(i+3),
			GetControlPointDegree(i), GetControlPointDegree(i+1), GetControlPointDegree(i+2), GetControlPointDegree(i+3),
			t);
		}
		
		public Vector3 GetTangentValue(int i, float t)
		{
			return GetTangentValue(GetControlPointPosition(i), GetControlPointPosition(i+1), GetControlPointPosition(i+2), GetControlPointPosition(i+3),
			GetControlPointWeight(i), GetControlPointWeight(i+1), GetControlPointWeight(i+2), GetControlPointWeight(i+3),
			GetControlPointDegree(i), GetControlPointDegree(i+1), GetControlPointDegree(i+2), GetControlPointDegree(i+3),
			t);
		}
		
				
		public Vector3 GetControlPointValue(Vector3 position, int i)
		{
			// Inverts the blend at t=0. It returns the position control point i+1 needs for
			// segment i to start at the given world position, while points i and i+2 stay fixed.
			return GetControlPointValue(GetControlPointPosition(i), position, GetControlPointPosition(i+2), GetControlPointPosition(i+3),
			GetControlPointWeight(i), GetControlPointWeight(i+1), GetControlPointWeight(i+2), GetControlPointWeight(i+3),
			GetControlPointDegree(i), GetControlPointDegree(i+1), GetControlPointDegree(i+2), GetControlPointDegree(i+3));
		}
		
		
		/// <summary>
		/// A rational blend: each point is weighted by w·basis^d and the sum is divided by the
		/// total weight. With d=4, w=1 and t=π/8, p0 and p3 get about 0.014 each while p1 and p2
		/// get about 0.486 each. At t=0 the weights are 0.25, 1, 0.25 and 0, so the curve only
		/// nears p1.
		/// </summary>
		private Vector3 GetSplineValue(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, 
			float w0, float w1, float w2, float w3, 
			float d0, float d1, float d2, float d3, float t)
		{
			
			// Keeping t slightly inside the range keeps sin t and cos(t+π/4) above zero. Pow with
			// a negative base and a fractional degree gives NaN, and the tangent's step below t
			// would otherwise hit that case.
			if (t > Mathf.PI/4 - 0.0003f)
				t -= 0.0003f;
			
			if (t < 0.0003f)
				t += 0.0003f;
			
			if (ControlPointCentralDegreeFlag){
				
				d0 = Degree;
				d1 = Degree;
				d2 = Degree;
				d3 = Degree;
			}
			
			float alpha = Mathf.PI/4;
			Vector3 sum = 
				w0 *p0* Mathf.Pow(Mathf.Cos(t + alpha),d0) +
				w1 *p1* Mathf.Pow(Mathf.Cos(t),d1) +
				w2 *p2* Mathf.Pow(Mathf.Sin(t + alpha),d2) +
				w3 *p3* Mathf.Pow(Mathf.Sin(t),d3);
			
			float denom = 
				w0 * Mathf.Pow(Mathf.Cos(t + alpha), d0) +
				w1 *    Mathf.Pow(Mathf.Cos(t),d1) +
				w2 *    Mathf.Pow(Mathf.Sin(t + alpha), d2) +
				w3 *    Mathf.Pow(Mathf.Sin(t),d3);
			
			// Keeps the division finite when the weights cancel to near zero.
			if (Mathf.Abs(denom) < 0.0003f) denom = 0.0003f;
			
			return sum/denom;

		}

		
		private Vector3 GetControlPointValue(Vector3 p0, Vector3 s, Vector3 p2, Vector3 p3, 
			float w0, float w1, float w2, float w3, 
			float d0, float d1, float d2, float d3)
		{
						
			if (ControlPointCentralDegreeFlag){
				
				d0 = Degree;
				d1 = Degree;
				d2 = Degree;
				d3 = Degree;
			}
			
			// 1/√2 equals both cos(π/4) and sin(π/4), the basis values of p0 and p2 at t=0; the p3
			// term is zero there and is dropped.
			float alpha = 1 / Mathf.Sqrt(2);
			float denom = 
				w0 * Mathf.Pow(alpha, d0) +
				w1 +
				w2 * Mathf.Pow(alpha, d2);
			
			if (Mathf.Abs(w1) < 0.0003f) w1 = 0.0003f;
			
			return (s * denom - w0 * p0 * Mathf.Pow(alpha, d0) - w2 * p2 * Mathf.Pow(alpha, d2))/w1;

		}

		private Vector3 GetTangentValue(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, 
			float w0, float w1, float w2, float w3, 
			float d0, float d1, float d2, float d3, 
			float t)
		{

            // A backward difference over 0.0001 in t, normalized, so only the direction is
            // meaningful.
            Vector3 tangent = GetSplineValue(p0,p1,p2,p3,w0,w1,w2,w3,d0,d1,d2,d3,t) - GetSplineValue(p0,p1,p2,p3,w0,w1,w2,w3,d0,d1,d2,d3, t - 0.0001f) ;

			return Vector3.Normalize(tangent);
		}
		
		
		private void PathScene()
		{
		}

		private void ModifyScene()
		{
		}

		private void TimerPointsScene()
		{
		}
		
	}
}
