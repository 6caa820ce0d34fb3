/*
 * Drives an orthographic map camera from touch input. Drags and pinches set a target transform
 * (dump) and a target size (myZoom), and LateUpdate eases the camera position and orthographic
 * size toward them each frame. Startup reads zoom limits and map boundaries from script variables,
 * then plays an intro zoom toward a level-based default. The first end of zooming or the first
 * touch switches to normal drag and pinch handling. CheckBoundary keeps the target inside the
 * boundary box, springing back partway during input and snapping fully on release or Moveto.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using Norletra;
using Norletra.Events;

public class CameraPan : LoadingStateHandler
{
	#region PublicVariables
	public delegate void PanHandler(bool start);
	public delegate void ZoomHandler(float zoom);
	public delegate void IsZoomHandler(bool start);
	/// <summary>
	/// Fraction of the remaining zoom gap closed per frame in LateUpdate; it is raised to 0.18 once
	/// the intro zoom ends.
	/// </summary>
	public float zoomInertia = 0.045f;
	/// <summary>
	/// Target transform that input moves; LateUpdate eases the camera toward its position.
	/// </summary>
	public Transform dump;
	public RaycastHit raycastHit;
	public bool lockForTutorial, lockForProductDrag, lockForBuildingManipulation;
	#endregion PublicVariables

	#region PrivateVariables
	private Vector3 dumpPosition, topLeftPosition, bottomRightPosition;
	private float initialZoom = 1.2f;
	private float defaultZoom;
	/// <summary>
	/// Fraction by which an out-of-range target is pulled back toward its limit on each soft
	/// correction.
	/// </summary>
	private float spring = 0.6f;
	private float deltaZ;
	private Ray ray;
	private Vector3 _pan;
	private float minZoom,maxZoom;
	/// <summary>
	/// myZoom is the target orthographic size, and _zoom is the current size that LateUpdate moves
	/// toward it.
	/// </summary>
	private float myZoom = 3;
	private float _zoom = 3;
	private float ep = 0.001f;
	private bool _isMoving, _isZooming;
	/// <summary>
	/// Inertia after a drag ends: with a 10-unit gap the camera moves 1.5 in the next frame,
	/// leaving 8.5. During a drag currentReleaseInertia is 1, so the camera follows the target
	/// exactly.
	/// </summary>
	private float releaseInertia = 0.15f;
	private float currentReleaseInertia = 0.1f;
	private float rotationRatio;
	/// <summary>
	/// Sentinel for startPosition meaning there is no valid previous touch point, so the next move
	/// step contributes zero distance.
	/// </summary>
	private Vector3 invalidPosition = new Vector3(-10000, -10000);
	private Vector3 startPosition;
	private Vector3 movingDistance;
	/// <summary>
	/// Half the visible height and width in world units, kept in step with zoom; CheckBoundary
	/// insets the limits by these so the view edge, not just its centre, stays inside.
	/// </summary>
	private float verticalPadding = 3f;
	private float horizontalPadding = 3f;
	private float boundaryTopLeftY, boundaryTopLeftX, boundaryBottomRightX, boundaryBottomRightY,
		mapBoundariesMultiplier;
	private float cameraZoomLevelThreshold = 50f;
	#endregion PrivateVariables
	#region PublicProperty
	public bool locked => lockForBuildingManipulation || lockForTutorial || lockForProductDrag;
	public bool isZooming
	{
		get
		{
			return _isZooming;
		}
		// Fires IsZoom only on a change, so LateUpdate setting this every frame raises the event
		// once per start and once per stop.
		set
		{
			if( _isZooming == value )
				return;
			_isZooming = value;
			if(IsZoom != null)
				IsZoom(_isZooming);
		}
	}
	public bool isMoving
	{
		get{ return _isMoving; }
		set
		{
			if(_isMoving == value) return;
			_isMoving = value;
		}
	}
	public Vector3 pan
	{
		get
		{
			return _pan;
		}
		// Flattens y to zero before moving the camera transform, so LateUpdate compares only x and
		// z against dump; Pan(true) fires on each actual change.
		set
		{
			if(_pan == value)
				return;
			_pan = value;
			_pan.y = 0;
			_transform.position = _pan;
			if(Pan != null)
				Pan(true);

		}
	}
	public float zoom
	{
		get
		{
			return _zoom;
		}
		// Changing the size changes world units per pixel, so rotationRatio and both paddings are
		// recomputed here.
		set
		{
			if(_zoom == value)
				return;
			_mainCamera.orthographicSize = _zoom = value;
			CalculateRotation();
			horizontalPadding = _zoom * _mainCamera.aspect;
			verticalPadding = _zoom;
			if(Zoom != null)
				Zoom(_zoom);
		}
	}
	#endregion PublicProperty

	#region Handlers
	#region I/O

	#region Intput
	public event CameraPan.PanHandler Pan;
	public event CameraPan.IsZoomHandler IsZoom;
	public event CameraPan.ZoomHandler Zoom;
	#endregion Intput
	#region Outputs
	/// <summary>
	/// Base boundaries must be read before SetCameraView insets them. If training is already done,
	/// the target becomes the default zoom at once; otherwise this waits for the
	/// collect_farm_dialog step to end.
	/// </summary>
	protected override Task OnLoaderKilled()
	{
		myZoom = zoom = _mainCamera.orthographicSize;
		SetMapBoundaries();
		SetCameraView();
		pan = _transform.position;
		IsZoom += This_ZoomHandler;
		defaultZoom = CalculateDefaultZoom();

		if(_appController.skipTraining || _trainingManager.PassedFrom("collect_farm_dialog"))
		{
			myZoom = defaultZoom;
		}
		else
		{
			_trainingManager.StepChanged += TrainingManager_OnStepFinishedHandler;
		}
		_inputManager.MoveBegan += InputManager_FirstMoveBeganHandler;
		_player.LevelUp += _player_LevelUpHandler;
		return Task.CompletedTask;
	}

	/// <summary>
	/// Interpolates linearly from initialZoom at level 0 to the camera size at the threshold level:
	/// level 25 with size 6 gives 1.2 + 0.5 × 4.8 = 3.6. Level 50 or above uses the camera size.
	/// </summary>
	private float CalculateDefaultZoom()
	{
		if(_player.level < cameraZoomLevelThreshold)
		{
			return initialZoom + ((float)_player.level / cameraZoomLevelThreshold) * (_mainCamera.orthographicSize - initialZoom);
		}
		else
		{
			return _mainCamera.orthographicSize;
		}
	}

	private void SetMapBoundaries()
	{
		mapBoundariesMultiplier = _scriptEngine.GetVariable("@boundariesMultiplier", new ExecutionContext("map")).AsFloat;
		boundaryTopLeftY = _scriptEngine.GetVariable("@boundaryTopLeftY", new ExecutionContext("map")).AsFloat;
		boundaryTopLeftX = _scriptEngine.GetVariable("@boundaryTopLeftX", new ExecutionContext("map")).AsFloat;
		boundaryBottomRightX = _scriptEngine.GetVariable("@boundaryBottomRightX", new ExecutionContext("map")).AsFloat;
		boundaryBottomRightY = _scriptEngine.GetVariable("@boundaryBottomRightY", new ExecutionContext("map")).AsFloat;
	}
	private void _player_LevelUpHandler(Player sender, PlayerEvent.PlayerChangesArgs args)
	{
		SetCameraView();
	}

	/// <summary>
	/// Rereads the limits on each level up, and maxZoom includes the additional size. The box is
	/// rebuilt from the cached base values, so insets never accumulate.
	/// </summary>
	private void SetCameraView()
	{
		minZoom = _scriptEngine.GetVariable("@minimumZoomSize", new ExecutionContext("player")).AsFloat;
		float additionalZoom = _scriptEngine.GetVariable("@additionalZoomSize", new ExecutionContext("player")).AsFloat;
		maxZoom = _scriptEngine.GetVariable("@maximumZoomSize", new ExecutionContext("player")).AsFloat + additionalZoom;
		UpdateMapBoundaries(additionalZoom);
	}

	/// <summary>
	/// Shrinks the box by additionalZoom × multiplier on each side: top-left x rises and y falls,
	/// while bottom-right x falls and y rises. Additional 2 with multiplier 1.5 moves each side 3
	/// units.
	/// </summary>
	private void UpdateMapBoundaries(float additionalZoom)
	{
		topLeftPosition = new Vector3(boundaryTopLeftX + additionalZoom * mapBoundariesMultiplier, 
			boundaryTopLeftY - additionalZoom * mapBoundariesMultiplier);
		bottomRightPosition = new Vector3(boundaryBottomRightX - additionalZoom * mapBoundariesMultiplier, 
			boundaryBottomRightY + additionalZoom * mapBoundariesMultiplier);
	}

	private void TrainingManager_OnStepFinishedHandler(object sender, Events.TrainingEventArgs args)
	{
		if( args.oldStep.key == "collect_farm_dialog" )
		{
			_trainingManager.StepChanged -= TrainingManager_OnStepFinishedHandler;
			myZoom = defaultZoom;
		}
	}
	/// <summary>
	/// Stores world units per pixel as the ratio of the screen diagonal in world space to its
	/// length in pixels; GetLocal uses it to turn finger motion into target motion.
	/// </summary>
	private void CalculateRotation()
	{
		Vector3 a = new Vector3(0, 0);
		Vector3 b = new Vector3(Screen.width, Screen.height);
		Vector3 c = _mainCamera.ScreenToWorldPoint(a);
		Vector3 d = _mainCamera.ScreenToWorldPoint(b);
		Vector3 v1 = b - a;
		Vector3 v2 = d - c;
		rotationRatio = v2.magnitude / v1.magnitude;
	}
	private void InputManager_FirstMoveBeganHandler(object sender, InputEvent.TouchEventArgs args)
	{
		This_ZoomHandler(false);
	}
	/// <summary>
	/// Ends the intro phase once, on a false IsZoom or on the first touch. It unhooks itself and
	/// speeds up zoom easing. It stops any remaining intro zoom by setting the target to the
	/// current size, then hooks the regular drag and pinch handlers.
	/// </summary>
	private void This_ZoomHandler(bool start)
	{
		if(start)
			return;
		IsZoom -= This_ZoomHandler;
		zoomInertia = 0.18f;
		myZoom = _zoom;
		_inputManager.MoveBegan -= InputManager_FirstMoveBeganHandler;
		_inputManager.MoveBegan += InputManager_MoveBeganHandler;
		_inputManager.ZoomBegan += InputManager_ZoomBeganHandler;
	}

	/// <summary>
	/// Starting a drag swaps MoveBegan for Moved and Ended, so only one drag is tracked at a time.
	/// Inertia 1 makes the camera track the target exactly, and resetting dump to the camera drops
	/// any leftover easing.
	/// </summary>
	private void InputManager_MoveBeganHandler(object sender, InputEvent.TouchEventArgs args)
	{
		if(locked || args.hitRaycastOnGUI)
		{
			InvalidateStartPosition();
			return;
		}
		_inputManager.MoveBegan -= InputManager_MoveBeganHandler;
		_inputManager.Moved += InputManager_MovedHandler;
		_inputManager.Ended += InputManager_EndedHandler;
		currentReleaseInertia = 1;
		dump.position = pan;
		startPosition = GetLocal(args.inputPosition);
	}

	private void InputManager_MovedHandler(object sender, InputEvent.TouchEventArgs args)
	{
		if( locked || args.hitRaycastOnGUI )
		{
			InvalidateStartPosition();
			return;
		}
		Move(args);
	}

	/// <summary>
	/// Restores MoveBegan, then does a last step that moves 8 times its distance and snaps fully
	/// inside bounds. Lowering the inertia afterwards makes the camera glide to the flung target.
	/// </summary>
	private void InputManager_EndedHandler(object sender, InputEvent.TouchEventArgs args)
	{
		if (locked || args.hitRaycastOnGUI)
		{
			InvalidateStartPosition();
			return;
		}
		_inputManager.MoveBegan += InputManager_MoveBeganHandler;
		_inputManager.Moved -= InputManager_MovedHandler;
		_inputManager.Ended -= InputManager_EndedHandler;
		Move(args, true);
		currentReleaseInertia = releaseInertia;
	}

	/// <summary>
	/// While zooming, the target is reset to the camera and startPosition to the current point, so
	/// the drag resumes cleanly after the pinch. A locked or GUI touch only invalidates, so the
	/// next step moves nothing.
	/// </summary>
	private void Move(InputEvent.TouchEventArgs args, bool release = false)
	{
		if(locked || args.hitRaycastOnGUI || isZooming)
		{
			InvalidateStartPosition();
			if(isZooming)
			{
				dump.position = pan;
				startPosition = GetLocal(args.inputPosition);
			}
			return;
		}
		Vector3 thisPosition = GetLocal(args.inputPosition);
		// Distance is the previous point minus the current one, so the target moves opposite to
		// the finger.
		movingDistance = CalculateMovingDistance(thisPosition, startPosition);
		dump.localPosition += movingDistance * (release ? 8 : 1);
		startPosition = thisPosition;
		CheckBoundary(release);
	}

	private Vector3 CalculateMovingDistance(Vector3 thisPosition, Vector3 startPosition)
	{
		Vector3 result = startPosition - thisPosition;
		if(!ValidPosition(startPosition))
		{
			result = Vector3.zero;
		}
		return result;
	}

	private bool ValidPosition(Vector3 position)
	{
		return position != invalidPosition;
	}

	private void InvalidateStartPosition()
	{
		startPosition = invalidPosition;
	}
	/// <summary>
	/// Uses the same swap pattern as dragging: ZoomBegan is replaced by Zoom and ZoomEnded until
	/// the pinch ends.
	/// </summary>
	private void InputManager_ZoomBeganHandler(object sender, InputEvent.TouchEventArgs args)
	{
		if(locked || args.hitRaycastOnGUI)
		{
			return;
		}
		_inputManager.ZoomBegan -= InputManager_ZoomBeganHandler;
		_inputManager.ZoomEnded += InputManager_ZoomEndedHandler;
		_inputManager.Zoom += InputManager_ZoomHandler;
	}

	private void InputManager_ZoomEndedHandler(object sender, InputEvent.TouchEventArgs args)
	{
		if(locked || args.hitRaycastOnGUI)
		{
			return;
		}
		_inputManager.ZoomBegan += InputManager_ZoomBeganHandler;
		_inputManager.ZoomEnded -= InputManager_ZoomEndedHandler;
		_inputManager.Zoom -= InputManager_ZoomHandler;
		// The soft spring limits used during the pinch become a hard clamp when it ends.
		myZoom = Mathf.Clamp(myZoom, minZoom, maxZoom);
	}

	private void InputManager_ZoomHandler(object sender, InputEvent.TouchEventArgs args)
	{
		if(locked || args.hitRaycastOnGUI)
		{
			startPosition = pan;
			return;
		}
		deltaZ = (float)args.data;
		// Zoom speed scales with distance above the minimum: size 5 and minimum 2 give d = 3.5/128
		// ≈ 0.027, so deltaZ 10 lowers the target by about 0.27. Past either limit the target is
		// pulled 60% back on each event.
		float d = (zoom - minZoom + .5f) / (128);
		myZoom -= deltaZ * d;
		if(myZoom < minZoom) myZoom += (minZoom - myZoom) * spring;
		if(myZoom > maxZoom) myZoom += (maxZoom - myZoom) * spring;
		CheckBoundary();
	}

	/// <summary>
	/// Each frame closes a fixed fraction of both gaps: zoom 5 toward target 3 with inertia 0.18
	/// becomes 4.64. The ep threshold stops easing and sets isMoving and isZooming false once the
	/// gap is close enough.
	/// </summary>
	private void LateUpdate()
	{
		Vector3 deltaPan = pan - dump.position;
		isMoving = System.Math.Abs(deltaPan.x) > ep || System.Math.Abs(deltaPan.z) > ep;
		if(isMoving)
			pan -= deltaPan * currentReleaseInertia;
		float deltaZoom = zoom - myZoom;
		isZooming = System.Math.Abs(deltaZoom) > ep;
		if(isZooming)
			zoom -= deltaZoom * zoomInertia;
	}

	#endregion Outputs
	#endregion IO

	#endregion Handlers
	/// <summary>
	/// Scales vertical screen motion by 1/sin(π/4) ≈ 1.414 relative to horizontal, then converts
	/// pixels to world units with rotationRatio.
	/// </summary>
	public Vector3 GetLocal(Vector3 inputPosition)
	{
		return new Vector3(inputPosition.x,
			inputPosition.y / (Mathf.Sin(Mathf.PI / 4)), 0) * rotationRatio;
	}
	/// <summary>
	/// For each side where the target lies past the padded limit, it moves back a fraction a of the
	/// overshoot. With spring 0.6, y 15 against a limit of 10 becomes 12; a forced check lands
	/// exactly on 10.
	/// </summary>
	private void CheckBoundary(bool isForce = false)
	{
		dumpPosition = dump.localPosition;
		float a = isForce ? 1 : spring;
		if(dumpPosition.y > topLeftPosition.y - verticalPadding)
			dumpPosition.y += (topLeftPosition.y - verticalPadding - dumpPosition.y) * a;
		if(dumpPosition.x > bottomRightPosition.x - horizontalPadding)
			dumpPosition.x += (bottomRightPosition.x - horizontalPadding - dumpPosition.x) * a;
		if(dumpPosition.y < bottomRightPosition.y + verticalPadding)
			dumpPosition.y += (bottomRightPosition.y + verticalPadding - dumpPosition.y) * a;
		if(dumpPosition.x < topLeftPosition.x + horizontalPadding)
			dumpPosition.x += (topLeftPosition.x + horizontalPadding - dumpPosition.x) * a;
		dump.localPosition = dumpPosition;
	}

	/// <summary>
	/// Sets only the clamped target size; LateUpdate animates the change.
	/// </summary>
	public void Zoomto(float z)
	{
		myZoom = Mathf.Clamp(z, minZoom, maxZoom);
	}
	/// <summary>
	/// Shifts the target by the ground-plane distance from the world point under the screen centre
	/// plus offset to destination. The destination then lands under that screen point unless the
	/// bounds limit it.
	/// </summary>
	public void Moveto(Vector3 destination, Vector2 screenOffset = new Vector2())
	{

		Vector3 screenPosition = new Vector3(Screen.width / 2 + screenOffset.x, Screen.height / 2 + screenOffset.y);
		Vector3 from = _mainCamera.ScreenToWorldPoint(screenPosition);
		from = new Vector3(from.x, 0, from.z);
		Vector3 distance = (destination - from);
		dump.position = pan + distance;
		CheckBoundary(true);
	}
	/// <summary>
	/// Casts from the screen point up to 100 units and leaves any hit in the public raycastHit
	/// field.
	/// </summary>
	public bool HasRaycastHit(Vector3 position)
	{
		ray = _mainCamera.ScreenPointToRay(position);
		return Physics.Raycast(ray, out raycastHit, 100);
	}
}
