/*
 * Base for pickups in a level. On Start each one registers with the level's CollectableManager.
 * PickedUp marks it caught, removes it from that manager and raises the HUD's collected count.
 */
using UnityEngine;

public class AbstractCollectable : MonoBehaviour
{
    #region Variables & Properties

    protected CollectableManager.CollectableType m_Type;
    protected CollectableManager MyCollectableManager;

    public int m_Id;

    protected bool m_Caught = false;

    #endregion

    #region Methodes
	
	
    protected virtual void Start()
    {

        // Subclasses must set m_Type before this runs, because AddMe files the object under that
        // type. GenericCollectable sets it in Awake.
        MyCollectableManager = LevelManager.Instance.CollectableManager;
        if (MyCollectableManager != null)
        {
            MyCollectableManager.AddMe(this);
        }
        else
        {
            Debug.LogError("(Collectable) No CollectableManager found!");
        }
    }
	
    public virtual void PickedUp()
    {
        m_Caught = true;
        if(MyCollectableManager != null)
        { 
            MyCollectableManager.RemoveMe(this);
        }
		
        HUDGameScreen.Instance.CurrentCollectableCount++;
    }

    public CollectableManager.CollectableType GetMyType()
    {
        return m_Type;
    }
    #endregion
}
