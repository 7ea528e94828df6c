using UnityEngine;

/// <summary>
/// Base of the game's managers: the Unity messages they override.
/// </summary>
public class BaseManager : MonoBehaviour
{
	protected virtual void Awake()
	{
	}

	protected virtual void OnDestroy()
	{
	}
}
