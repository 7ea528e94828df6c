using UnityEngine;

/// <summary>
/// A star marble of the level (tagged "Marble", on the KItem layer): the player picks it up once,
/// the HUD and the CollectableManager count it, and it leaves the level.
/// </summary>
public class StarMarble : AbstractCollectable
{
	void Awake()
	{
		m_Type = CollectableManager.CollectableType.StarMarble;
	}

	public override void PickedUp()
	{
		if(m_Caught)
		{
			return;
		}
		base.PickedUp();
		gameObject.SetActive(false);
	}
}
