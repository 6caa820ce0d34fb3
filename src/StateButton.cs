using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// Manages an activation flag. Turning it on shows a message object and starts a looping scale
/// pulse. Turning it off hides the message, stops the tweens and restores gemButtonLocalScale. The
/// buttonActivation setter and OnGemButtonClicked do the same work, and both return early when the
/// value is unchanged. A separate two-step click state advances from none to first to second
/// through SwitchClick and returns to none only through SetToNoneClick.
/// </summary>
public class StateButton : MonoBehaviour
{

    private bool firstClick;
    private bool secondClick;
    
    internal bool buttonActivation
    {
        set
        {
            if (value == _buttonActivation)
            {
                return;
            }

            _buttonActivation = value;
            if (_buttonActivation)
            {
                messageGameObject.SetActive(true);
                PunchButton();
            }
            else
            {
                messageGameObject.SetActive(false);
                // Stops every iTween on this object so the pulse cannot overwrite the restored
                // scale.
                iTween.Stop(gameObject);
                // Restores the resting size held in gemButtonLocalScale; because it is a Vector2,
                // z is written as 0.
                transform.localScale = gemButtonLocalScale;
            }
        }
        get
        {
            return _buttonActivation;
        }
    }

    [SerializeField] internal Button _statButton;
    [SerializeField] internal GameObject messageGameObject;

    internal Vector2 gemButtonLocalScale;
    internal bool _buttonActivation;
    
    /// <summary>
    /// Detect it's gem button activation, if gem press while expectation, button is deforming
    /// </summary>
    public void OnGemButtonClicked(bool buttonState)
    {
        // buttonState is stored in the flag first, so the branch below and PunchButton use the
        // new value.
        if (buttonState == buttonActivation)
        {
            return;
        }
        // Writes the field rather than the property so the setter's show/pulse logic does not run
        // a second time.
        _buttonActivation = buttonState;
        
        if (buttonActivation)
        {
            messageGameObject.SetActive(true);
            PunchButton();
        }
        else
        {
            messageGameObject.SetActive(false);
            iTween.Stop(gameObject);
            transform.localScale = gemButtonLocalScale;
        }
    }
    private void PunchButton()
    {
        // Starts the pulse only while active.
        if (buttonActivation)
        {
            // The pulse scales to an absolute 0.7, not relative to the current size, and
            // ping-pongs until iTween.Stop.
            iTween.ScaleTo(gameObject, (iTween.Hash(
                "x", 0.7f,
                "y", 0.7f,
                "time", 0.4f,
                "easetype", iTween.EaseType.easeInOutSine,
                "loopType", iTween.LoopType.pingPong
            )));
        }
    }

    internal void SetToNoneClick()
    {
        firstClick = false;
        secondClick = false;
    }

    /// <summary>
    /// A call made in the second state does nothing; only SetToNoneClick returns the state to none.
    /// </summary>
    internal void SwitchClick()
    { 
        if (!firstClick && !secondClick)
        {
            firstClick = true;
            secondClick = false;
        }
        else if (firstClick && !secondClick)
        {
            firstClick = false;
            secondClick = true;
        }
    }

    /// <summary>
    /// check and see the next click state of button
    /// </summary>
    internal bool IsSecondClick()
    {
        return secondClick;
    }

}
