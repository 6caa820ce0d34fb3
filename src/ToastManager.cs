/*
 * Keeps waiting toasts in a queue with at most one on screen, held in _current from its creation
 * until its hide tween ends. iTween completion callbacks, named by string and sent to this object,
 * drive each step: a finished show schedules Finish, and a finished hide destroys the toast and
 * shows the next. _hiding marks the slide-out so that it starts only once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows queued toasts one at a time above the popups. A toast, made from the prefab
/// Prefabs/toasts/&lt;type&gt;Toast, slides down into place, stays a few seconds (or until Finish),
/// slides back up and is destroyed; then the next one in the queue shows.
/// </summary>
public class ToastManager : NorletraObject
{
    public enum Type
    {
        none,
        achievement
    }

    private const float transitionTime = 0.3f;
    private const float showTime = 3f;
    /// <summary>
    /// This is how many local units above its resting place the toast starts and ends.
    /// </summary>
    private const float hiddenOffset = 200f;

    private static ToastManager _instance;

    private readonly Queue<ToastQueueData> _queue = new Queue<ToastQueueData>();
    private Transform _toastsLayer;
    private BaseToast _current;
    private bool _hiding;

    void Awake()
    {
        _toastsLayer = new GameObject("Toasts").transform;
        _toastsLayer.SetParent(_transform, false);
    }

    public void AddToQueue(ToastQueueData toastQueueData)
    {
        _queue.Enqueue(toastQueueData);
        // While a toast is shown or sliding out, the new one only waits; the hide completion calls
        // ShowNext.
        if (_current == null)
        {
            ShowNext();
        }
    }

    /// <summary>
    /// Hides the shown toast now, as its time running out does.
    /// </summary>
    public void Finish()
    {
        if (_current == null || _hiding)
        {
            return;
        }

        // Without this, the timer left by a manual Finish could fire during the next toast and
        // hide it early.
        CancelInvoke(nameof(Finish));
        _hiding = true;
        _current.OnHideTransitionStarted();
        iTween.MoveTo(_current.gameObject, iTween.Hash(
            "y", _current.reservedPosition.y + hiddenOffset,
            "islocal", true,
            "time", transitionTime,
            "easetype", iTween.EaseType.easeInSine,
            "oncomplete", "Toast_HideTransitionCompleted",
            "oncompletetarget", gameObject));
    }

    private void ShowNext()
    {
        if (_queue.Count == 0)
        {
            return;
        }

        ToastQueueData data = _queue.Dequeue();
        GameObject view = ResourceManager.InstantiatePrefab(data.type + "Toast", ResourceManager.PrefabType.toasts);
        view.transform.SetParent(_toastsLayer, false);
        _current = view.GetComponent<BaseToast>();
        // The prefab's placed position is its resting place; a toast at y -50 starts at y 150 and
        // drops to -50.
        _current.reservedPosition = view.transform.localPosition;
        _current.SetData(data);

        view.transform.localPosition = _current.reservedPosition + new Vector2(0f, hiddenOffset);
        iTween.MoveTo(view, iTween.Hash(
            "y", _current.reservedPosition.y,
            "islocal", true,
            "time", transitionTime,
            "easetype", iTween.EaseType.easeOutBack,
            "oncomplete", "Toast_ShowTransitionCompleted",
            "oncompletetarget", gameObject));
    }

    /// <summary>
    /// iTween calls this and the hide handler through the names given in the tweens, so renaming
    /// one means changing both.
    /// </summary>
    private void Toast_ShowTransitionCompleted()
    {
        _current.OnShowTransitionCompleted();
        Invoke(nameof(Finish), showTime);
    }

    private void Toast_HideTransitionCompleted()
    {
        _current.OnOnHideTransitionCompleted();
        Destroy(_current.gameObject);
        // It is cleared before ShowNext, so with an empty queue the next AddToQueue shows at once.
        _current = null;
        _hiding = false;
        ShowNext();
    }

    public static ToastManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ToastManager>();
            }
            return _instance;
        }
    }
}
