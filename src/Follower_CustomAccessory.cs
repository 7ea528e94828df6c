using UnityEngine;

/// <summary>
/// Marker component for a follower accessory.
/// </summary>
public class Follower_CustomAccessory : MonoBehaviour 
{
}
