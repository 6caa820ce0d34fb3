/*
 * Displays one achievement row: an icon, localized header and message, up to four stars for its
 * sub-achievements, and either a progress bar, a collect button or a completed image. Awake caches
 * the star layout, and SetData rebuilds every view element from an AchievementData. Pressing
 * collect reports the reward, bumps the counters, and calls SetData again. SetData shifts the star
 * grid sideways by an additive offset, so ResetStarsPositions must undo it before the next SetData
 * or on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

public class AchievementItemRenderer : BaseItemRenderer
{
   [SerializeField]
   private Image icon;
   [SerializeField]
   private TextLocalization headerText;
   [SerializeField]
   private TextLocalization messageText;
   [SerializeField]
   private Transform starsGrid;
   [SerializeField]
   private Button collectButton;
   [SerializeField]
   private Animator collectButtonAnimator;
   [SerializeField]
   private ListUI rewardList;
   [SerializeField]
   private CustomSlider progressbar;
   [SerializeField]
   private GameObject achievementCompletedImage;
   [SerializeField]
   private Image[] starImages;
   private Vector2[] starPositions;
   private AchievementData achievementData;
   private string subAchievementKey;
   private float topStartDistance = 20f;
   private float starWidth;
   private Vector3 collectButtonReservedScale;

   private void Awake()
   {
      collectButton.onClick.AddListener(CollectButtonPushed);
      // Caches the starting local positions of the first four stars so that SetData can restore
      // them before raising some of them.
      starPositions = new Vector2[4];
      for (int i = 0; i < 4; i++)
      {
         starPositions[i] = this.starImages[i].transform.localPosition;
      }
      // Half the world-space x gap between the first two stars, used to center the grid when there
      // are fewer than four stars.
      starWidth = (starImages[1].transform.position.x - starImages[0].transform.position.x) / 2;
      collectButtonReservedScale = collectButton.transform.localScale;
   }

   public override void SetData(object data)
   {
      // True only when data was already set, so star animations play on a redraw after collecting
      // and not on the first fill.
      bool first = achievementData != null;
      achievementData = (AchievementData)data;
      subAchievementKey = achievementData.collectableCurrentKey;
      if (subAchievementKey.CompareTo(string.Empty) == 0)
      {
         throw new Exception(" Collectable achivement not found. ");
      }
      headerText.SetText(true, subAchievementKey + "_header");
      messageText.SetText(true, subAchievementKey + "_message");
      // The sprite name is the type name with underscores turned into hyphens.
      icon.sprite = ResourceManager.GetSprite(achievementData.type.ToString().Replace('_', '-'), ResourceManager.AtlasName.gui);
      achievementCompletedImage.gameObject.SetActive(false);
      rewardList.gameObject.SetActive(true);
      messageText.gameObject.SetActive(true);
      progressbar.maxValue = (achievementData.SubAchievements[subAchievementKey].stepCount);
      progressbar.value = Mathf.Min(achievementData.progress, achievementData.SubAchievements[subAchievementKey].stepCount);
      progressbar.gameObject.SetActive(false);
      // Float casts avoid integer division; for example, progress 3 with stepCount 5 gives 0.6, so
      // the progress bar is shown.
      float progress = (float)achievementData.progress / (float)achievementData.SubAchievements[subAchievementKey].stepCount;
      if (progress < 1f)
      {
         collectButton.gameObject.SetActive(false);
         progressbar.gameObject.SetActive(true);
      }
      else if (achievementData.collectedRewards < achievementData.SubAchievements.Count)
      {
         collectButton.gameObject.SetActive(true);
         PunchButton();
         progressbar.gameObject.SetActive(false);
      }
      else
      {
         collectButton.gameObject.SetActive(false);
         progressbar.gameObject.SetActive(false);
         messageText.gameObject.SetActive(false);
         rewardList.gameObject.SetActive(false);
         achievementCompletedImage.gameObject.SetActive(true);
      }
      for (int i = 0; i < 4; i++)
      {
         // Stars beyond the number of sub-achievements are hidden.
         starImages[i].gameObject.SetActive((achievementData.SubAchievements.Count > i));
         Color star = Color.white;
         if (achievementData.collectedRewards > i)
         {
            star = Color.white;
            // Animates only the star that was just collected, moved to last sibling so it draws on
            // top.
            if (first && achievementData.collectedRewards == i + 1)
            {
               starImages[i].transform.SetAsLastSibling();
               iTween.PunchScale(this.starImages[i].gameObject, iTween.Hash(new object[]
               {
                           "x",
                           0.7f,
                           "y",
                           0.7f,
                           "time",
                           2f,
                           "easetype",
                           iTween.EaseType.linear
               }));
               iTween.RotateAdd(this.starImages[i].gameObject, new Vector3(0f, 0f, 360f), 2f);
            }
         }
         else
         {
            // Uncollected stars are dimmed to grey (0.5, 0.5, 0.5) while keeping full alpha.
            star = (Color.white - new Color(0.5f, 0.5f, 0.5f, 0f));
         }
         starImages[i].color = star;
         starImages[i].transform.localPosition = this.starPositions[i];
         // Raises the inner stars, leaving the first and last low; with four sub-achievements,
         // stars 1 and 2 rise, and with fewer than three, all rise.
         if ((i != 0 && i != achievementData.SubAchievements.Count - 1) || achievementData.SubAchievements.Count < 3)
         {
            this.starImages[i].transform.localPosition = starPositions[i] + new Vector2(0f, topStartDistance);
         }
      }
      // Additive shift: with 3 sub-achievements the grid moves right by one starWidth, which
      // ResetStarsPositions subtracts again.
      starsGrid.localPosition += new Vector3(this.starWidth * (float)(4 - this.achievementData.SubAchievements.Count), 0f, 0f);
      ArrayList arrayList = new ArrayList();
      foreach (Outcome current in this.achievementData.SubAchievements[this.subAchievementKey].rewards)
      {
         arrayList.Add(current);
      }
      rewardList.data = arrayList;
   }
   private void PunchButton()
   {
      // Stops the punch loop once the button is hidden.
      if (!collectButton.gameObject.activeInHierarchy)
      {
         return;
      }
      // The animator is disabled so it does not override the tweened scale.
      collectButtonAnimator.enabled = false;
      // Stops any running tween and restores the cached scale, so punches never stack.
      iTween.Stop(collectButton.gameObject);
      collectButton.transform.localScale = collectButtonReservedScale;
      iTween.PunchScale(collectButton.gameObject, iTween.Hash(new object[]
      {
               "x",
               0.7f,
               "y",
               0.7f,
               "time",
               1f,
               "delay",
               1f,
               "easetype",
               iTween.EaseType.linear,
               "oncomplete",
               "OnPunchFinish",
               "oncompletetarget",
               base.gameObject
      }));
   }
   private void OnPunchFinish()
   {
      // Called by iTween on completion; it restores the scale and starts the next punch, looping
      // while the button stays active.
      collectButtonAnimator.enabled = true;
      collectButton.transform.localScale = collectButtonReservedScale;
      PunchButton();
   }
   public override void OnDestroy()
   {
      base.OnDestroy();
      ResetStarsPositions();
      achievementData = null;
   }
   private void ResetStarsPositions()
   {
      // Uses the current sub-achievement count, which matches the one used in the shift as long as
      // the count has not changed.
      if (achievementData != null)
      {
         starsGrid.localPosition -= new Vector3(this.starWidth * (float)(4 - achievementData.SubAchievements.Count), 0f, 0f);
      }
   }
   private void CollectButtonPushed()
   {
      ExecutionContext context = new ExecutionContext("achievement", null, "OnAchievementRewardCollect");
      context.Arguments["type"] = new Variant(subAchievementKey);
      _scriptEngine.FireEvent(context);
      // The phase is the reward number being collected: with 0 already collected it is "1".
      Dictionary<string, string> dictionary = new Dictionary<string, string>
      {
         {"type",achievementData.type.ToString()},
         {"phase",(achievementData.collectedRewards + 1).ToString()}
      };
      _networkManager.AddEvent("OnAchievementRewardCollect", dictionary, false, null, null);
      // Undoes the grid offset before SetData at the end applies it again.
      ResetStarsPositions();
      foreach (Outcome current2 in achievementData.SubAchievements[subAchievementKey].rewards)
      {
         GUIAnimator.Achieve(current2, rewardList.transform.position, 1.5f, 0f, false);
      }
      // The stored profile state counts collections, starting at 1 the first time.
      if (_profileKeyValueManager.AchievementExists(achievementData.type.ToString()))
      {
         _profileKeyValueManager.SetAchievementState(achievementData.type.ToString(), (_profileKeyValueManager.GetAchievementState(achievementData.type.ToString()) + 1));
      }
      else
      {
         _profileKeyValueManager.SetAchievementState(achievementData.type.ToString(), 1);
      }
      // Capped so collectedRewards never exceeds the sub-achievement count.
      if (achievementData.collectedRewards < achievementData.SubAchievements.Count)
      {
         achievementData.collectedRewards++;
      }
      AchievementLoader.instance.achievementSetter.FireAchievementUpdateEvent(achievementData);
      // Redraws with existing data, so the newly collected star animates.
      SetData(achievementData);
   }
}
