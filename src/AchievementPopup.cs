/*
 * Fills the achievement list when opened and scrolls it to the first achievement ready to collect
 * once the open transition ends. An optional Dictionary<string, bool> with a "celebrate" entry
 * switches the celebration object on or off, and Closed turns it off again.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPopup : BasePopup
{
    [SerializeField]
    ListUI list;

    public GameObject celebrationObject;
    void Start()
    {
        overlay.onClick.AddListener(OverlayClicked);
    }

    public override void Open(object data = null)
    {
        if (data != null)
        {
            Dictionary<string, bool> _data = data as Dictionary<string, bool>;
            if (_data.ContainsKey("celebrate"))
            {
                celebrationObject.SetActive(_data["celebrate"]);
            }
        }

        ArrayList _data1 = new ArrayList();

        // Adds one list row per achievement, in the order the dictionary enumerates its keys.
        foreach (var item in AchievementLoader.instance.achievementsDataList.Keys)
        {
            _data1.Add(AchievementLoader.instance.achievementsDataList[item]);
        }

        list.data = _data1;
    }

    protected override void OnAddTransitionCompleted()
    {
        list.scrollTo(GetFirstCollectableAchievementIndex(), 0.5f);
        list.SetVisibilityForScrollableItems(0F);
    }

    /// <summary>
    /// Returns the first key, cast to int, whose progress has reached the step count of its current
    /// collectable sub-achievement; returns 0 when none has.
    /// </summary>
    int GetFirstCollectableAchievementIndex()
    {
        foreach (var item in AchievementLoader.instance.achievementsDataList.Keys)
        {
            if (AchievementLoader.instance.achievementsDataList[item].progress >= AchievementLoader.instance.achievementsDataList[item].SubAchievements[AchievementLoader.instance.achievementsDataList[item].collectableCurrentKey].stepCount)
            {
                return (int)item;
            }
        }
        return 0;
    }

    public override void Closed()
    {
        celebrationObject.SetActive(false);
    }
}
