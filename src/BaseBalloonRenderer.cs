/// <summary>
/// Base of a balloon drawn over a map element; BaseBalloonTrigger makes one per owner, hangs it
/// on the owner and shows or hides it. OnDestroy stops the balloon's tweens, both when the object
/// is destroyed and when the trigger only hides it.
/// </summary>
public class BaseBalloonRenderer : NorletraObject
{
    public virtual void OnDestroy()
    {
        iTween.Stop(gameObject);
    }
}
