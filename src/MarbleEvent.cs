/// <summary>
/// A marble of the daily bonus game did something (caught, ready, tween done, complete).
/// </summary>
public delegate void MarbleEvent(Marble marble);
