/*
 * Shows the entries of the data ArrayList in a grid, using one placeholder child per entry and
 * item renderers that are pooled in a queue. Setting data runs Validate. Validate calls Invalidate
 * to tear down old placeholders and renderers, builds new ones, listens to the parent ScrollRect,
 * and schedules a visibility pass with Invoke. That pass recomputes scrollRect, a padded clip
 * rectangle, updates or shows each placeholder, and raises InitializeCompeleted 0.1 seconds later.
 * InstantiateItem and DestroyItem take renderers from and return them to the pool for a
 * placeholder. ItemClicked drives the selection state and events, and the scroll methods move the
 * ScrollRect with iTween.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

/// <summary>
/// The grid's cell size and preferred sizes drive both the clip rectangle and the scroll position
/// maths.
/// </summary>
[RequireComponent(typeof(GridLayoutGroup))]
public class ListUI : MonoBehaviour {
	public GameObject itemRenderer;
	internal bool initialized;
	/// <summary>
	/// The viewport's world bounds padded by half a cell on each side; ResetClipRect rebuilds it.
	/// </summary>
	internal Rect scrollRect = new Rect();
	public event ListEvent.ListCustomEventHandler CustomEvent;
	public event ListEvent.ListItemSelectHandler OnItemClicked;
	public event ListEvent.InitializeCompeleted InitializeCompeleted;
	public event ListEvent.ListItemPlaceHolderStateChangeHandler ListItemsStateChange;
	private event ListEvent.ListEventHandler change;
	internal List<ItemPlaceHolder> placeHolders;
	/// <summary>
	/// Adding a delegate that is already subscribed does nothing, so a handler added twice still
	/// runs once per change.
	/// </summary>
	public event ListEvent.ListEventHandler Change {
		add {
			if (change == null || !change.GetInvocationList().Contains(value)) {
				change += value;
			}
		}
		remove {
			change -= value;
		}
	}
	private RectTransform _rectTransform;
	private ScrollRect _scroller;
	private Rect _canvasRect = new Rect();
    private GridLayoutGroup _gridLayoutGroup;
    /// <summary>
    /// Holds renderers returned by DestroyItem; InstantiateItem uses them before it makes new
    /// prefab copies.
    /// </summary>
    private Queue<BaseItemRenderer> itemPool;
    private Transform poolContainer;
	private ArrayList _data;
	private int _selectedIndex = -1;
	private object _selectedItem;
    private Camera uiCamera;
    private RectTransform _scrollTransform;
    
	/// <summary>
	/// Runs once per component. Without a ScrollRect on the parent, the list's own rect becomes the
	/// clip area and every placeholder is simply shown.
	/// </summary>
	private void Init()	{
		if (initialized) {
			return;
		}
		scrollRect = new Rect();
		_rectTransform = GetComponent<RectTransform>();
		_gridLayoutGroup = GetComponent<GridLayoutGroup>();
        itemPool = new Queue<BaseItemRenderer>();
        placeHolders = new List<ItemPlaceHolder>();
        CreateListPoolContatiner();
        _scroller = _rectTransform.parent.GetComponent<ScrollRect>();
		if (_scroller != null) {
			_scrollTransform = _scroller.GetComponent<RectTransform>();
        }
        ResetClipRect();
        initialized = true;
	}	

    private void CreateListPoolContatiner()
    {
        // Found by name, so every list in the scene shares one container object for parked
        // renderers, while each list keeps its own queue.
        var poolContainer = GameObject.Find("_list_pool_container");
        if (poolContainer == null) {
            this.poolContainer = new GameObject("_list_pool_container").transform;
        }
        else {
            this.poolContainer = poolContainer.transform;
        }
    }
    
	/// <summary>
	/// GetWorldCorners gives bottom-left, top-left, top-right and bottom-right, so corners 0 and 2
	/// are opposite. A viewport from (0,0) to (400,600) with 100 by 50 cells gives x -50, y -25,
	/// width 500 and height 650.
	/// </summary>
	private void ResetClipRect() {
		if (_scroller == null) {
			_scrollTransform = _rectTransform;
		}
		Vector3[] corners = {new Vector3(),new Vector3(),new Vector3(),new Vector3()};
		_scrollTransform.GetWorldCorners(corners);
		scrollRect.x = corners[0].x - _gridLayoutGroup.cellSize.x / 2;
		scrollRect.y = corners[0].y - _gridLayoutGroup.cellSize.y / 2;
		scrollRect.width = corners[2].x - corners[0].x + _gridLayoutGroup.cellSize.x;
		scrollRect.height = corners[2].y - corners[0].y +  _gridLayoutGroup.cellSize.y;
	}

	void Scroller_OnScrollChanged(Vector2 arg0) {
		if (placeHolders != null) {
			for (int i = 0; i < placeHolders.Count; i++) {
				placeHolders[i].UpdateVisiblity();
			}
		}
	}
    
	public ArrayList data {
		get {
			return _data;
		}
		set {
			// Null clears the list without rebuilding. Any non-null value rebuilds, even the same
			// ArrayList again.
			if (value == null) {
				_data = null;
				Invalidate();
			} else {
				_data = value;
				Validate();
			}
		}
	}

	/// <summary>
	/// Init must come first because CreatePlaceHolders adds to the placeHolders list it creates.
	/// Invalidate removes all scroll listeners before AddScrollerChangedListener, so the handler is
	/// not added twice.
	/// </summary>
	public void Validate() {
		Init();
		Invalidate();
		CreatePlaceHolders();
		AddScrollerChangedListener();
		StartUpdateVisibilityItemsInvoking();
	}

	void AddScrollerChangedListener () {
		if (_scroller != null) {
			_scroller.onValueChanged.AddListener(Scroller_OnScrollChanged);
		}
	}

	void CreatePlaceHolders () {
		// The loop index becomes both the placeholder name suffix and its index into data.
		int count = this._data.Count;
		for (int i = 0; i < count; i++) {
			placeHolders.Add(CreateItemPlaceHolder(i));
		}
	}

    ItemPlaceHolder CreateItemPlaceHolder (int index) {
        ItemPlaceHolder placeHolder = ItemPlaceHolder.Instantiate("item_" + index);
        placeHolder.OnStateChanged += ItemPlaceHolder_StateChangedHandler;
        placeHolder.index = index;
        placeHolder.owner = this;
        placeHolder._transform.SetParent(_rectTransform, false);
        return placeHolder;
        }
		
	public void SetVisibilityForScrollableItems(float timeout = 0f)
    {
        StartUpdateVisibilityItemsInvoking(timeout);
    }
    
    /// <summary>
    /// Cancelling first merges repeated calls into one pending pass, which runs after timeout
    /// seconds.
    /// </summary>
    void StartUpdateVisibilityItemsInvoking(float timeout = 0f) {
        CancelInvoke("InvokeUpdateVisibilityItems");
        Invoke("InvokeUpdateVisibilityItems", timeout);
    }

	void InvokeUpdateVisibilityItems () {
        if (placeHolders == null || placeHolders.Count == 0) {
			return;
		}
		// The clip rectangle is recomputed on every pass because the viewport may have moved or
		// resized since Init.
		this.ResetClipRect();
		for (int i = 0; i < placeHolders.Count; i++) {
            if (_scroller != null)
            {
                placeHolders[i].UpdateVisiblity();
            }
            else
            {
                placeHolders[i].SetVisible(true);
            }
		}
		Invoke("InvokeInitialzedEvent", 0.1f);
	}

    void InvokeInitialzedEvent () {
		if (InitializeCompeleted != null) {
			InitializeCompeleted(this);
		}
	}

    /// <summary>
    /// Stops this object's tweens and removes every listener on the ScrollRect, including any added
    /// elsewhere. Visible renderers go back to the pool. With clearData the caller's ArrayList is
    /// emptied, and assigning null runs Invalidate once more through the setter.
    /// </summary>
    public void Invalidate(bool clearData = false) {
		CancelInvoke("InvokeUpdateVisibilityItems");
		iTween.Stop(gameObject);
		if (_scroller != null) {
			_scroller.onValueChanged.RemoveAllListeners();
		}
		if (placeHolders != null) {
			foreach (var placeHolder in placeHolders) {
				if (placeHolder._visible) {
                    DestroyItem(placeHolder.itemRenderer);
				}
				if (placeHolder != null) {
					placeHolder.OnStateChanged -= ItemPlaceHolder_StateChangedHandler;
                    ItemPlaceHolder.Destroy(placeHolder);
				}
			}
			placeHolders.Clear();
		}
		if (clearData) {
			if (data != null)
                data.Clear();
			data = null;
		}
        _selectedIndex = -1;
        _selectedItem = null;
    }
    
	internal void DestroyItem(BaseItemRenderer itemRenderer) {
		if (itemRenderer == null) {
			return;
		}
        // The renderer is parked under the shared container and linked to no placeholder. Its
        // OnDestroy method is called directly, and the object stays alive for reuse.
        itemRenderer._transform.SetParent(poolContainer, false);
		itemRenderer.placeHolder._visible = false;
        itemRenderer.placeHolder = null;
        itemPool.Enqueue(itemRenderer);
        itemRenderer.OnDestroy();
    }

	internal BaseItemRenderer InstantiateItem(ItemPlaceHolder placeHolder) {
        BaseItemRenderer itemRenderer;

        if (itemPool.Count > 0)
        {
            itemRenderer = itemPool.Dequeue();
        }
        else
        {
            // Only new copies need _owner set; pooled renderers came from this list and already
            // carry it.
            GameObject newObj = Object.Instantiate(this.itemRenderer);
            itemRenderer = newObj.GetComponent<BaseItemRenderer>();
            itemRenderer._owner = this;
        }
        
        itemRenderer._transform.SetParent(placeHolder._transform, false);
        itemRenderer.placeHolder = placeHolder;
        LayoutRebuilder.ForceRebuildLayoutImmediate(_rectTransform);
        // The renderer gets the data entry at its placeholder's index.
        itemRenderer.SetData(data[placeHolder.index]);
        return itemRenderer;
        }

	public BaseItemRenderer GetRenderer(int index){
        if (placeHolders[index] != null) {
            return placeHolders[index].itemRenderer;
        }
        return null;
	}

	void ItemPlaceHolder_StateChangedHandler (ItemPlaceHolder sender, ListEvent.ListItemStateChangeArgs args) {
        if (ListItemsStateChange != null) {
			ListItemsStateChange(sender, args);
		}
    }
    
    /// <summary>
    /// OnItemClicked fires before the selection changes, so its handlers still read the old
    /// selectedIndex. Change fires afterwards, and only when dispatchChangeEvent is true.
    /// </summary>
    internal void ItemClicked(int index, bool dispatchChangeEvent = true) {
		if (OnItemClicked != null) {
			OnItemClicked(this, new ListEvent.ListChangeEventArgs(index, placeHolders[index].itemRenderer));
		}
        SetPlaceHoldersCurrentStates(index);
		_selectedIndex = index;
		_selectedItem = _data[index];
		if (change != null && dispatchChangeEvent) {
			change(this, new ListEvent.ListChangeEventArgs(_selectedIndex, _selectedItem));
		}
	}

    void SetPlaceHoldersCurrentStates (int selectedIndex) {
        if (this.placeHolders.Count != 0) {
            // Resets every placeholder to normal so only one stays selected.
            this.SetAllPlaceHoldersCurrentStateToNormal();
            this.placeHolders[selectedIndex].currentState = BaseItemRenderer.States.selected;
    }
    }
    
    void SetAllPlaceHoldersCurrentStateToNormal () {
        for (int i = 0; i < placeHolders.Count; i++) {
            placeHolders[i].currentState = BaseItemRenderer.States.normal;
        }
    }

    /// <summary>
    /// A new value runs ItemClicked without the change event, though OnItemClicked still fires.
    /// Assigning the current value does nothing.
    /// </summary>
    internal int selectedIndex {
		set {
			if (_selectedIndex == value) {
				return;
			}
			_selectedIndex = value;
			ItemClicked(_selectedIndex,false);
		}
		get {
			return _selectedIndex;
		}
	}

	internal object selectedItem	{
		get {
			return _selectedItem;
		}
		set {
			if (_selectedItem == value) {
				return;
			}
			// IndexOf finds the value by equality in data, and the selectedIndex setter then does
			// the selection work.
			selectedIndex = _data.IndexOf(value);
			if (_selectedIndex == -1) {
				_selectedItem = null;
			} else {
				_selectedItem = _data[_selectedIndex];
			}
		}
	}

    public void verticalScrollItemToMiddle(int index, float duration = 0.5f, float delay = 0f)
    {
        if (_scroller == null) {
            return;
        }
        if (placeHolders.Count == 0) {
            Debug.LogWarning("ScrollTo when list is empty");
            return;
        }
        // A negative index falls back to the first placeholder.
        ItemPlaceHolder placeholder = placeHolders[index > 0 ? index : 0];
        // w is the scrollable height, content minus one cell. With a preferred height of 1000 and
        // 100-high cells, w is 900, and an item at local y -450 gives (−450+900)/900 = 0.5. A w of
        // 0 divides by 1 instead.
        float w = _gridLayoutGroup.preferredHeight - _gridLayoutGroup.cellSize.y;
        float value = (placeholder._transform.localPosition.y + w) / (w!=0?w:1);
        
        iTween.ValueTo(gameObject, iTween.Hash(
         "from", _scroller.verticalNormalizedPosition,
         "to", value,
         "time", duration,
         "delay", delay,
         "onupdate", "UpdateVerticalScrollPosition",
         "easeType", iTween.EaseType.easeOutQuart));
    }

	public void scrollTo (int index, float duration = 0.5f, float delay = 0f) {
		if (_scroller == null) {
			return;
		}
		if (placeHolders.Count == 0) {
			Debug.LogWarning("ScrollTo when list is empty");
			return;
		}
		ItemPlaceHolder placeholder = placeHolders[index > 0 ? index : 0];
		float h = _gridLayoutGroup.preferredWidth - _gridLayoutGroup.cellSize.x;
		float w = _gridLayoutGroup.preferredHeight - _gridLayoutGroup.cellSize.y;
		// Each axis adds half its range before dividing. A preferred width of 1100 with 100-wide
		// cells gives h 1000, so an item at local x 0 maps to 0.5.
		float hvalue = (placeholder._transform.localPosition.x + (h/2)) / (h!=0?h:1);
		float vvalue = (placeholder._transform.localPosition.y + (w/2)) / (w!=0?w:1);
		
		// Both tweens run at once on this GameObject, and each calls its update method by name.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", _scroller.horizontalNormalizedPosition,
			"to", hvalue,
			"time", duration,
			"delay", delay,
			"onupdate", "UpdateHorizontalScrollPosition",
			"easeType", iTween.EaseType.easeOutQuart));
			iTween.ValueTo(gameObject, iTween.Hash(
			"from", _scroller.verticalNormalizedPosition,
			"to", vvalue,
			"time", duration,
			"delay", delay,
			"onupdate", "UpdateVerticalScrollPosition",
			"easeType", iTween.EaseType.easeOutQuart));
	}

    /// <summary>
    /// Passes an event from a renderer to CustomEvent subscribers with the given index, item and
    /// extra data.
    /// </summary>
    internal void DispatchCustomEvent(int selectedIndex, object selectedItem, object data = null) {
		if (CustomEvent != null) {
			CustomEvent(this, new ListEvent.ListCustomEventArgs(selectedIndex, selectedItem, data));
		}
	}

	void UpdateHorizontalScrollPosition(float value) {
		if (_scroller != null) {
			_scroller.horizontalNormalizedPosition = value;
		}
	}

	void UpdateVerticalScrollPosition(float value) {
        if (_scroller != null) {
			_scroller.verticalNormalizedPosition = value;
		}
	}
}
