/*
 * Base for queued toasts. It stores the queue entry given to SetData and offers empty show and
 * hide transition hooks for subclasses to override.
 */
using UnityEngine;

public class BaseToast : NorletraObject
{
    [HideInInspector]
    public Vector2 reservedPosition = Vector2.zero;
    internal ToastQueueData toastQueueData;

    public virtual void SetData(ToastQueueData toastQueueData)
    {
        this.toastQueueData = toastQueueData;
        
        // Invoke looks SetSizeOfImage up by name 0.1 s later, so it only runs if the runtime type
        // defines it.
        Invoke("SetSizeOfImage", 0.1f);
    }

    public virtual void OnShowTransitionCompleted(){ }
    public virtual void OnHideTransitionStarted(){ }
    public virtual void OnOnHideTransitionCompleted(){ }
}
