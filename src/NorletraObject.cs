using System;
using UnityEngine;

/// <summary>
/// Base of the game's components: gives each one the app's managers and a one-second countdown.
/// </summary>
public class NorletraObject : MonoBehaviour
{
    public Transform _transform { get { return transform; } }
    public AppController _appController { get { return AppController.instance; } }
    public ScriptEngine _scriptEngine { get { return ScriptEngine.instance; } }
    public Localization _localization { get { return Localization.instance; } }
    public Player _player { get { return Player.instance; } }
    public NetworkManager _networkManager { get { return NetworkManager.instance; } }
    public GameManager _gameManager { get { return GameManager.instance; } }
    public InputManager _inputManager { get { return InputManager.instance; } }
    public CameraPan _cameraPan { get { return FindObjectOfType<CameraPan>(); } }
    public Navigator _navigator { get { return Navigator.instance; } }
    public PopupManager _popupManager { get { return PopupManager.instance; } }
    public SceneManager _sceneManager { get { return SceneManager.instance; } }
    public TileManager2 _tileManager2 { get { return TileManager2.instance; } }
    public TrainingManager _trainingManager { get { return TrainingManager.instance; } }
    public PurchaseManager _purchaseManager { get { return PurchaseManager.instance; } }
    public CoopManager _coopManager { get { return CoopManager.instance; } }
    public SoundManager _soundManager { get { return SoundManager.instance; } }
    public ToastManager _toastManager { get { return ToastManager.instance; } }
    public ToolTipManager _tooltipManager { get { return ToolTipManager.instance; } }
    public ProfileKeyValueManager _profileKeyValueManager { get { return ProfileKeyValueManager.instance; } }

    private Action<int, int, int> _countdownCallback;
    private int _countdownTotal;
    private int _countdownElapsed;

    /// <summary>
    /// Calls back once a second with the seconds remaining, elapsed and in all. time is a span of
    /// seconds, or, when startTime is given, the timestamp it runs until from startTime.
    /// invokeNow calls back at once as well.
    /// </summary>
    protected void StartCountdown(int time, Action<int, int, int> callback, bool invokeNow = false, int startTime = 0)
    {
        StopCountdown();
        _countdownCallback = callback;
        _countdownTotal = startTime > 0 ? time - startTime : time;
        _countdownElapsed = 0;
        if (invokeNow)
            CountdownTick();
        InvokeRepeating(nameof(CountdownStep), 1f, 1f);
    }

    protected void StopCountdown()
    {
        CancelInvoke(nameof(CountdownStep));
    }

    private void CountdownStep()
    {
        _countdownElapsed++;
        CountdownTick();
    }

    private void CountdownTick()
    {
        int remaining = Math.Max(0, _countdownTotal - _countdownElapsed);
        if (_countdownCallback != null)
            _countdownCallback(remaining, _countdownElapsed, _countdownTotal);
    }
}
