/*
 * Static HUD helpers that map resource types to their indicator components and icon
 * RectTransforms. It also holds a deep-link router that turns custom-scheme URLs into map visits,
 * screens or popups, a storage capacity check, and fixed color palettes. Every cached scene
 * reference is resolved on first access, by FindObjectOfType or by instantiating a prefab, and
 * kept in a static field. Each getter repeats the lookup whenever its field compares null, which
 * for Unity objects also covers destroyed ones. The zone getters go through the indicator getters,
 * so a zone can only be resolved while its indicator exists in the scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class GUIUtils
{


    /// <summary>
    /// Per-axis scale factors: mirrorVector keeps x and negates y, while normalVector leaves both
    /// unchanged.
    /// </summary>
    public static Vector2 mirrorVector = new Vector2(1, -1);
	public static Vector2 normalVector = new Vector2(1, 1);

	#region  GUI Constructures
	private static RectTransform __gemZone;
	private static RectTransform __moneyZone;
	private static RectTransform __rankZone;
	private static RectTransform __xpZone;
	private static RectTransform __storageZone;
	private static RectTransform __populationZone;
	private static RectTransform __inboxZone;

	private static GemIndicator __gemIndicator;
	private static MoneyIndicator __moneyIndicator;
	private static RankIndicator __rankIndicator;
	private static LevelIndicator __xpIndicator;
	private static StorageIndicator __storageIndicator;
	private static PopulationIndicator __populationIndicator;
	private static InboxIndicator __inboxIndicator;
	private static MenuButton __menuButton;

	private static Canvas __canvas;
	private static SingleProductDraggable __singleDraggable;
	private static QueueProductDraggable __queueDraggable;

	private static ButtonInteractionSetter _buttonInteractionSetter;
	/// <summary>
	/// A plain object created on first access and shared by every caller afterwards.
	/// </summary>
	public static ButtonInteractionSetter buttonInteractionSetter
	{
		get
		{
			if(_buttonInteractionSetter == null)
			{
				_buttonInteractionSetter = new ButtonInteractionSetter();
			}

			return _buttonInteractionSetter;
		}
	}

	#endregion

	/// <summary>
	/// Any resource type other than money, gem, xp, population or leaguePoint falls through to the
	/// storage icon.
	/// </summary>
	public static Transform GetDestination(Resource.Type type)
	{
		if (type == Resource.Type.money) //Money
		{
			return _moneyZone;
		}
		else if (type == Resource.Type.gem) //Gem
		{
			return _gemZone;
		}
		else if (type == Resource.Type.xp) //Xp
		{
			return _xpZone;
		}
		else if (type == Resource.Type.population) //population
		{
			return _populationZone;
		}
		else if (type == Resource.Type.leaguePoint) //Rank
		{
			return _rankZone;
		}
		else
		{

			return _storageZone;
		}

	}

	/// <summary>
	/// Same mapping as GetDestination, but returning the indicator component; every unlisted type
	/// again resolves to storage.
	/// </summary>
	public static Indicator GetIndicator(Resource.Type type)
	{
		if (type == Resource.Type.leaguePoint) //Rank
			return _rankIndicator;

		if (type == Resource.Type.money) //Money
			return _moneyIndicator;

		if (type == Resource.Type.gem)  //Gem
			return _gemIndicator;

		if (type == Resource.Type.xp) //Xp
			return _xpIndicator;

		if (type == Resource.Type.population) //population
			return _populationIndicator;
		else
		{

			return _storageIndicator;
		}
	}

	/// <summary>
	/// A URL without the custom scheme prefix goes to Application.OpenURL. A scheme URL is parsed
	/// into a query dictionary and sent either to map navigation or to OpenGUIByURL.
	/// </summary>
	public static void OpenURL(string url)
	{
		if (url.IndexOf("renlato://") == -1)
		{
			Application.OpenURL(url);
			return;
		}

        #region SingleSignOnMap
        // The substring test runs on the whole URL, so "mapvisit" anywhere in it selects map
        // navigation.
        if (url.Contains("mapvisit"))
        {
            Navigator.instance.GoToMapByURL(Toolbox.ConvertQueryStringToDic(url));

            return;
        }
        #endregion

        OpenGUIByURL(Toolbox.ConvertQueryStringToDic(url));
	}


	private static void OpenGUIByURL (Dictionary<string, string> parameters)
	{
		// Every parameter except the screen and modal keys is forwarded as an argument to whatever
		// gets opened.
		Dictionary<string,object> args = new Dictionary<string, object>();
		foreach(KeyValuePair<string,string> pair in parameters)
		{
			if(pair.Key != "screen" && pair.Key != "modal")
			{
				args.Add(pair.Key, pair.Value);
			}
			
		}

		// Only the screen, modal and popup keys open anything; all other keys only contribute to
		// args.
		foreach(KeyValuePair<string,string> pair in parameters)
		{
			switch(pair.Key)
			{
			case "screen": case "modal":

                // An invitation link is rewritten to the club screen and routed again from the
                // start. Returning at once matters because the dictionary has just been changed
                // while it is being enumerated, and the next iteration would throw.
                if (pair.Value == "invitation")
                {
                    parameters[pair.Key] = "club";
                    OpenGUIByURL(parameters);
                    return;
                }
                // The value must exactly match a ScreenType member name, otherwise Enum.Parse
                // throws ArgumentException.
                Navigator.ScreenType type = (Navigator.ScreenType)Enum.Parse (typeof(Navigator.ScreenType), pair.Value);

                Building _building = null;

                // Looks for the map element whose type string equals the screen name. If the match
                // is not a Building, the cast throws and is only logged, leaving _building null so
                // the screen opens without a building.
                try
                {
                    _building = (Building)SceneManager.instance.mapElements.Find(_b => _b.typeString == type.ToString());
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }

                if (_building != null)
                {
                    // A locked building blocks the screen and shows its unlock level instead.
                    if (_building.locked)
                    {
                        LogManager.instance.Alert("locked_building_with_name", LogManager.Type.info, GetColor(Colors.availabledWhite), LogManager.AlertPosition.top, Localization.instance.GetString(_building.typeString), _building.unlockLevel.ToString());
                        return;
                    }

                    // A building that is not yet built (level 0) or not idle blocks the screen,
                    // and the camera pans to it.
                    if (_building.level == 0 || _building.state != Element.State.idle)
                    {
                        LogManager.instance.Alert("need_unlock_building", LogManager.Type.info, GetColor(Colors.availabledWhite), LogManager.AlertPosition.top, Localization.instance.GetString(_building.typeString));
                        Camera.main.GetComponentInParent<CameraPan>().Moveto(_building._transform.position, Vector2.zero);
                        return;
                    }

                }

                // The building may be null here when no matching map element exists.
                Navigator.instance.Push (type, new ScreenArgs (_building, args));

				break;

			case "popup":
				// Popups take the same forwarded args, but no building lookup is done.
				PopupManager.PopupType popupType = (PopupManager.PopupType)Enum.Parse (typeof(PopupManager.PopupType), pair.Value);
				PopupManager.instance.Add (popupType, args);
				break;
			}

		}
		
	}

	public static bool IsStorageOverFlow(int currentValue)
	{
		// Reaching capacity exactly still fits: a stored sum of 90 plus 10 against a maximum of
		// 100 gives 100, which is not greater, so the result is false.
		return (Player.instance.storage.sum + currentValue > Player.instance.storageMaxCapacity);
	}

	public static void ShowStorageOverFlowAlert()
	{
		LogManager.instance.Alert("warehouse_full", LogManager.Type.info, GetColor(Colors.availabledWhite),LogManager.AlertPosition.middle);
	}



	#region  GUI Adjustments

	
	public static MoneyIndicator _moneyIndicator
	{
		get 
		{ 
			if(__moneyIndicator == null) 
			{
				// Stays null if no MoneyIndicator is in the scene, and the lookup is then retried
				// on the next read.
				__moneyIndicator = (MoneyIndicator)GameObject.FindObjectOfType(typeof(MoneyIndicator)); 
			}
			return __moneyIndicator;
		}
	}

	public static RectTransform _moneyZone
	{
		get 
		{ 
			if(__moneyZone == null) 
			{
				// Needs the money indicator to be present, since it reads that indicator's
				// iconImage.
				__moneyZone = _moneyIndicator.iconImage.GetComponent<RectTransform>(); 
			}
			return __moneyZone;
		}
	}

	public static GemIndicator _gemIndicator
	{
		get 
		{ 
			if(__gemIndicator == null) 
			{
				__gemIndicator = (GemIndicator)GameObject.FindObjectOfType(typeof(GemIndicator));
			}
			return __gemIndicator;
		}
	}

	public static RectTransform _gemZone
	{
		get 
		{ 
			if(__gemZone == null) 
			{
				__gemZone = _gemIndicator.iconImage.GetComponent<RectTransform>(); 
			}
			return __gemZone;
		}
	}


	public static RankIndicator _rankIndicator
	{
		get 
		{ 
			if(__rankIndicator == null) 
			{
				__rankIndicator = (RankIndicator)GameObject.FindObjectOfType(typeof(RankIndicator)); 
			}
			return __rankIndicator;
		}
	}

	public static RectTransform _rankZone
	{
		get 
		{ 
			if(__rankZone == null) 
			{
				// Unlike the other zones, rank uses the indicator's own RectTransform rather than
				// an icon image.
				__rankZone = _rankIndicator.GetComponent<RectTransform>(); 
			}
			return __rankZone;
		}
	}


	public static LevelIndicator _xpIndicator
	{
		get 
		{ 
			if(__xpIndicator == null) 
			{
				__xpIndicator = (LevelIndicator)GameObject.FindObjectOfType(typeof(LevelIndicator)); 
			}
			return __xpIndicator;
		}
	}

	public static RectTransform _xpZone
	{
		get 
		{ 
			if(__xpZone == null) 
			{
				__xpZone = _xpIndicator.iconImage.GetComponent<RectTransform>(); 
			}
			return __xpZone;
		}
	}

	public static StorageIndicator _storageIndicator
	{
		get 
		{ 
			if(__storageIndicator == null) 
			{
				__storageIndicator = (StorageIndicator)GameObject.FindObjectOfType(typeof(StorageIndicator)); 
			}
			return __storageIndicator;
		}
	}

	public static RectTransform _storageZone
	{
		get 
		{ 
			if(__storageZone == null) 
			{
				__storageZone = _storageIndicator.iconImage.GetComponent<RectTransform>(); 
			}
			return __storageZone;
		}
	}

	public static PopulationIndicator _populationIndicator
	{
		get 
		{ 
			if(__populationIndicator == null) 
			{
				__populationIndicator = (PopulationIndicator)GameObject.FindObjectOfType(typeof(PopulationIndicator)); 
			}
			return __populationIndicator;
		}
	}

	public static RectTransform _populationZone
	{
		get 
		{ 
			if(__populationZone == null) 
			{
				__populationZone = _populationIndicator.iconImage.GetComponent<RectTransform>(); 
			}
			return __populationZone;
		}
	}

	public static InboxIndicator _inboxIndicator
	{
		get 
		{ 
			if(__inboxIndicator == null) 
			{
				__inboxIndicator = (InboxIndicator)GameObject.FindObjectOfType(typeof(InboxIndicator)); 
			}
			return __inboxIndicator;
		}
	}

	public static RectTransform _inboxZone
	{
		get 
		{ 
			if(__inboxZone == null) 
			{
				__inboxZone = _inboxIndicator.iconImage.GetComponent<RectTransform>(); 
			}
			return __inboxZone;
		}
	}

	public static Canvas _canvas
	{
		get 
		{ 
			if(__canvas == null) 
			{
				// Whichever Canvas FindObjectOfType returns first becomes the parent for the
				// draggables below.
				__canvas = (Canvas)GameObject.FindObjectOfType(typeof(Canvas)); 
			}
			return __canvas;
		}
	}

	public static SingleProductDraggable _singleDraggable
	{
		get 
		{ 
			if(__singleDraggable == null) 
			{
				// Created from a prefab on first use and parented to the canvas. Passing false
				// keeps the prefab's local layout instead of its world position.
				__singleDraggable = ResourceManager.InstantiatePrefab("ProductDraggable", ResourceManager.PrefabType.others, false).GetComponent<SingleProductDraggable>();
				__singleDraggable._transform.SetParent(_canvas.transform, false);
			}
			return __singleDraggable;
		}
	}

	public static QueueProductDraggable _queueDraggable
	{
		get 
		{ 
			if(__queueDraggable == null) 
			{
				// Same lazy creation as the single draggable, using the queue prefab.
				__queueDraggable = ResourceManager.InstantiatePrefab("QueueProductDraggable", ResourceManager.PrefabType.others, false).GetComponent<QueueProductDraggable>();
				__queueDraggable._transform.SetParent(_canvas.transform, false);
			}
			return __queueDraggable;
		}
	}

	#endregion


	public enum Colors
	{
		avalaibledBlue,
		avalaibledBlack,
		availabledWhite,
		availabledGreen,
		unavailbledRed,
		unavailbledOrange,
		redAlert,
		red,
		brown,
		expensiveRed
	}

	/// <summary>
	/// Boxed colors keyed by Colors; every member of the enum has an entry, so the unboxing cast in
	/// GetColor finds a value.
	/// </summary>
	private static Hashtable colourValues = new Hashtable()
	{
		{Colors.availabledWhite, new Color(1f,1f,1f,1)},
		{Colors.availabledGreen, new Color(9f/255f,190.0f/255f,0,1)},
		{Colors.avalaibledBlack, new Color(0,0,0,1)},
		{Colors.avalaibledBlue, new Color(50/255f,60/255f,90/255f,1)},
		{Colors.unavailbledOrange, new Color(1f,46f/255f,0,1)},
		{Colors.unavailbledRed, new Color(1f,0,0,1)},
		{Colors.redAlert, new Color(1f,100f/255f,100/255f,1)},
		{Colors.red, new Color(1f,0,0,1)},
		{Colors.brown, new Color(110/255f,70/255f,40/255f,1)},
		{Colors.expensiveRed, new Color(200/255f,30/255f,30/255f,1)}
	};

	// Public method To Get Color for a given color name
	public static Color GetColor (Colors color)
	{
		return (Color)colourValues[color];
	}

	/// <summary>
	/// Palette addressed by position, indices 0 to 4.
	/// </summary>
	private static List<Color> coopTribeListColors = new List<Color>() {
        new Color( 255/255f,183/255f,57/255f,1),
        new Color(250/255f,97/255f,33/255f,1),
        new Color(135/255f,135/255f,135/255f,1),
        new Color(70/255f,98/255f,137/255f,1),
        new Color(160/255f,174/255f,193/255f,1),
    };

    public static Color GetCoopTribeListColor(int index)
    {
        // Out-of-range indices log an error and fall back to white instead of throwing.
        if (index < 0 || index >= coopTribeListColors.Count)
        {
            Debug.LogError("Color index is out of range.");
            return Color.white;
        }
        return coopTribeListColors[index];
    }

}
