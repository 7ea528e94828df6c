using UnityEngine;

/// <summary>
/// Marker component for a goldfish skin.
/// </summary>
public class Follower_CustomSkin : MonoBehaviour 
{
	/// <summary>
	/// Marks the skin to be used when the game starts; nothing shown reads this flag.
	/// </summary>
	public bool bPreferedSkin; // This skin will be making when the game start.
}
