/*
 * A callback signature taking one GameObject and returning nothing; UnityEngine supplies the
 * GameObject type.
 */
using UnityEngine;

public delegate void GameObjectEvent(GameObject go);
