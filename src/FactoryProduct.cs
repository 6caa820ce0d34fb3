/*
 * Builds a queue entry from server queue data, copying its id and times and turning its status
 * code into a State.
 */
using Thrift;

public class FactoryProduct : Product
{
	public enum State
	{
		free,
		wait,
		busy,
		ready,
		storageReady,
		storageFree
	}

	public FactoryProduct.State state;

	public long id;

	public int startTime;

	public int finishTime;

	public FactoryProduct(QueueData baseData) : base(baseData.Product)
	{
		int specValue = baseData.Status;
		// Status 4 folds into ready (3) and 5 into free (0), so storageReady and storageFree never
		// come from here.
		if (specValue == 4)
		{
			specValue = 3;
		}
		if (specValue == 5)
		{
			specValue = 0;
		}
		state = (FactoryProduct.State)specValue;
		this.id = baseData.Id;
		this.startTime = baseData.StartTime;
		this.finishTime = baseData.FinishTime;
	}
}
