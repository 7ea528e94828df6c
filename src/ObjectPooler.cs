/*
 * Keeps preloaded, inactive copies of prefabs as children of one object and hands them out by
 * component type or by name. Awake clones each definition's quantity and parks every clone through
 * releaseObject. The acquire methods activate a child and return it, and releaseObject puts an
 * object back under the pooler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PooledObjectDefinition{
	public GameObject m_prefab;
	public int m_quantity;
}

public class ObjectPooler : MonoBehaviour {
	static private ObjectPooler m_instance;
	static public ObjectPooler instance {
		get {
			return m_instance;
		}
		set {
			m_instance = value;
		}
	}
	
	
	public List<PooledObjectDefinition> m_pooledObjects;

	protected void Awake() {
		// Each pooler that wakes replaces the static instance.
		instance = this;
		
		foreach(PooledObjectDefinition pooledObjectDefinition in m_pooledObjects) {
			
			// A quantity of zero or less creates no clones.
			GameObject prefab = pooledObjectDefinition.m_prefab;
			
			
			//Instantiate m_quantity of pooledObjects.
			for(uint iClone = 0; iClone < pooledObjectDefinition.m_quantity; ++iClone) {
				GameObject clonedPrefabObject = (GameObject)Instantiate(prefab);
				
				// Remove "Clone[x]" suffix from name, so that objects can be accessed by name.
				clonedPrefabObject.name = prefab.name;
				
				releaseObject(clonedPrefabObject);
			}
		}
	}
		
	public Component acquireByComponent(System.Type objectType) {
		Component instantiatedObject = null;
		
		// Find first non-active object
		foreach(Transform child in transform) {
			// Takes the first child, in order, that has a component of objectType, without
			// checking whether it is already active; returns null when no child has one.
			instantiatedObject = child.GetComponent(objectType);
			
			if(instantiatedObject != null) {
				instantiatedObject.gameObject.SetActive(true);
				break;
			}
		}

		return instantiatedObject;
	}

	public GameObject acquireByName(string objectName) {
		GameObject instantiatedObject = null;
		
		// Find first non-active object
		foreach(Transform child in transform) {
			// Matches the plain prefab names set in Awake.
			if(child.name == objectName) {
				instantiatedObject = child.gameObject;
				instantiatedObject.SetActive(true);
				break;
			}
		}
		return instantiatedObject;
	}
	
	public void releaseObject(GameObject pooledObject) {
		if(pooledObject != null) {
			// Null is ignored; otherwise the object is reparented here, moved to the pooler's
			// position and deactivated.
			pooledObject.transform.parent = transform;
			pooledObject.transform.position = transform.position;
			pooledObject.SetActive(false);
		}
	}
}
