/*
 * Sets the toast body from the bundle's "text" key, adding "textParam" as an argument when it is
 * present. Without "text" the body is left as it was.
 */
using UnityEngine.UI;

public class SimpleToast : DefaultToast
{
    public override void SetData(ToastQueueData toastQueueData)
    {
        base.SetData(toastQueueData);
        if (this.bundle != null && this.bundle.ContainsKey("text"))
        {
            if(this.bundle.ContainsKey("textParam"))
            {
                this.bodyText.SetText(true, this.bundle["text"].ToString(), this.bundle["textParam"].ToString());
            }
            else
            {
                this.bodyText.SetText(true, this.bundle["text"].ToString());
            }
        }
    }
}
