/*
 * A balloon over a customer showing their order: it pops in while the customer stands with an
 * unfilled order, and shrinks away otherwise. Changes to customer state, order state and player
 * resources each refresh it. The icon, the optional "more" marker and the background colour follow
 * the order's delivery state, and the sorting order follows the customer's position. Until Init
 * sets the owner, availabled is false and updates do nothing.
 */
using UnityEngine;

public class OrderBalloon : NorletraObject
{
    [SerializeField]
    SpriteRenderer icon, more, background;

    int orderLayer = 0;
    CustomerCharacter owner;
    bool largeMode;

    public float normalSize = .8f, smallSize = 0.6f;

    void Start()
    {
        _player.ResourceChange += Player_ResourceChangeHandler;
    }

    public void Init(CustomerCharacter owner)
    {
        owner.CharStateChange += Owner_CharStateChangeHandler;
        owner.order.StateChange += Order_StateChangeHandler;
        this.owner = owner;

        OrderBalloonTrainingListener orderBalloonTrainingListener = GetComponent<OrderBalloonTrainingListener>();

        // Training hooks are enabled only for the first order (index 0) while training is locked.
        orderBalloonTrainingListener.enabled = owner.order.index == 0 && _trainingManager.locked;
        if (orderBalloonTrainingListener.enabled)
        {
            orderBalloonTrainingListener.key.Add("point_delivery_first");
            orderBalloonTrainingListener.key.Add("point_delivery_second");
            orderBalloonTrainingListener.arrowType = TrainingFocusListener.ArrowType.Delivery;
        }

        if (!availabled)
            return;

        Activate();
        UpdateColor();
        SetSortingLayerName(true);
    }

    void Activate()
    {
        if (availabled)
        {
            UpdateRequirements();
            background.gameObject.SetActive(true);
            background.transform.localScale = Vector3.zero;
            // Pop-in: the scale resets to zero, then grows to 1 over 0.3 s after a 0.3 s delay.
            // The shrink path hides the background once its tween completes.
            iTween.ScaleTo(background.gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.3f, "delay", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        }
        else if (background.gameObject.activeSelf)
        {
            iTween.ScaleTo(background.gameObject
                , iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easetype", iTween.EaseType.easeInSine, "oncomplete", "DestroyRenderer_Completed", "oncompletetarget", gameObject));
        }
    }

    void DestroyRenderer_Completed()
    {
        background.gameObject.SetActive(false);
    }

    void UpdateRequirements()
    {
        // Large mode is used for a single requirement or for any state other than ready: the icon
        // is centred at normal size with no "more" marker. Otherwise the icon sits up and to the
        // left at small size, with the marker shown.
        largeMode = owner.order.requirements.Count == 1 || owner.order.orderDeliveryState != Order.OrderDeliveryState.ready;
        more.gameObject.SetActive(!largeMode);
        icon.transform.localPosition = new Vector3(largeMode ? 0 : -.25f, largeMode ? .12f : .2f, 0);
        icon.transform.localScale = largeMode ? new Vector3(normalSize, normalSize, normalSize) : new Vector3(smallSize, smallSize, smallSize);
        if (owner.order.orderDeliveryState == Order.OrderDeliveryState.deleted)
        {
            icon.sprite = ResourceManager.GetSprite("none", ResourceManager.AtlasName.gui);
            icon.transform.localScale = new Vector3(smallSize, smallSize, smallSize);
        }
        else if (owner.order.orderDeliveryState == Order.OrderDeliveryState.waiting)
        {
            icon.sprite = ResourceManager.GetSprite("timer", ResourceManager.AtlasName.gui);
        }
        else if (owner.order.orderDeliveryState == Order.OrderDeliveryState.filled)
        {
            // Int Random.Range excludes 11, so the sprite is one of smiley0 to smiley10.
            icon.sprite = ResourceManager.GetSprite("smiley" + UnityEngine.Random.Range(0, 11), ResourceManager.AtlasName.gui);
        }
        else
        {
            // In any other state, the icon is named after the first requirement's product type
            // with underscores removed.
            icon.sprite = ResourceManager.GetSprite(owner.order.requirements[0].product.type.ToString().Replace("_", string.Empty), ResourceManager.AtlasName.gui);
        }
    }

    void UpdateColor()
    {
        if (!availabled)
            return;

        // Waiting orders are green when feasible and red otherwise; every other state is violet.
        // The same colour picks the "more-" sprite in small mode.
        string color = owner.order.orderDeliveryState == Order.OrderDeliveryState.waiting ? (owner.order.feasible ? "green" : "red") : "violet";
        background.sprite = ResourceManager.GetSprite("order-balloon-" + color, ResourceManager.AtlasName.gui);
        if (!largeMode)
        {
            more.sprite = ResourceManager.GetSprite("more-" + color, ResourceManager.AtlasName.gui);
        }
    }

    public void SetSortingLayerName(bool force = false)
    {
        if (!availabled)
        {
            return;
        }

        // Sorting follows x minus z: x 2 and z -1 give (int)(3 * 5) + 100 = 115, so the background
        // is 115, the icon 116, and the marker 117 while active (116 otherwise). An unchanged
        // layer is skipped unless forced.
        int layer = (int)((owner.transform.position.x - owner.transform.position.z) * 5) + 100;
        if (!force && orderLayer == layer)
        {
            return;
        }

        orderLayer = layer;
        background.sortingOrder = orderLayer;
        icon.sortingOrder = orderLayer + 1;
        more.sortingOrder = orderLayer + 1;

        if (more.gameObject.activeSelf)
        {
            more.sortingOrder = orderLayer + 2;
        }
    }

    void OnDestroy()
    {
        // Each unsubscribe is guarded, because Init may never have run or the player may be gone.
        if (owner != null)
        {
            owner.CharStateChange -= Owner_CharStateChangeHandler;
        }

        if (owner != null && owner.order != null)
        {
            owner.order.StateChange -= Order_StateChangeHandler;
        }

        if (_player != null)
        {
            _player.ResourceChange -= Player_ResourceChangeHandler;
        }
    }

    public bool availabled
    {
        get
        {
            if (owner == null || owner.order == null)
            {
                return false;
            }
            return owner.charState == Character.CharState.standing
                && owner.order.orderDeliveryState != Order.OrderDeliveryState.filled;
        }
    }

    void Owner_CharStateChangeHandler(Character sender, BuildingEvent.CharStateArgs args)
    {
        Activate();
        UpdateColor();
    }

    void Order_StateChangeHandler(Order sender, OrderStateChangeArgs args)
    {
        Activate();
        UpdateColor();
    }

    void Player_ResourceChangeHandler(Player sender, PlayerEvent.PlayerChangesArgs args)
    {
        // Resource changes only recolour the balloon; shape and visibility are left alone.
        UpdateColor();
    }
}
