/*
 * Collectable that tags itself Generic in Awake, so the type is set before the base Start
 * registers it.
 */
using UnityEngine;

public class GenericCollectable : AbstractCollectable
{
    #region MonoBehavior

    void Awake()
    {
        m_Type = CollectableManager.CollectableType.Generic;
    }

    // Override methodes.
    protected override void Start()
    {
        base.Start();
    }

    public override void PickedUp()
    {
        base.PickedUp();
    }
    #endregion
}
