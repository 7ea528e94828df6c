/// <summary>
/// Something happened, with a value (e.g. the catcher's target x).
/// </summary>
public delegate void FloatEvent(float value);
