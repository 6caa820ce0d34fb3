using System;
using UnityEngine;

/// <summary>
/// Puts a training arrow on its object while the current training step's key contains one of its
/// keys, and finishes that step when the player uses the object. Only a listener showing its arrow
/// lets its object through the training lock.
/// </summary>
public class TrainingFocusListener : BaseTrainingListener
{
    public enum ArrowType
    {
        Default,
        Delivery
    }

    public ArrowType arrowType;

    [NonSerialized]
    public bool arrowExists;

    private GameObject _arrow;

    protected virtual void Start()
    {
        _trainingManager.StepChanged += TrainingManager_StepChangedHandler;
        // The step may have begun before this object existed.
        ShowArrowIfKeyMatch();
    }

    /// <summary>
    /// The buttons locked for an arrow come back with the arrow's object gone.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (arrowExists)
            GUIUtils.buttonInteractionSetter.EnableDisabledButtons();
        if (_trainingManager != null)
            _trainingManager.StepChanged -= TrainingManager_StepChangedHandler;
    }

    public virtual void ShowArrowIfKeyMatch()
    {
        TrainingStep trainingStep = new TrainingStep();
        trainingStep.key = _trainingManager.GetCurrentStepKey();
        OnFocusEventHandler(trainingStep);
    }

    /// <summary>
    /// Shows the arrow when the step's key contains one of the keys; the first match wins.
    /// </summary>
    public virtual void OnFocusEventHandler(TrainingStep trainingStep)
    {
        foreach (string loopKey in key)
        {
            if (trainingStep.key.Contains(loopKey) && !arrowExists)
            {
                stepKey = trainingStep.key;
                ShowArrow();
                break;
            }
        }
    }

    /// <summary>
    /// The arrow is a child made from the prefab Prefabs/others/TrainingArrow&lt;arrowType&gt;.
    /// </summary>
    public virtual void ShowArrow()
    {
        if (_arrow == null)
        {
            _arrow = ResourceManager.InstantiatePrefab("TrainingArrow" + arrowType, ResourceManager.PrefabType.others);
            _arrow.name = "TrainingArrow";
            _arrow.transform.SetParent(_transform, false);
        }
        _arrow.SetActive(true);
        arrowExists = true;
    }

    /// <summary>
    /// Called when the player has used the object: without an arrow it does nothing; with one, the
    /// arrow goes, the buttons locked for it come back and the current step is finished.
    /// </summary>
    public void OnStepFinished()
    {
        if (!arrowExists)
            return;

        HideArrow();
        _trainingManager.OnStepFinished(_trainingManager.GetCurrentStepKey());
    }

    public void CameraFocus()
    {
        _cameraPan.Moveto(_transform.position);
    }

    private void HideArrow()
    {
        arrowExists = false;
        stepKey = null;
        if (_arrow != null)
            _arrow.SetActive(false);
        GUIUtils.buttonInteractionSetter.EnableDisabledButtons();
    }

    /// <summary>
    /// An arrow left from another step goes; the new step may bring one.
    /// </summary>
    private void TrainingManager_StepChangedHandler(object sender, Events.TrainingEventArgs args)
    {
        if (arrowExists && args.newStep.key != stepKey)
            HideArrow();
        OnFocusEventHandler(args.newStep);
    }
}
