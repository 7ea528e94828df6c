/// <summary>
/// A position along the drawn track: the distance from its start and the control point just
/// before it. A value: copies are independent, TrackManager.move returns a new one.
/// </summary>
public struct TrackTransform
{
	public float distance;
	public int firstPointIndex;

	/// <summary>Back to the start of the track.</summary>
	public void Reset()
	{
		distance = 0f;
		firstPointIndex = 0;
	}

	public void Set(TrackTransform i_Other)
	{
		distance = i_Other.distance;
		firstPointIndex = i_Other.firstPointIndex;
	}
}
