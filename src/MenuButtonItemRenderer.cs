/*
 * Menu tab renderer that takes a MenuTypeData and shows a localized title and a count badge. It
 * also sets a training-arrow key and the backdrop sprite for the tab's state. SetData drives
 * everything in a fixed order: first the badge visibility, then the per-type badge sprite (which
 * can hide the count again), then the training key, and last a state replay that refreshes the
 * backdrop.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonItemRenderer : MenuItemRenderer {
	public TextLocalization title;

	public Image numAvailablesBadge;
	public Text numAvailablesText;
	/// <summary>
	/// Image on this same GameObject, cached in Awake; StateChanged swaps its sprite between the
	/// selected and normal tab slices.
	/// </summary>
	private Image backdround;

	public MenuTypeData _data;

	/// <summary>
	/// Also fetched in Awake and used without a null check, so the component must be present on
	/// this GameObject.
	/// </summary>
	private MenuButtonTrainingListener _menuButtonTrainingListener;
	public Sprite newBadge;
	public Sprite newBadgeEllipse;

	void Awake(){
		backdround = GetComponent<Image> ();
		_menuButtonTrainingListener = GetComponent<MenuButtonTrainingListener> ();
	}

	public override void SetData (object data){
		_data = data as MenuTypeData;
		title.SetText (true, "cate_" + _data.type);

		// The badge and its count show only for a positive count; with zero or a negative count
		// both stay hidden.
		numAvailablesBadge.gameObject.SetActive (_data.numAvailables > 0);
		numAvailablesText.gameObject.SetActive (_data.numAvailables > 0);
		if (_data.numAvailables > 0)
			numAvailablesText.text = _localization.GetNumbers(_data.numAvailables);

		// Type 4 never shows the badge, whatever its count.
		if(_data.type == 4){
			numAvailablesBadge.gameObject.SetActive (false);
			numAvailablesText.gameObject.SetActive (false);
		}

        SetNewBadge();
        SetTrainingListenerKey ();
		// Replays the current state with disabled as the old state, so that the backdrop matches
		// the state after new data arrives.
		StateChanged (currentState, States.disabled);
	}

	/// <summary>
	/// Replaces the listener's keys with "point_menu_button_&lt;type&gt;". With no data, the keys
	/// are left as they are, but the arrow check still runs.
	/// </summary>
	private void SetTrainingListenerKey() {
		if(_data != null) {
			_menuButtonTrainingListener.key.Clear();
			_menuButtonTrainingListener.key.Add("point_menu_button_" + _data.type);
		}
		_menuButtonTrainingListener.ShowArrowIfKeyMatch();
	}

	public override void StateChanged (States newState, States oldState){
		base.StateChanged (newState, oldState);
		// For disabled and down, the base handling runs but the backdrop sprite is left untouched.
		if (newState == States.disabled || newState == States.down)
			return;
        string noid = newState == States.selected ? "9slice-tab-selected" : "9slice-tab-normal";
        backdround.sprite = ResourceManager.GetSprite (noid, ResourceManager.AtlasName.gui);
	}

    /// <summary>
    /// For types 0 to 3, a stored flag equal to 1 picks the newBadge sprite and any other value
    /// picks the ellipse. Other types keep whatever sprite the badge already has.
    /// </summary>
    public void SetNewBadge()
    {
        switch (_data.type)
        {
            case 0:
                if(UserPrefs.GetInt(UserPrefs.prefKey.new_badge_0) == 1)
                    numAvailablesBadge.sprite = newBadge;
                else
                    numAvailablesBadge.sprite = newBadgeEllipse;
                break;
            case 1:
                if (UserPrefs.GetInt(UserPrefs.prefKey.new_badge_1) == 1)
                    numAvailablesBadge.sprite = newBadge;
                else
                    numAvailablesBadge.sprite = newBadgeEllipse;
                break;
            case 2:
                if (UserPrefs.GetInt(UserPrefs.prefKey.new_badge_2) == 1)
                    numAvailablesBadge.sprite = newBadge;
                else
                    numAvailablesBadge.sprite = newBadgeEllipse;
                break;
            case 3:
                if (UserPrefs.GetInt(UserPrefs.prefKey.new_badge_3) == 1)
                    numAvailablesBadge.sprite = newBadge;
                else
                    numAvailablesBadge.sprite = newBadgeEllipse;
                break;
        }

        // The newBadge sprite replaces the number, so the count text is hidden even when
        // numAvailables is positive.
        if (numAvailablesBadge.sprite == newBadge)        
            numAvailablesText.gameObject.SetActive(false);        
    }
}
