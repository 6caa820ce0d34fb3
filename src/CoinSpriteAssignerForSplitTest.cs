/*
 * Sets this object's Image to the "money" sprite from the gui atlas. If the script engine is
 * missing or not yet loaded, it waits for the player's LoadComplete event instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinSpriteAssignerForSplitTest : NorletraObject
{
    void Awake()
    {
        if(this._scriptEngine == null || !this._scriptEngine.loaded)
        {
            this._player.LoadComplete += this.Player_LoadComplete;
            return;
        }

        this.SetSprite();
    } 

    void SetSprite()
    {
        this.GetComponent<Image>().sprite =
                ResourceManager.GetSprite("money", ResourceManager.AtlasName.gui);
    }

    void Player_LoadComplete(Player sender, PlayerEvent.PlayerChangesArgs args)
    {
        // Unsubscribing first makes the handler run only once.
        this._player.LoadComplete -= Player_LoadComplete;

        this.SetSprite();
    }  
}
