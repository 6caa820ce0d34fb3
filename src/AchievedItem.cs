/*
 * Animates a collected resource icon as it flies to its destination. Create shrinks the icon and
 * schedules Throw after the delay. Throw grows it while carrying it 70% of the way horizontally.
 * OnThrowComplete then shrinks it and finishes both axes, and OnCollectComplete calls the player's
 * UpdateAppropriateGUI for the type and removes the icon. Each stage lasts half of duration, and
 * iTween oncomplete callbacks chain the stages by method name.
 */
using DG.Tweening;
using MapKeys;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class AchievedItem : FloatingItem
{
    
    public override void Create(Resource.Type type, int quantity, Vector3 source, float duration, float delay, Vector3 start = new Vector3(), Color color = new Color(), bool is3D = false)
    {
        base.Create(type, quantity, source, duration, delay, start, color, is3D);        
        // Starts at one fifth size in x and y so that the grow to 1 in Throw is visible; z stays
        // 1.
        _transform.localScale = new Vector3(0.2f, 0.2f, 1);
        // Invoke finds Throw by its name, so renaming the method silently stops the animation.
        Invoke("Throw", delay);
    }
	
    protected override void SetItemProperties(Resource.Type type, Vector3 source, Vector3 destination, int quantity, Sprite sprite, float duration, float delay)
    {
        base.SetItemProperties(type, source, destination, quantity, sprite, duration, delay);
        
        // A quantity of 1 or less keeps whatever label the base call set, while 5 becomes "+ " and
        // the localized 5.
        if (quantity > 1)
        {
            label = "+ " + _localization.GetNumbers(quantity);
        }
    }

    protected virtual void Throw()
    {
        SetAlpha(1);
        
        iTween.ScaleTo(gameObject, iTween.Hash(
            "x", 1f,
            "y", 1f,
            "time", (duration / 2),
            "easeType", iTween.EaseType.easeOutExpo,
            "oncomplete", "OnThrowComplete"
        ));

        // X goes through a value callback rather than MoveTo so that y stays free; for x=0 and
        // destination x=10 it reaches 7 here.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", _transform.position.x,
            "to", _transform.position.x + (destination.x - _transform.position.x) * 0.7f,
            "time", (duration / 2),
            "onupdate", "UpdateXFromValue"
        ));
    }

    void OnThrowComplete()
    {
        iTween.ScaleTo(gameObject, iTween.Hash(
            "x", 0.2f,
            "y", 0.2f,
            "time", (duration / 2),
            "easeType", iTween.EaseType.easeInSine,
            "oncomplete", "OnCollectComplete"
        ));

        // Y moves only in this second stage, and with the separate x ease this bends the path into
        // an arc.
        iTween.MoveTo(gameObject, iTween.Hash(
            "y", destination.y,
            "time", (duration / 2),
            "easeType", iTween.EaseType.easeInSine
        ));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", _transform.position.x,
            "to", destination.x,
            "time", (duration / 2),
            "onupdate", "UpdateXFromValue",
            "easeType", iTween.EaseType.easeOutSine
        ));
    }
    
    void UpdateXFromValue(float newValue)
    {
        // Assigning a Vector2 sets z to 0.
        _transform.position = new Vector2(newValue, _transform.position.y);
    }
    
    void UpdateYFromValue(float newValue)
    {
        _transform.position = new Vector2(_transform.position.x, newValue);
    }

    void OnCollectComplete()
    {
        // Runs when the final shrink finishes, so the GUI update comes before the icon is removed.
        Player.instance.UpdateAppropriateGUI(type, true);
        Remove();
    }
}
