/*
 * Base for the tribe screens, holding the screen kind and a virtual SetData that subclasses
 * override.
 */
using UnityEngine;
using SimpleUI;

public class TribeBaseView : NorletraObject
{
    public Type type;

    public virtual void SetData(object data = null)
    {
    }

    public enum Type
    {

        none = -1,
        chat = 0,
        profile = 1,
        search = 2,
        create = 3,
        tribeProfileView = 4
    }
}
