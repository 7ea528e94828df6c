using UnityEngine;

/// <summary>
/// Marks an object whose moves are driven by iTween (the daily bonus marble). The marble looks it
/// up and holds it; the tweens themselves go through iTween.
/// </summary>
public class ControlTween : MonoBehaviour
{
}
