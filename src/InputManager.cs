/*
 * Each frame turns touch or mouse input into gesture events: began, moveBegan and moved, one hold
 * after a quarter second, ended, pinch or scroll zoom, and Escape down or up. Android, iOS and WSA
 * ARM players read touches; other platforms use the left mouse button and scroll wheel. Nothing
 * runs until OnLoaderKilled caches the event system, and the static disable flags stop all reading
 * while set. Update keeps per-touch state in fields and calls DispatchTouchEvent, which fills one
 * shared TouchEventArgs object and raises the matching event, so handlers must copy any data they
 * keep.
 */
using System.Threading.Tasks;
using Analytics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class InputManager : LoadingStateHandler {
    /// <summary>
    /// The single args object reused for every event: each dispatch overwrites its fields. It stays
    /// null until OnLoaderKilled, and any event raised before then is dropped with a warning.
    /// </summary>
    internal InputEvent.TouchEventArgs lastTouch;

    /// <summary>
    /// Seconds a press must stay still before the one hold event fires; stationaryAvailable then
    /// blocks further holds until the touch or click ends.
    /// </summary>
    private float stationaryTimer = 0.25f;
    private bool stationaryAvailable = true;

    public event InputEvent.TouchBeganHandler Began;
    public event InputEvent.TouchEndedHandler Ended;
    public event InputEvent.TouchMovedHandler Moved;
    public event InputEvent.TouchMoveStartedHandler MoveBegan;
    public event InputEvent.TouchStationaryHandler Stationary;
    public event InputEvent.TouchZoomHandler Zoom;
    public event InputEvent.TouchZoomHandler ZoomBegan;
    public event InputEvent.TouchZoomHandler ZoomEnded;
    public event InputEvent.KeyDownHandler KeyDown;
    public event InputEvent.KeyUpHandler KeyUp;

    /// <summary>
    /// Zoom amount passed as the args' data: the change in finger distance in pixels for a pinch,
    /// or the scroll axis times 100 for the mouse.
    /// </summary>
    private float deltaZ;

    private static InputManager _instance;

    /// <summary>
    /// Either flag makes Update return at once, so no events, including ended, are sent and
    /// per-touch state stays as it was.
    /// </summary>
    internal static bool disableForBuildingManipulation;
    internal static bool disableForTutorial;

    internal static bool disableForNow {
        get { return disableForTutorial || disableForBuildingManipulation; }
    }

    internal static bool disableAllForNow {
        get {
            return InputManager.disableForTutorial || InputManager.disableForBuildingManipulation;
        }
    }

    private RuntimePlatform platform;
    private EventSystem eventSystem;

    /// <summary>
    /// Runs once loading finishes. Caching EventSystem.current here is what lets Update proceed,
    /// and the first args object starts in the began phase with a default position.
    /// </summary>
    protected override Task OnLoaderKilled() {
        eventSystem = EventSystem.current;
        platform = Application.platform;
        lastTouch = new InputEvent.TouchEventArgs(InputEvent.TouchEventArgs.Phase.began, default, null, false);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Static and recomputed each frame before any dispatch, so every event carries whether the
    /// pointer was over UI in that frame.
    /// </summary>
    private static bool hitRaycastOnGUI = true;


    private void Update() {
        if (disableForNow || disableAllForNow)
            return;

        if (this.eventSystem == null)
            return;

        // Because of the else-if, a frame that reports Escape down never also reports Escape up,
        // and each event fires only with a subscriber.
        if (KeyDown != null && Input.GetKeyDown(KeyCode.Escape)) {
            KeyDown(this, new InputEvent.KeyboardEventArgs(KeyCode.Escape));
        }
        else if (KeyUp != null && Input.GetKeyUp(KeyCode.Escape)) {
            KeyUp(this, new InputEvent.KeyboardEventArgs(KeyCode.Escape));
        }

        if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.WSAPlayerARM) {
            var touches = Input.touches;

            // An empty touch list closes any touch not yet ended.
            if (touches.Length <= 0) {
                if (_lastTouchPhase != TouchPhase.Ended) {
                    EndTouch();
                }
                return;
            }

            // Only the first finger decides the GUI hit and the stored position, even during a
            // two-finger gesture.
            hitRaycastOnGUI = eventSystem.IsPointerOverGameObject(touches[0].fingerId);
            _inputPosition = touches[0].position;
            if (touches.Length == 1) {
                // Comparing with the last phase stops a second began when one was already sent for
                // this touch.
                if (touches[0].phase == TouchPhase.Began && touches[0].phase != _lastTouchPhase) {
                    _lastTouchPhase = TouchPhase.Began;
                    DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.began, _inputPosition);
                }
                else if (touches[0].phase == TouchPhase.Stationary) {
                    _lastTouchPhase = TouchPhase.Stationary;
                    if (stationaryAvailable) {
                        // Still time adds up over every stationary frame of the touch and resets
                        // only when it ends. At 60 fps the hold fires on the first still frame
                        // after about 15 frames have built up 0.25 s.
                        if (stationaryTime < stationaryTimer) {
                            stationaryTime += Time.deltaTime;
                        }
                        else {
                            DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.stationary, _inputPosition);
                            stationaryAvailable = false;
                        }
                    }
                }
                else if (touches[0].phase == TouchPhase.Moved) {
                    // The first moving frame only sends moveBegan; later frames send moved, and
                    // only when the position differs from the last one sent.
                    if (moveStarted) {
                        if (reservedPosition != _inputPosition) {
                            DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.moved, _inputPosition);
                            reservedPosition = _inputPosition;
                        }
                    }
                    else {
                        DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.moveBegan, _inputPosition);
                        moveStarted = true;
                    }
                }
                else if (touches[0].phase == TouchPhase.Ended && touches[0].phase != _lastTouchPhase) {
                    EndTouch();
                }
            }
            else if (touches.Length >= 2) {
                if (touches[0].phase == TouchPhase.Moved && touches[1].phase == TouchPhase.Moved) {
                    // Each finger's previous position is its current one minus its frame delta.
                    // Fingers 100 px apart last frame and 120 px now give deltaZ 20: positive when
                    // spreading, negative when pinching in.
                    var touchesPrevPosDif = touches[0].position - touches[0].deltaPosition -
                                            (touches[1].position - touches[1].deltaPosition);
                    var touchesCurPosDif = touches[0].position - touches[1].position;
                    deltaZ = touchesCurPosDif.magnitude - touchesPrevPosDif.magnitude;
                    // The position passed is the vector between the two fingers, not a screen
                    // point.
                    DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.zoom, touchesCurPosDif);
                }
                else if (touches[0].phase == TouchPhase.Began || touches[1].phase == TouchPhase.Began) {
                    DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.zoomBegan,
                        (touches[0].position + touches[1].position) / 2);
                }
                else if (touches[0].phase == TouchPhase.Ended || touches[1].phase == TouchPhase.Ended) {
                    DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.zoomEnded,
                        (touches[0].position + touches[1].position) / 2);
                }
            }
        }
        else {
            hitRaycastOnGUI = eventSystem.IsPointerOverGameObject();
            _inputPosition = Input.mousePosition;
            if (Input.GetMouseButtonDown(0)) {
                // The press position is the reference for holding: the mouse counts as still only
                // while it sits exactly there.
                preMousePosition = _inputPosition;
                DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.began, _inputPosition);
            }
            else if (Input.GetMouseButton(0)) {
                if (preMousePosition == Input.mousePosition) {
                    // Moving away and coming back to the press point resumes the count, since time
                    // is reset only on release.
                    if (stationaryTime >= stationaryTimer && stationaryAvailable) {
                        DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.stationary, _inputPosition);
                        stationaryAvailable = false;
                    }
                    else {
                        stationaryTime += Time.deltaTime;
                    }
                }
                else {
                    if (moveStarted) {
                        if (reservedPosition != _inputPosition) {
                            DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.moved, _inputPosition);
                            reservedPosition = Input.mousePosition;
                        }
                    }
                    else {
                        DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.moveBegan, _inputPosition);
                        moveStarted = true;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0)) {
                DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.ended, _inputPosition);
                stationaryTime = 0;
                stationaryAvailable = true;
                moveStarted = false;
            }
            float deltaScroll = Input.GetAxis("Mouse ScrollWheel");
            // A wheel step becomes a full zoom sequence in one frame with a zero position; an axis
            // value of 0.1 gives deltaZ 10.
            if (deltaScroll != 0) {
                deltaZ = deltaScroll * 100;
                DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.zoomBegan, default);
                DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.zoom, default);
                DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.zoomEnded, default);
            }
        }
    }

    /// <summary>
    /// A lifted touch, or one the system dropped, ends as a tap does; resetting here readies hold
    /// and move detection for the next touch.
    /// </summary>
    private void EndTouch() {
        _lastTouchPhase = TouchPhase.Ended;
        DispatchTouchEvent(InputEvent.TouchEventArgs.Phase.ended, _inputPosition);
        stationaryTime = 0;
        stationaryAvailable = true;
        moveStarted = false;
    }

    private TouchPhase _lastTouchPhase = TouchPhase.Ended;
    private int touchId;
    private float stationaryTime;
    private bool moveStarted;
    private Vector3 preMousePosition;
    private Vector3 reservedPosition;

    /// <summary>
    /// Writes phase, position and GUI flag into the shared args, then raises only the event for
    /// that phase. With no subscriber nothing is raised, and zoom phases then leave data untouched.
    /// </summary>
    private void DispatchTouchEvent(InputEvent.TouchEventArgs.Phase phase, Vector3 inputPosition) {
        if (lastTouch == null) {
            Debug.LogWarning("The last touch is null while the touch event occurred!");
            return;
        }

        lastTouch.phase = phase;

        lastTouch.inputPosition = inputPosition;

        lastTouch.hitRaycastOnGUI = hitRaycastOnGUI;

        if (phase == InputEvent.TouchEventArgs.Phase.began) {
            // Each began takes the next id, starting at 1, and later phases keep it, so handlers
            // can tell which press an event belongs to.
            lastTouch.id = ++touchId;

            if (Began != null)
                Began(this, lastTouch);
        }
        else if (phase == InputEvent.TouchEventArgs.Phase.ended) {
            if (Ended != null)
                Ended(this, lastTouch);
        }
        else if (phase == InputEvent.TouchEventArgs.Phase.moveBegan) {
            if (MoveBegan != null)
                MoveBegan(this, lastTouch);
        }
        else if (phase == InputEvent.TouchEventArgs.Phase.moved) {
            if (Moved != null)
                Moved(this, lastTouch);
        }
        else if (phase == InputEvent.TouchEventArgs.Phase.stationary) {
            if (Stationary != null)
                Stationary(this, lastTouch);
        }
        else if (phase == InputEvent.TouchEventArgs.Phase.zoom) {
            if (Zoom != null) {
                lastTouch.data = deltaZ;
                Zoom(this, lastTouch);
            }
        }
        else if (phase == InputEvent.TouchEventArgs.Phase.zoomBegan) {
            if (ZoomBegan != null) {
                lastTouch.data = deltaZ;
                ZoomBegan(this, lastTouch);
            }
        }
        else if (phase == InputEvent.TouchEventArgs.Phase.zoomEnded) {
            if (ZoomEnded != null) {
                lastTouch.data = deltaZ;
                ZoomEnded(this, lastTouch);
            }
        }
    }

    private Vector3 _inputPosition;

    public Vector3 inputPosition {
        get {
            return _inputPosition;
        }
    }

    /// <summary>
    /// Returns singleton instance of InputManager in the scene.
    /// </summary>
    public static InputManager instance {
        get {
            // If _instance hasn't been set yet, we grab it from the scene!
            // This will only happen the first time this reference is used.
            if (_instance == null)
                _instance = FindObjectOfType<InputManager>();
            return _instance;
        }
    }

    /// <summary>
    /// Dropping every subscriber keeps the destroyed object from holding references to them.
    /// </summary>
    private void OnDestroy() {
        Began = null;
        Stationary = null;
        MoveBegan = null;
        Moved = null;
        Ended = null;
        ZoomBegan = null;
        Zoom = null;
        ZoomEnded = null;
        KeyDown = null;
        KeyUp = null;
    }
}
