/*
 * Describes one production slot as full with a product, free or locked.
 */
using System;

public class FactorySlot
{
	public enum State
	{
		full,
		free = 2147483547,
		locked = 2147483647
	}

	public FactorySlot.State state;

	public FactoryProduct product;

	public FactorySlot(FactorySlot.State state, FactoryProduct product = null)
	{
		this.state = state;
		this.product = product;
	}

	public int finishTime
	{
		get
		{
			// A full slot reports its product's times and needs a non-null product; a free or
			// locked slot reports int.MaxValue.
			if (this.state.Equals(FactorySlot.State.full))
			{
				return this.product.finishTime;
			}
			return 2147483647;
		}
	}

	public int startTime
	{
		get
		{
			if (this.state.Equals(FactorySlot.State.full))
			{
				return this.product.startTime;
			}
			return 2147483647;
		}
	}
}
