/*
 * Uses the attached Image to block UI raycasts while loading. Raycasts pass through once the
 * loader is killed and are blocked again when the game manager starts a restart.
 */
using UnityEngine.UI;
using System.Threading.Tasks;

public class GUIBlocker : LoadingStateHandler
{
    #region private properities
    private Image blockImage;
    #endregion

    #region private methods
    void Start ()
    {
        // Start expects an Image on the same GameObject.
        blockImage = gameObject.GetComponent<Image>();
        _gameManager.OnStartingGameRestart += _gameManager_OnStartingGameRestarted;
	}

    private void _gameManager_OnStartingGameRestarted()
    {
        blockImage.raycastTarget = true;
    }
    #endregion

    #region protected methods

    override protected Task OnLoaderKilled()
    {
        blockImage.raycastTarget = false;
        return Task.CompletedTask;
    }
    #endregion

}
