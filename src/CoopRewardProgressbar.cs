/*
 * Drives a co-op reward slider with chest markers placed along it at their score thresholds.
 * SetData with a data object stores it and builds the markers once, until InvalidData clears the
 * flag; SetData with a score then updates the slider, score label and highlighted chest image. The
 * highlighted chest is the highest-threshold chest whose score is at most the current score. Below
 * every threshold, chest-1 is shown at half alpha with its animator off.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoopRewardProgressbar : NorletraObject
{
    public Slider slider;
    public RectTransform chestHolder;
    public RectTransform sliderRectTransform;
    public Text score;
    public Image chestImage;
    public Animator chestAnimator;

    CoopRewardProgressbarData data;
    ProgressbarChestItemRenderer[] chests;

    /// <summary>
    /// Set by Initialize and cleared by InvalidData; while true, new data reuses the existing
    /// markers and slider maximum.
    /// </summary>
    bool initialized = false;

    public void SetData(CoopRewardProgressbarData data)
    {
        this.data = data;
        if (!initialized) Initialize();
        SetData(data.currentScore);
    }

    public void InvalidData()
    {
        initialized = false;
    }

    /// <summary>
    /// Needs SetData with a data object to have run first, since this writes into data and reads
    /// chests.
    /// </summary>
    public void SetData(int currentScore)
    {
        // A score of exactly 1 is stored and shown as 0, which also hides the label.
        if (currentScore == 1) currentScore = 0;
        // Must be stored before FindObtainedChestIndex, which compares chest scores against
        // data.currentScore.
        data.currentScore = currentScore;
        slider.value = currentScore;
        score.text = _localization.GetNumbers(currentScore);
        score.gameObject.SetActive(currentScore != 0);

        var chestIndex = FindObtainedChestIndex();
        if (chestIndex == -1)
        {
            SetChestAlpha(0.5f);
            chestImage.sprite = ResourceManager.GetSprite("chest-1", ResourceManager.AtlasName.gui);
            if (chestAnimator != null)
                chestAnimator.enabled = false;
        }
        else
        {
            var gotcha = ResourceManager.GetSprite("chest-" + (FindObtainedChestIndex() + 1).ToString(), ResourceManager.AtlasName.gui);
            // Punches only when the chest was dimmed or its sprite changes, so repeated updates
            // within the same chest stay still.
            if (chestImage.color.a < 1 || chestImage.sprite != gotcha)
                PunchChest();

            SetChestAlpha(1);
            chestImage.sprite = gotcha;
            if (chestAnimator != null)
                chestAnimator.enabled = true;
        }
    }

    void Initialize()
    {
        // Destroys the old markers before the array is replaced.
        ResetChests();
        chests = new ProgressbarChestItemRenderer[data.chestScores.Count];
        for (int i = 0; i < data.chestScores.Count; i++)
        {
            chests[i] = ResourceManager.InstantiatePrefab("ProgressbarChest", ResourceManager.PrefabType.others, false).GetComponent<ProgressbarChestItemRenderer>();
            chests[i].GetComponent<Image>().sprite = ResourceManager.GetSprite("chest-" + (i + 1).ToString(), ResourceManager.AtlasName.gui);
            chests[i].transform.SetParent(chestHolder);
            chests[i].transform.localPosition = Vector3.zero;
            chests[i].transform.localScale = Vector3.one;
            // maxScore must be nonzero. For example, a chest at 30 of 100 in a 400-wide holder
            // gives 0.3 and an offset of (0.3 - 0.5) * 400 = -80 from the holder's local origin.
            float scorePercent = (float)data.chestScores[i] / (float)data.maxScore;
            chests[i].transform.localPosition += new Vector3((scorePercent - 0.5f) * chestHolder.rect.width, 0);
            chests[i].SetData(data.chestScores[i]);
        }
        slider.maxValue = data.maxScore;
        initialized = true;
    }
    void PunchChest()
    {
        iTween.Stop(chestImage.gameObject);
        iTween.PunchScale(chestImage.gameObject, iTween.Hash("x", 0.15f,
            "y", 0.15f,
            "time", 0.3f,
            "easeType", iTween.EaseType.easeInOutSine
            ));
    }
    void SetChestAlpha(float alpha)
    {
        chestImage.color = new Color(chestImage.color.r, chestImage.color.g, chestImage.color.b, alpha);
    }
    public int FindObtainedChestIndex()
    {
        int result = -1;
        for (int i = 0; i < chests.Length; i++)
        {
            // Scores 10, 25 and 50 with a current score of 30 give index 1; ties keep the earlier
            // index, and no match returns -1.
            if (chests[i].GetScore() <= data.currentScore)
                if (result == -1 || chests[i].GetScore() > chests[result].GetScore())
                    result = i;
        }
        return result;
    }
    void ResetChests()
    {
        // Checks cover the first call and markers that are already destroyed.
        if (chests != null)
            foreach (var chest in chests)
                if (chest != null)
                    Destroy(chest.gameObject);
    }

    public CoopRewardProgressbarData GetData()
    {
        return data;
    }
}
