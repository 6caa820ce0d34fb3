/*
 * Sets this object's Image to the "gem" sprite from the gui atlas. If the script engine is missing
 * or not loaded, it waits for the static ScriptEngine.LoadComplete event.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemSpriteAssignerForSplitTest : NorletraObject
{
    void Awake()
    {
        if(this._scriptEngine == null || !this._scriptEngine.loaded)
        {
            ScriptEngine.LoadComplete += this.ScriptEngine_LoadComplete;
            return;
        }

        this.SetSprite();
    } 

    void SetSprite()
    {
        this.GetComponent<Image>().sprite =
                ResourceManager.GetSprite("gem", ResourceManager.AtlasName.gui);
    }

    void ScriptEngine_LoadComplete()
    {
        // Removing the handler from the static event stops later loads from calling it again.
        ScriptEngine.LoadComplete -= ScriptEngine_LoadComplete;

        this.SetSprite();
    }
}
