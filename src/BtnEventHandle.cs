/// <summary>
/// Callback type taking the button that raised the event.
/// </summary>
public delegate void BtnEventHandle(ButtonEventHandler button);
