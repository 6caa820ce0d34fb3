/*
 * Picks one extension obstacle at random after the loader is killed, plays its show animation,
 * then starts a countdown that makes the next pick when it reaches zero. The chance of each
 * obstacle is its animation's loop rate (1 / loopTime) divided by the summed rate of all
 * candidates. ChooseExtensionTypeForShowAnimation fills totalRate and the probability list.
 * SelectExtensionForShowAnimation and CountDownCallBack read them. The loop only starts if
 * totalRate is non-zero, meaning at least one candidate was found.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ExtensionAnimationManager : LoadingStateHandler
{
	private System.Random random = new System.Random();

	private double totalRate;

	/// <summary>
	/// Each obstacle paired with its share of totalRate; the shares add up to 1, so
	/// GetWeightedRandom can walk them as a cumulative distribution.
	/// </summary>
	private List<KeyValuePair<Obstacle, double>> animatedObstaclesWithLoopTimeProbability;

	protected override async System.Threading.Tasks.Task OnLoaderKilled() {
		await base.OnLoaderKilled();
		ChooseExtensionTypeForShowAnimation();
		if(totalRate != 0) {
			SelectExtensionForShowAnimation();
		}
	}

	private void ChooseExtensionTypeForShowAnimation() {
		var animatedObstaclesWithLoopTime = _sceneManager.obstaclesList.Where(x => x != null).
			Where(x => FilterType(x.type)).
				Where(x => _appController.assetsData.GetExtensionAnimation(x.type) != null).
					Select(x => new KeyValuePair<Obstacle, double>(x, 1.0 / _appController.assetsData.GetExtensionAnimation(x.type).loopTime)).ToList();

		if(animatedObstaclesWithLoopTime == null) {
			return;
		}

		// Example: loop times of 2 and 4 give rates 0.5 and 0.25, so totalRate is 0.75 and the
		// shares are 2/3 and 1/3.
		this.totalRate = animatedObstaclesWithLoopTime.Sum(x => x.Value);
		this.animatedObstaclesWithLoopTimeProbability = animatedObstaclesWithLoopTime.Select(x => new KeyValuePair<Obstacle, double>(x.Key, x.Value / totalRate)).ToList();
	}

	private void SelectExtensionForShowAnimation() {
		// A stored obstacle that Unity has destroyed since the list was built compares equal to
		// null, so the list and totalRate are rebuilt from the current scene first.
		if(this.animatedObstaclesWithLoopTimeProbability.Any(x => x.Key == null)) {
			ChooseExtensionTypeForShowAnimation();
		}

		var result = GetWeightedRandom(animatedObstaclesWithLoopTimeProbability);
		// The wait is the inverse of the summed rate, truncated: totalRate 0.75 gives 1.33, which
		// becomes 1.
		int timerLength = (int)(1.0 / totalRate);

		// Any totalRate above 1 truncates to 0, so the countdown is held to at least 1.
		timerLength = timerLength == 0 ? 1 : timerLength;
		
		result.GetComponent<ExtensionDecorator>().ShowAnimation();

		StartCountdown(timerLength, CountDownCallBack);
	}

	private bool FilterType(MapElement.Type type) {
		return type == MapElement.Type.mediumExtension || type == MapElement.Type.advancedExtension || type == MapElement.Type.impossibleExtension;
	}

	private T GetWeightedRandom<T>(List<KeyValuePair<T, double>> data) {
		// Draws a value in [0, 1) and returns the first entry whose running total of shares
		// exceeds it. With shares 2/3 and 1/3, a draw of 0.7 passes the first entry and picks the
		// second.
		var mean = random.NextDouble();
		double currentProbability = 0;
		for(int i = 0; i < data.Count; i++) {
			currentProbability += data[i].Value;
			if(mean < currentProbability) {
				return data[i].Key;
			}
		}

		throw new InvalidOperationException();
	}

	private void CountDownCallBack(int remaining, int elapsed, int total) {
		// Ticks before the end are ignored; only the final tick schedules the next pick.
		if(remaining > 0) {
			return;
		}

		SelectExtensionForShowAnimation();
		return;
	}
}
