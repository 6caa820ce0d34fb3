/*
 * Animates a ticking clock. Each tick swings the hour hand 30 degrees toward negative z with an
 * overshooting ease while the frame pulses, then waits out the rest of the tick period before
 * ticking again. The loop runs while the object is enabled and restarts from zero on each coop
 * state change. Tweens and Invoke call back by method name, so those methods must keep their
 * names.
 */
using UnityEngine;

public class TribeClock : NorletraObject
{
    [SerializeField] RectTransform hourHand;
    [SerializeField] RectTransform frame;
    float tickAnimationLength = 0.3f;
    /// <summary>
    /// Seconds from one tick's start to the next.
    /// </summary>
    float tickLength = 1;

    private void Awake()
    {
        _coopManager.OnCoopStateChange += TribeCoopView_OnShipEnrollmentStateChange;
    }

    void TribeCoopView_OnShipEnrollmentStateChange(CoopManager.CoopState newState)
    {
        // Stopping first keeps two tick loops from running at once.
        StopAnimation();
        SetAnimeation();
    }

    private void OnEnable()
    {
        SetAnimeation();
    }

    void SetAnimeation()
    {
        StartAnimation();
    }

    void StartAnimation()
    {
        SetHourHandDegree(0);
        SetFrameScale(1);
        PlayAnimation();
    }
    void PlayAnimation()
    {
        // Starts from the hand's current angle, so ticks continue on: 0 to -30, then 330 to 300.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", hourHand.eulerAngles.z,
            "to", hourHand.eulerAngles.z - 30,
            "time", tickAnimationLength,
            "onUpdate", "SetHourHandDegree",
            "onComplete", "RepeatAnimation",
            "easeType", iTween.EaseType.easeOutBack
        ));

        // With 0.3 s swings, the frame grows 0.95 to 1 over 0.1 s, then the next tween shrinks it
        // back during 0.1–0.2 s.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.95f,
            "to", 1f,
            "time", ((float)tickAnimationLength) / 3,
            "onUpdate", "SetFrameScale",
            "easeType", iTween.EaseType.easeInOutCubic
        ));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1f,
            "to", 0.95f,
            "time", ((float)tickAnimationLength) / 3,
            "delay", ((float)tickAnimationLength) / 3,
            "onUpdate", "SetFrameScale",
            "easeType", iTween.EaseType.easeInOutCubic
        ));
    }

    void RepeatAnimation()
    {
        // 1 - 0.3 = 0.7 s of rest, so a tick starts every second.
        Invoke("PlayAnimation", tickLength - tickAnimationLength);
    }

    void SetHourHandDegree(float degree)
    {
        hourHand.eulerAngles = new Vector3(0, 0, degree);
    }

    void SetFrameScale(float scale)
    {
        frame.localScale = new Vector3(scale, scale, scale);
    }

    void StopAnimation()
    {
        CancelInvoke("PlayAnimation");
        iTween.Stop(gameObject);
    }

    private void OnDisable()
    {
        StopAnimation();
    }

    private void OnDestroy()
    {
        _coopManager.OnCoopStateChange -= TribeCoopView_OnShipEnrollmentStateChange;
    }
}
