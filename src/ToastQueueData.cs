using System;

/// <summary>
/// One toast waiting in ToastManager's queue: which toast, its bundle (a Dictionary of text, textParam
/// and icon for the toasts that read one) and what a click on it does.
/// </summary>
public class ToastQueueData
{
    public ToastManager.Type type;
    public object bundle;
    public Action callback;

    public ToastQueueData(ToastManager.Type type, object bundle, Action callback)
    {
        this.type = type;
        this.bundle = bundle;
        this.callback = callback;
    }
}
