using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar shown over a selected single-queue factory while it produces: the time gone as the
/// slider's value and the time left as text, moved on each second. One bar is shared by all such
/// factories; it hides itself when its factory stops producing.
/// </summary>
public class SingleFactoryProgressbar : NorletraObject
{
	public Slider slider;
	public TextLocalization timeText;

	private Factory2 _factory;

	public void Init(Factory2 factory)
	{
		Detach();
		_factory = factory;
		_transform.position = factory.transform.position;
		gameObject.SetActive(true);

		slider.maxValue = factory.producer.productionTime;
		factory.producer.TimeChange += Producer_TimeChangeHandler;
		factory.WorkingStateChange += Factory_WorkingStateChangeHandler;
		Producer_TimeChangeHandler(factory.producer);
	}

	private void Producer_TimeChangeHandler(Producer sender)
	{
		slider.value = sender.elapsedTime;
		timeText.SetText(false, _localization.GetNumbers(Toolbox.ConvertToTimeFormat(sender.remainingTime)));
	}

	private void Factory_WorkingStateChangeHandler(Factory2 sender, FactoryEvent.FactoryStateArgs args)
	{
		if (args.newState != FactoryProduct.State.busy)
		{
			Detach();
			gameObject.SetActive(false);
		}
	}

	private void Detach()
	{
		if (_factory == null)
		{
			return;
		}
		if (_factory.producer != null)
		{
			_factory.producer.TimeChange -= Producer_TimeChangeHandler;
		}
		_factory.WorkingStateChange -= Factory_WorkingStateChangeHandler;
		_factory = null;
	}
}
