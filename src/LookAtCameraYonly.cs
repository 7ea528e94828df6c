using UnityEngine;

/// <summary>
/// Copies the main camera's full rotation every frame; the cameraToLookAt field is never read here.
/// </summary>
public class LookAtCameraYonly : MonoBehaviour
{
  public Camera cameraToLookAt;
 
 
     void Update()
     {
         // copy the main camera's rotation
         transform.rotation = Camera.main.transform.rotation;
     } 
}
