/*
 * Tracks a running production entry: while time remains it listens to the per-second pulse,
 * raising TimeChange each tick and closing once the finish time is reached. Close clears all
 * TimeChange listeners and stops the pulse.
 */
using System;
using System.Linq;

public class Producer : FactoryProduct
{
	public delegate void TimeChangeHandler(Producer sender);

	private event TimeChangeHandler timeChange;

	public event TimeChangeHandler TimeChange
	{
		add
		{
			// Adding a handler already in the list does nothing, so each handler fires once per
			// tick.
			if (this.timeChange == null || !this.timeChange.GetInvocationList().Contains(value))
			{
				this.timeChange += value;
			}
		}
		remove
		{
			this.timeChange -= value;
		}
	}

	public Producer(Thrift.QueueData baseData) : base(baseData)
	{
		// An entry already finished when built never subscribes to the pulse.
		if (this.remainingTime > 0)
		{
			TimeManager.instance.SecondPulse += this.TimeManager_ChangeHandler;
		}
	}

	private void TimeManager_ChangeHandler(TimeManager sender, Events.TimeChangeEventArgs args)
	{
		if (this.timeChange != null)
		{
			this.timeChange(this);
		}
		if (args.utcNow >= this.finishTime)
		{
			this.Close();
		}
	}

	public int elapsedTime
	{
		get
		{
			return this.productionTime - this.remainingTime;
		}
	}

	public int remainingTime
	{
		get
		{
			return this.finishTime - TimeManagerCore.UtcNowTimestamp;
		}
	}

	public int GetGemForFinish()
	{
		return TimeManager.instance.CalculateTimeToGem(this.productionTime, this.remainingTime, false);
	}

	public void Close()
	{
		this.timeChange = null;
		TimeManager.instance.SecondPulse -= this.TimeManager_ChangeHandler;
	}
}
