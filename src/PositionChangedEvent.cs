/// <summary>
/// Raised by a tooltip trigger whose object moved while its tooltip is shown, so the tooltip can
/// follow it.
/// </summary>
public delegate void PositionChangedEvent(BaseToolTipTrigger sender, PositionChangedEventArgs args);
