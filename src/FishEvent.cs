/// <summary>Raised by a fish about itself (Fish.MoveToEnded).</summary>
public delegate void FishEvent(Fish i_Fish);
