/*
 * Shows the current cycle of daily rewards, marks earlier days collected, and lets the player
 * collect today's reward by selecting its item. The player may collect once a full day has passed
 * since dailyRewardLastCollected. Until then, a description counts down the remaining time on each
 * TimeManager second pulse until Closed. Collecting plays the reward animation, fires the script
 * and network events, marks available items collected, moves the last-collected time forward one
 * day and pops the navigator.
 */
using System;
using System.Collections;
using UnityEngine;

public class PurchaseDailyRewardsView : XameenObject
{
	public ListUI rewardsList;
	public GameObject celebrationObject;
	public TextLocalization dailyRewardDescription;
	private DailyRewardsData _data;

	private ArrayList rewardDataList;
	private int dailyRewardIteration;
	/// <summary>
	/// Day number of the first item in the current cycle, used to turn day numbers into list
	/// indexes.
	/// </summary>
	private int originOfDailyRewardList;
	private int dailyRewardCycleIteration;
	private bool canPlayerCollectDailyReward;
	/// <summary>
	/// Keeps the celebration to at most one showing per instance, even across repeated Open calls.
	/// </summary>
	private bool celebrationAlreadyPlayedOnce;
    
	public void Open()
	{
		rewardsList.InitializeCompeleted += RewardsList_InitializeCompeletedHandler;

		dailyRewardIteration = _player.dailyRewardIteration;
		// The stored value is Unix seconds, so the player is eligible once now is at least 24
		// hours after it.
		canPlayerCollectDailyReward = TimeManagerCore.UtcNow >= DateTimeOffset.FromUnixTimeSeconds(Player.instance.dailyRewardLastCollected).AddDays(1);
		
		if (!celebrationAlreadyPlayedOnce && canPlayerCollectDailyReward)
		{
			celebrationObject.SetActive(true);
			celebrationAlreadyPlayedOnce = true;
		}
		else
		{
			celebrationObject.SetActive(false);
		}
		
		CreateList();

		ScrollToTodaysReward();
	}

	private void CreateList()
	{
		int maxDailyRewardIteration = _player.maxDailyRewardIteration;
		// With a cycle length of 7, day 9 gives (9-1)/7 = 1, origin 8 and days 8 to 14. Day 7
		// gives 0, origin 1 and days 1 to 7.
		dailyRewardCycleIteration = (dailyRewardIteration - 1) / maxDailyRewardIteration;
		originOfDailyRewardList = (dailyRewardCycleIteration * maxDailyRewardIteration) + 1;
		
		if (canPlayerCollectDailyReward)
		{
			dailyRewardDescription.gameObject.SetActive(false);
		}
		else
		{
			dailyRewardDescription.gameObject.SetActive(true);
			UpdateRemainingTimeForDailyRewardText();
		}
		
		rewardDataList = new ArrayList();
		
		for (int dailyReward = originOfDailyRewardList; dailyReward <= (dailyRewardCycleIteration + 1) * maxDailyRewardIteration; dailyReward++)
		{
			// The player's iteration is set to each day in turn while that day's data is built,
			// then restored after the loop.
			_player.dailyRewardIteration = dailyReward;
			_data = new DailyRewardsData(dailyReward, _scriptEngine.GetVariable("@dailyRewards", new ExecutionContext("player")));

			if (dailyReward < dailyRewardIteration)
			{
				_data.collected = true;
			}

			if (canPlayerCollectDailyReward)
			{
				if (dailyReward == dailyRewardIteration)
				{
					_data.availabled = true;
				}
			}
			else
			{
				// When the player is not eligible, the day before the current iteration is marked
				// both collected and available.
				if (dailyReward == dailyRewardIteration - 1)
				{
					_data.collected = true;
					_data.availabled = true;
				}
			}
			
			rewardDataList.Add(_data);
		}
		
		_player.dailyRewardIteration = dailyRewardIteration;
		rewardsList.data = rewardDataList;
		// Removing before adding keeps one subscription each when Open runs again.
		rewardsList.Change -= RewardsList_ChangeHandler;
		rewardsList.Change += RewardsList_ChangeHandler;
		TimeManager.instance.SecondPulse -= TimeManager_SecondPulse;
		TimeManager.instance.SecondPulse += TimeManager_SecondPulse;
	}

	private void TimeManager_SecondPulse(TimeManager sender, Events.TimeChangeEventArgs args)
	{
		UpdateRemainingTimeForDailyRewardText();
	}

	private void UpdateRemainingTimeForDailyRewardText()
	{
		dailyRewardDescription.SetText(true, "daily_rewards_not_eligible_description", " " + GetRemainingTimeForDailyReward());
	}

	private void RewardsList_ChangeHandler(ListUI sender, ListEvent.ListChangeEventArgs args)
	{
		// selectedIndex counts from the start of the current cycle, so it is compared with the
		// iteration's offset from the list origin.
		if (canPlayerCollectDailyReward && args.selectedIndex == _player.dailyRewardIteration - originOfDailyRewardList)
		{
			RewardCollect();
		}
	}

	private void RewardCollect()
	{
		_profileKeyValueManager.totalGiftsSent = 0;
		
		RewardCollectingAnimation();
		SendEventtoServerandScriptEngine();
		
		// Every item flagged available is marked collected; when the player is eligible, that is
		// only the current day.
		foreach (var data in rewardDataList)
		{
			if (((DailyRewardsData)data).availabled)
				((DailyRewardsData)data).collected = true;
		}
		
		rewardsList.data = rewardDataList;
		// Adds one day to the old timestamp instead of using the current time. Last collected at
		// T, collecting later sets T+86400, so the next collection opens at T plus two days.
		Player.instance.dailyRewardLastCollected += 86400;
		_navigator.Pop();
	}

	private void RewardsList_InitializeCompeletedHandler(ListUI sender)
	{
		rewardsList.InitializeCompeleted -= RewardsList_InitializeCompeletedHandler;
		rewardsList.SetVisibilityForScrollableItems();
		ScrollToTodaysReward();
	}

	private void ScrollToTodaysReward()
	{
		if (canPlayerCollectDailyReward)
		{
			rewardsList.scrollTo(dailyRewardIteration - originOfDailyRewardList);
		}
		else
		{
			rewardsList.scrollTo(dailyRewardIteration - originOfDailyRewardList - 1);
		}
	}
	

	public void Closed()
	{
		TimeManager.instance.SecondPulse -= TimeManager_SecondPulse;
		celebrationObject.SetActive(false);
	}

	private string GetRemainingTimeForDailyReward()
	{
		// Remaining time is one day minus the seconds elapsed, so 3600 seconds elapsed gives 82800
		// seconds to format.
		return (Toolbox.ConvertToTimeFormat((int)(TimeSpan.FromDays(1) - TimeSpan.FromSeconds(TimeManagerCore.UtcNowTimestamp-_player.dailyRewardLastCollected)).TotalSeconds)).ToString();
	}

	private void RewardCollectingAnimation()
	{
		// Rebuilds today's data and starts an Achieve animation for each reward from that day's
		// list item position.
		_data =new DailyRewardsData(dailyRewardIteration, _scriptEngine.GetVariable("@dailyRewards", new ExecutionContext("player")));
		
		foreach (var requirement in _data.rewards)
		{
			GUIAnimator.Achieve(requirement, rewardsList.GetRenderer(dailyRewardIteration - originOfDailyRewardList)._transform.position);
		}
	}

	private void SendEventtoServerandScriptEngine()
	{
		var context = new ExecutionContext("player", _player, "OnDailyRewardCollect");
		_scriptEngine.FireEvent(context);

		var parameters = new System.Collections.Generic.Dictionary<string, string>();
		// The collect event is sent to the network manager with no parameters.
		_networkManager.AddEvent("OnDailyRewardCollect",parameters);
	}

	public void SelectedTabChanged()
	{
		celebrationObject.SetActive(false);
	}
}
