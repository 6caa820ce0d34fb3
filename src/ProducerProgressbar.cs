using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar of the queued factory screen for the product being produced: its icon, the time gone as
/// the slider's value and the time left as text, moved on each second. Hidden while the factory
/// produces nothing.
/// </summary>
public class ProducerProgressbar : NorletraObject
{
	public Image productImage;
	public Slider slider;
	public TextLocalization timeText;

	private Producer _producer;

	public void Init(Factory2 factory)
	{
		Detach();
		if (factory.workingState != FactoryProduct.State.busy)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		_producer = factory.producer;
		productImage.sprite = ResourceManager.GetSprite(_producer.name, ResourceManager.AtlasName.gui);
		slider.maxValue = _producer.productionTime;
		_producer.TimeChange += Producer_TimeChangeHandler;
		Producer_TimeChangeHandler(_producer);
	}

	public void Close(Factory2 factory)
	{
		if (factory != null && factory.producer != null)
		{
			factory.producer.TimeChange -= Producer_TimeChangeHandler;
		}
		Detach();
	}

	private void Producer_TimeChangeHandler(Producer sender)
	{
		slider.value = sender.elapsedTime;
		timeText.SetText(false, _localization.GetNumbers(Toolbox.ConvertToTimeFormat(sender.remainingTime)));
	}

	private void Detach()
	{
		if (_producer != null)
		{
			_producer.TimeChange -= Producer_TimeChangeHandler;
			_producer = null;
		}
	}
}
