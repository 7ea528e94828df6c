/// <summary>
/// Something happened, with nothing to tell about it.
/// </summary>
public delegate void BasicEvent();
