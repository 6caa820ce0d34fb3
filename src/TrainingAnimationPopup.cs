/*
 * Training popup that plays a produce or collect animation and reveals its confirm button after
 * three seconds. Confirming closes the popup, plays a tap sound and re-enables disabled buttons.
 * For every popup type except factoryTraining, it also finishes the current training step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainingAnimationPopup : BasePopup
{

    public Animator animator;

    [SerializeField]
    private Button confirmButton;

    public enum animationState
    {
        produce, collect
    }

    void Start()
    {
        // Hidden at scale zero until ConfirmButtonAppear scales it up.
        confirmButton.transform.localScale = Vector3.zero;
        confirmButton.onClick.AddListener(() =>
        {
            _popupManager.RemoveWithAnimation(type);
            _soundManager.Play("tap", ResourceManager.AudioType.others);

            EnableOtherInputs();
            // factoryTraining popups close without finishing the training step.
            if (type != PopupManager.PopupType.factoryTraining)
                OnStepFinished();
        });
    }
    public override void Open(object data = null)
    {
        base.Open(data);

        // data must be a Dictionary<string, object> whose "state" entry holds an animationState,
        // or the lookup fails.
        Dictionary<string, object> _d = data as Dictionary<string, object>;
        switch ((animationState)_d["state"])
        {
            case animationState.produce:
                // The animator's "state" float selects the clip: 0 for produce, 1 for collect.
                animator.SetFloat("state", 0);
                break;
            case animationState.collect:
                animator.SetFloat("state", 1);
                break;
        }
        // Calls ConfirmButtonAppear by name three seconds after opening.
        Invoke("ConfirmButtonAppear", 3);
    }
    void ConfirmButtonAppear()
    {
        iTween.ScaleTo(confirmButton.gameObject, iTween.Hash(
            "x", 1f,
            "y", 1f,
            "time", 0.3f,
            "easetype", iTween.EaseType.easeOutBack
        ));
    }
    void OnStepFinished()
    {
        _trainingManager.OnStepFinished(_trainingManager.GetCurrentStepKey());
    }
    protected void EnableOtherInputs()
    {

        GUIUtils.buttonInteractionSetter.EnableDisabledButtons();


    }
}
