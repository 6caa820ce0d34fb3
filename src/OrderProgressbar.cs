using UnityEngine.UI;

/// <summary>
/// The bar shown over a selected customer whose order is still waiting: the time gone as the
/// slider's value and the time left until the order is due as text, moved on each second. One bar
/// is shared by all customers; it hides itself when the order stops waiting.
/// </summary>
public class OrderProgressbar : NorletraObject
{
    public Slider slider;
    public TextLocalization timeText;

    private Order _order;

    public void Init(CustomerCharacter owner)
    {
        Detach();
        _order = owner.order;
        _transform.position = owner.transform.position;
        gameObject.SetActive(true);

        _order.TimeChange += Order_TimeChangeHandler;
        _order.StateChange += Order_StateChangeHandler;
        int remaining = _order.remainingTime;
        slider.maxValue = remaining;
        Order_TimeChangeHandler(_order, new OrderTimeChangeArgs(remaining, 0, remaining));
    }

    private void Order_TimeChangeHandler(Order sender, OrderTimeChangeArgs args)
    {
        // The order counts from when it arrived, which may be before the bar opened.
        slider.maxValue = args.totalTime;
        slider.value = args.elapsed;
        timeText.SetText(false, _localization.GetNumbers(Toolbox.ConvertToTimeFormat(args.remaining)));
    }

    private void Order_StateChangeHandler(Order sender, OrderStateChangeArgs args)
    {
        if (args.newState != Order.OrderDeliveryState.waiting)
        {
            Detach();
            gameObject.SetActive(false);
        }
    }

    private void Detach()
    {
        if (_order != null)
        {
            _order.TimeChange -= Order_TimeChangeHandler;
            _order.StateChange -= Order_StateChangeHandler;
            _order = null;
        }
    }
}
