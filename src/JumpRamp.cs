/*
 * While an object named Bumper is inside this trigger, m_WallCollider is turned off; the ramp
 * sound plays on entry and the collider comes back on exit.
 */
using UnityEngine;

public class JumpRamp : MonoBehaviour
{
    public Collider m_WallCollider = null;

    public void OnTriggerEnter(Collider i_Object)
    {
        if (i_Object.name == "Bumper" && m_WallCollider != null)
        {
            m_WallCollider.enabled = false;

            PlayRampSFX();
        }
    }

    public void OnTriggerExit(Collider i_Object)
    {
        if (i_Object.name == "Bumper" && m_WallCollider != null)
        {
            m_WallCollider.enabled = true;
        }
    }

    protected void PlayRampSFX()
    {
        FabricManagerExt.Instance.PlaySFX_3D(FabricManagerExt.SoundEvent.ruc_gf_ramp, gameObject, 0.2f);
        // The rolling loop on this object is stopped as the ramp sound starts.
        FabricManagerExt.Instance.StopSFX_3D(FabricManagerExt.SoundEvent.RUC_GF_ROLL, gameObject);
    }
}
