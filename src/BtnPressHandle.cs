/// <summary>
/// Callback type taking a button and its touchDown flag.
/// </summary>
public delegate void BtnPressHandle(ButtonEventHandler button, bool touchDown);
