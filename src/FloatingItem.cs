using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the pooled flying icons; Instantiate and Destroy below keep one stack of spare instances
/// per concrete type and 2D/3D variant.
/// </summary>
public class FloatingItem : NorletraObject {

	// VARIABLES
	// ----------------------------------------------------------

	// The type of resource attached to this item.
	protected Resource.Type type;

	/// <summary>
	/// Amount shown on the label; a value of one or less hides the label entirely.
	/// </summary>
	protected int quantity;
	protected Vector3 source;
	protected Vector3 destination;

	// The time to start the floating animation.
	protected float delay;
	
	// Duration of the floating animation in seconds.
	protected float duration = 1.5f;

	// Hodlds the pool of unused recycled floatings.
	static Dictionary<string, Stack<FloatingItem>> pool = new Dictionary<string, Stack<FloatingItem>>();

	// Returns the instance of the latest item referenced.
	static FloatingItem _item = null;

	// The UI elements we need in a 3D environment.
	SpriteRenderer __icon3D;
	TextMesh __label3D;

	// The UI elements we need in a 2D environment.
	protected Image __icon2D;
	protected Text __label2D;
	Shadow __textShadow;
	Outline __textOutline;

	// Determines the floating's environment.
	// True: The floating is in 3D environment.
	// False: The floating is in 2D environment.
	protected bool is3D = false;

	// Is this instance initialized?
	protected bool initialized = false;

	// The icon and label associated with this floating item.
	Sprite _icon;
	string _label;
	bool _labelEnabled = true;
	float _alpha = 1;
	static Transform poolContainer;

	// CONSTRUCTOR
	// ----------------------------------------------------------


	// EVENT HANDLERS
	// ----------------------------------------------------------


	// PUBLIC INTERFACE
	// ----------------------------------------------------------
	public virtual void Create(Resource.Type type, int quantity, Vector3 source, float duration, float delay, Vector3 start = default(Vector3), Color color = default(Color), bool is3D = false) {
		// Runs only once per instance, so a pooled item keeps the 2D or 3D mode it was first
		// created with, whatever is3D later asks for.
		Initialize(is3D);
		// The sprite name is the resource type with underscores stripped, looked up in the gui
		// atlas.
		SetItemProperties(type, source, GUIUtils.GetDestination(type).position, quantity, ResourceManager.GetSprite(type.ToString().Replace("_", string.Empty), ResourceManager.AtlasName.gui), duration, delay);
	}


	void Initialize(bool is3D = false) {

		// Pooled items come back through Create again, so the component lookups are done only on
		// first use.
		if (initialized)
			return;
		initialized = true;

		this.is3D = is3D;
		if (is3D) {
			__icon3D = GetComponent<SpriteRenderer>();
			__label3D = GetComponentInChildren<TextMesh>();

			// Put the label in the top position.
			__label3D.GetComponent<MeshRenderer>().sortingLayerName = "Top";
		}
		else {
			__icon2D = GetComponent<Image>();
			__label2D = GetComponentInChildren<Text>();
			__textShadow = __label2D.GetComponent<Shadow>();
			__textOutline = __label2D.GetComponent<Outline>();
		}
	}



	// Handles setting all items properties.
	protected virtual void SetItemProperties(Resource.Type type, Vector3 source, Vector3 destination, int quantity, Sprite sprite, float duration, float delay) {
		this.type = type;
		this.source = source;
		_transform.position = source;
		this.destination = destination;
		this.quantity = quantity;
		this.duration = duration;
		this.delay = delay;
		icon = sprite;
		// A single item needs no count, so the label is shown only for quantities of two or more.
		SetLabelEnabled(quantity > 1);
	}


	// Removes this floating item forcebly,
	protected void Remove () {
		iTween.Stop (this.gameObject);
		// This calls the static pooling Destroy below, not Object.Destroy: the item goes back to
		// the pool instead of being freed.
		Destroy (this);
	}


	protected Sprite icon {

		get {
			return _icon;
		}
		
		set {

			// Skips redundant sprite assignments when a recycled item gets the same icon again.
			if(_icon == value)
				return;

			_icon = value;

			if (is3D) {
				__icon3D.sprite = _icon;
			} else {
				__icon2D.sprite = _icon;
			}
		}
	}


	protected Color iconColor {

		get {

			if (is3D)
				return __icon3D.color;
			else
				return __icon2D.color;
		}

		set {

			if (is3D) {
				__icon3D.color = value;
			} else {
				__icon2D.color = value;
			}
		}
	}


	protected string label {
		
		get {
			return _label;
		}
		
		set {

			if(_label == value)
				return;

			_label = value;

			// A label of "0" is stored but never drawn, so the previous text stays on screen.
			if (_label == "0")
				return;

			if (is3D) {
				__label3D.text = _localization.GetNumbers (_label, false);
			} else {
				__label2D.text = _localization.GetNumbers (_label, false);
			}
		}
	}


	protected Color labelColor {
		
		get {
			
			if (is3D)
				return __label3D.color;
			else
				return __label2D.color;
		}
		
		set {
			
			if (is3D) {
				__label3D.color = value;
			} else {
				__label2D.color = value;
			}
		}
	}

	
	void SetLabelEnabled(bool value) {

		// Only flips the label when the state actually changes; _labelEnabled starts true,
		// matching a freshly built prefab.
		if(_labelEnabled == value)
			return;
		
		_labelEnabled = value;

		if(is3D) {
			__label3D.gameObject.SetActive(_labelEnabled);
		}
		else {
			__label2D.enabled = _labelEnabled;
		}
	}


	protected void SetAlpha(float newAlpha) {
		
		// Early exit compares floats exactly; any tween step with a new value still applies.
		if(_alpha == newAlpha)
			return;
		
		_alpha = newAlpha;

		Color color;

		// Set the icon's alpha.
		color = iconColor;
		color.a = _alpha;
		iconColor = color;

		// Set the label's alpha.
		color = labelColor;
		color.a = _alpha;
		labelColor = color;

		// Set the glow of the label.
		if(!is3D) {
			// Shadow and Outline are optional on the 2D label, so each is checked for null before
			// being faded.
			if (__textShadow != null) {
				color = __textShadow.effectColor;
				color.a = _alpha;
				__textShadow.effectColor = color;
			}

			// Set the glow of the label.
			if (__textOutline != null) {
				color = __textOutline.effectColor;
				color.a = _alpha;
				__textOutline.effectColor = color;
			}
		}
	}


	/// <summary>
	/// Instantiates an object of provided type from the pool.
	/// </summary>
	/// <param name="is3D">Whether the requested object lives in a 3D environment.</param>
	/// <returns>Instance of the object from the pool.</returns>
	static internal T Instantiate<T>(bool is3D = false) {

		T item = default(T);
		// Pool key is the type name plus "_3D" for 3D items, e.g. "RewardItem" or
		// "ReducedItem_3D"; the same string names the prefab to load.
		string key = typeof(T).ToString() + (is3D ? "_3D" : string.Empty);

		// Subscribes to the restart event only while the pool is empty, so the handler is attached
		// once per pool lifetime.
		if(pool.Count == 0)
			GameManager.instance.OnGameRestarted += GameManager_OnGameRestartedHandler;

		// Creates the stack here so Destroy can always push into an existing key.
		if(!pool.ContainsKey(key))
			pool.Add(key, new Stack<FloatingItem>());

		// If the pool is just empty, Instantite the requested prefab.
		if(pool[key].Count == 0) {

			// Instantiate a null object of the provided type.
			_item = ResourceManager.InstantiatePrefab(key, ResourceManager.PrefabType.floatings, false).GetComponent<FloatingItem>();
		}
		// There's a recycled object in pool.
		else {

			// Get the last recycled object of the requested type from the pool of it's type.
			_item = pool[key].Pop();
			// Resets the name so a recycled item is named like a freshly loaded prefab.
			_item.name = key;
		}

		// Only 3D items are deactivated in the pool, so only they need reactivating.
		if(is3D)
			_item.gameObject.SetActive(true);

		// Try to convert the object instantiated to the requested type.
		try {
			// If the conversion fails the error is logged and default(T) is returned, so callers
			// can receive null.
			item = (T)System.Convert.ChangeType(_item, typeof(T));
		}
		// There's some problem with converting the object.
		catch(System.Exception exeption) {
			Debug.LogError(exeption + ",  Couldn't find floating item in pool: " + _item.ToString());
		}

		return item;
	}


	/// <summary>
	/// Handles the event when the game has been restarted.
	/// </summary>
	static void GameManager_OnGameRestartedHandler() {

		// Unsubscribe from the event.
		GameManager.instance.OnGameRestarted -= GameManager_OnGameRestartedHandler;

		// Clear the pool.
		pool.Clear();
	}



	/// <summary>
	/// Destroys the specified item and return it to the pool.
	/// </summary>
	/// <param name="item">Item we would like to destroy and return to pool.</param>
	static internal void Destroy(FloatingItem item) {

		// Must build the same key as Instantiate; the stack already exists because every pooled
		// item was first handed out by Instantiate.
		string key = item.GetType().ToString() + (item.is3D ? "_3D" : string.Empty);

		// Return the floating to its pool.
		pool[key].Push (item);

		// Create pool container gameObject if not exist.
		if (poolContainer == null)
			poolContainer = new GameObject ("_floatings_pool_container").transform;

		// Put the floating in the pool container and deactivate it.
		item._transform.SetParent (poolContainer, false);
		// 2D items stay active under the container; only 3D ones are switched off.
		if (item.is3D)
			item.gameObject.SetActive (false);
	}
}
