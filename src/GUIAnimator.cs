/*
 * Spawns floating resource icons that animate across the UI for rewards, spending, achievements
 * and gem bursts. Each public method turns its source into a screen point and creates a
 * FloatingItem subtype. It parents that item to a canvas transform cached on first use, then
 * passes it the type, quantity, source, duration and delay through Create. Reduce also spaces out
 * one item for each positive requirement, then refreshes the player's resource display. CreateGems
 * fills a shared static list that StartExplodAnimation later starts, so those two calls must come
 * in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIAnimator
{
    private static Transform __canvas;

    /// <summary>
    /// Fetches GUIUtils._canvas.transform on first read and again whenever the cached reference
    /// compares equal to null, as a destroyed Unity object does.
    /// </summary>
    private static Transform _canvasTransform
    {
        get
        {
            if (__canvas == null)
            {
                __canvas = GUIUtils._canvas.transform;
            }
            return __canvas;
        }
    }

    /// <summary>
    /// Shared by CreateGems and StartExplodAnimation, and holds only the latest burst because
    /// CreateGems clears it first.
    /// </summary>
    private static List<ExplodeItem> explodItem = new List<ExplodeItem>();

    public static void Reward(Requirement reward, Vector3 source = default(Vector3), float duration = 1f,
        float delay = 0f, bool is3D = false)
    {
        Reward(reward.product.type, reward.count, source, duration, delay, is3D);
    }

    public static void Reward(Resource.Type type, int quantity, Vector3 source = default(Vector3), float duration = 1f,
        float delay = 0f, bool is3D = false)
    {
        if (is3D)
        {
            // Items are parented to the canvas, so a world position is turned into screen space
            // with the main camera before the item is created.
            source = Camera.main.WorldToScreenPoint(source);
        }
        RewardItem item = FloatingItem.Instantiate<RewardItem>();
        item._transform.SetParent(_canvasTransform, false);
        item.Create(type, quantity, source, duration, delay);
    }

    public static void Reduce(Requirements resources, Vector3 source = default(Vector3), float duration = 1f,
        float delay = 0f, bool is3D = false, bool preventGUIUpdating = false, bool showMines = true,
        Vector3 sourceScale = default(Vector3), Vector3 start = default(Vector3), Color color = default(Color))
    {
        if (!is3D)
        {
            // In 2D mode a zero source means the canvas centre; a canvas rect of 1920 by 1080
            // gives a source of (960, 540).
            if (source == default(Vector3))
            {
                Rect rect = _canvasTransform.GetComponent<RectTransform>().rect;
                source.x = (rect.width / 2);
                source.y = (rect.height / 2);
            }
        }
        bool updateGem = false;
        bool updateMoney = false;
        // 3D items start at one third of normal size, and finalScale is 20% of the start size, so
        // one third shrinks to about 0.067.
        if (sourceScale == default(Vector3)) sourceScale = is3D ? Vector3.one / 3 : Vector3.one;
        int count = 0;
        foreach (Requirement item in resources)
        {
            if (item.count > 0)
            {
                count++;
                ReducedItem rewardItem = FloatingItem.Instantiate<ReducedItem>(is3D);
                if (is3D)
                    rewardItem._transform.SetParent(SceneManager.instance._transform, false);
                else
                    rewardItem._transform.SetParent(_canvasTransform, false);
                rewardItem.sourceScale = sourceScale;
                rewardItem.finalScale = sourceScale * 0.2f;
                rewardItem.showMines = showMines;
                // The delay grows with count, which is 1 for the first shown item. With duration 1
                // and delay 0 the items start at 1/3, 2/3 and 1 second.
                rewardItem.Create(item.product.type, item.count, source, duration, count * duration / 3 + delay, start, color, is3D);
                if (item.product.type == Resource.Type.money) updateMoney = true;
                if (item.product.type == Resource.Type.gem) updateGem = true;
            }
        }
        // With preventGUIUpdating nothing is refreshed. Otherwise the resource display is always
        // refreshed, and money and gems only if such an item was animated.
        if (preventGUIUpdating) return;
        Player.instance.UpdateResourceGUI();
        if (updateMoney) Player.instance.UpdateMoneyGUI(true);
        if (updateGem) Player.instance.UpdateGemGUI(true);
    }

    public static void Achieve(Requirement requirement, Vector3 source = default(Vector3), float duration = 1.5f,
        float delay = 0f, bool is3D = false)
    {
        Achieve(requirement.product.type, requirement.count, source, duration, delay, is3D);
    }

    public static void Achieve(Resource.Type type, int quantity = 1, Vector3 source = default(Vector3),
        float duration = 1.5f, float delay = 0f, bool is3D = false)
    {
        // A quantity below 1 shows nothing.
        if (quantity < 1) return;
        if (is3D)
        {
            source = Camera.main.WorldToScreenPoint(source);
        }
        AchievedItem item = FloatingItem.Instantiate<AchievedItem>();
        item._transform.SetParent(_canvasTransform, false);
        item.Create(type, quantity, source, duration, delay);
    }
    
    public static void CreateGem(
        Vector3 source = default(Vector3), 
        float duration = 1.5f, 
        float delay = 0f, 
        bool is3D = false)
    {
        // Builds a one-gem requirement from the name "gem" only to get its resource type and
        // count.
        Requirement requirement = new Requirement("gem", 1);
        CreateGems(requirement.product.type ,requirement.count, source, duration, delay, is3D);
    }

    public static void CreateGems(Resource.Type type, int quantity = 1, Vector3 source = default(Vector3),
        float duration = 1.5f, float delay = 0f, bool is3D = false)
    {
        // The list is cleared before the quantity check, so a call with quantity 0 still drops a
        // burst that has not been started.
        explodItem.Clear();
        if (quantity < 1) return;
        if (is3D)
        {
            source = Camera.main.WorldToScreenPoint(source);
        }
        // Always creates 30 items whatever the quantity, and each item gets the same quantity.
        for (int i = 0; i < 30; i++)
        {
            explodItem.Add(FloatingItem.Instantiate<ExplodeItem>());
        }
        
        foreach (var item in explodItem)
        {            
            item._transform.SetParent(_canvasTransform, false);
            item.Create(type, quantity, source, duration, delay);
        }
    }
    
    /// <summary>
    /// Starts every item from the last CreateGems call, and does nothing if that list is empty.
    /// </summary>
    public static void StartExplodAnimation()
    {
        foreach (var item in explodItem)
        {
            item.StartAnimation();
        }
    }
}
