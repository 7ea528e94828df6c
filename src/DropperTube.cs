using UnityEngine;
using System;
using Fabric;

/// <summary>
/// A tube sliding along x on a sine wave; it receives marbles from the feeder and drops them with a
/// random downward impulse.
/// </summary>
public class DropperTube : MonoBehaviour
{
    /// <summary>
    /// Amplitude: x swings between -m_slidingOffset and +m_slidingOffset about world x = 0.
    /// </summary>
    public float m_slidingOffset; //z Corresponds with the amount of side-to-side movement.
    public Vector3 m_marbleEntryPoint; //Entry point of the marble.
    public Vector3 m_marbleExitPoint; //Exit point of the marble.
    public float m_slidingSpeed; //z Corresponds with the speed of side-to-side movement.
    public float m_marbleFeedTime = 0.5f; //Time it takes for the marble to get fed to dropper tube.
    public float m_spitForceMin = 3f;
    public float m_spitForceMax = 7f;
    /// <summary>
    /// Phase shift in seconds; the start x is sin(m_startOffset * m_slidingSpeed) *
    /// m_slidingOffset.
    /// </summary>
    public float m_startOffset = 1f; //How many seconds before the feather boss is at the center.

    public GameObject m_marblesContainer; //Temporary marble gameobject holder.

    private Marble m_loadedMarble; //Currently loaded marble.

    private bool m_powered = false; //Is the tube moving?

    private bool m_slowingDown = false; //If the tube is slowing down.

    /// <summary>
    /// PowerDown keeps the tube sliding until it passes within this x distance of the starting
    /// position, so it stops where it began.
    /// </summary>
    private float m_slowDownThreshold = 0.1f; //Relative distance from starting point that the tube will stop at.

    private float m_startTime; //Time when tube started moving.

    private float m_FadeOutTimer = 0;
	public bool m_FadeOut = false;
	
    private float m_Volume = 1.0f;

    void Awake ()
    { 
        //Moves tube to its first position.
        transform.position = new Vector3(startingPosition, transform.position.y, transform.position.z);
    }

    //Moves the tube every frame.
    void Update ()
    {
        if (m_powered)
        {
            if (m_slowingDown)
            {
                SlowDown();
            }
            Slide();

        }
    }

    //Draws scene gizmos.
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position + m_marbleEntryPoint, .2f);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position + m_marbleExitPoint, .2f);
        Gizmos.color = Color.blue;
        if (!Application.isPlaying)
        {
            Gizmos.DrawLine(
                new Vector3(transform.position.x - m_slidingOffset, transform.position.y, transform.position.z),
                new Vector3(transform.position.x + m_slidingOffset, transform.position.y, transform.position.z));
        }
    }

    //Called when the object is destroyed to remove event handlers.
    void OnDestroy()
    {
        if (m_loadedMarble != null)
        {
            m_loadedMarble.TweenComplete -= OnMarbleTweenComplete;
        }
    }

    //Takes the marble, change its parent object and tweens it to the exit point.
    public void LoadMarble (Marble marble )
    {
        m_loadedMarble = marble;
        marble.transform.parent = transform;
        marble.transform.localPosition = m_marbleEntryPoint;
        marble.TweenComplete += OnMarbleTweenComplete;
        marble.tweenTo(m_marbleExitPoint, true, m_marbleFeedTime, iTween.EaseType.easeOutCubic);
    }

    //Changes the parent marble object to the main marble holder and makes the marble part of physics simulation.
    void DropMarble ()
    {
        m_loadedMarble.transform.parent = m_marblesContainer.transform;
        m_loadedMarble.isStatic = false;
        // Reset happens before the impulse so any earlier velocity does not add to the drop force.
        m_loadedMarble.reset();
        m_loadedMarble.isInPlay = true;
        m_loadedMarble.resetLifetime();
        // Downward impulse with a magnitude between m_spitForceMin and m_spitForceMax.
        m_loadedMarble.rigidbody.AddForce(Vector3.up * -UnityEngine.Random.Range(m_spitForceMin, m_spitForceMax),
            ForceMode.Impulse);
		
        PlayMarbleOutSFX();
        m_loadedMarble = null;
    }

    //Turns the tube on.
    public void PowerUp ()
    {
        // The loop sound plays even when the tube is already powered.
        PlayMoveTubeSFX();
        if (!m_powered)
        {
            m_powered = true;
            m_startTime = Time.time;
        }
        // Powered again while slowing down, it goes on sliding.
        m_slowingDown = false;
    }

    //Turns the tube off.
    public void PowerDown ()
    {
        if (!m_slowingDown) 
        {
            m_slowingDown = true;
        }
    }

    //Applies the sliding motion to the tube. (Calculated using a sine function)
    void Slide ()
    {
        // Example: offset 2, speed 1, startOffset 1 start at sin(1)*2 ≈ 1.68 and then swing
        // between -2 and 2.
        transform.position = new Vector3((Mathf.Sin((Time.time - m_startTime + m_startOffset) * m_slidingSpeed)) * m_slidingOffset,
            transform.position.y, transform.position.z);
    }

    //Slows down the tube until it reaches the starting point.
    void SlowDown ()
    {
        if (Mathf.Abs(transform.position.x - startingPosition) < m_slowDownThreshold)
        {
            m_powered = false;
            StopMoveTubeSFX();
        }
    }

    //Drops the marble after it is loaded.
    void OnMarbleTweenComplete(Marble marble)
    {
        marble.TweenComplete -= OnMarbleTweenComplete;
        DropMarble();
    }

    //Starting point of the tube.
    public float startingPosition
    {
        get { return Mathf.Sin(m_startOffset * m_slidingSpeed) * m_slidingOffset; }
        // Inverse of the getter; Asin needs value/m_slidingOffset in [-1, 1], otherwise the result
        // is NaN.
        set { m_startOffset = Mathf.Asin(value / m_slidingOffset) / m_slidingSpeed; }
    }

    //If the tube currently has a marble.
    public bool isLoaded
    {
        get { return m_loadedMarble != null; }
    }

    //Play marbles out SFX.
    protected void PlayMarbleOutSFX()
    {
        FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.ht_gf_out);
    }

    //Play move tube SFX.
    public void PlayMoveTubeSFX()
    {
        FabricManagerExt.Instance.PlaySFX_3D(FabricManagerExt.SoundEvent.ht_gf_loop_3D, this.gameObject);
    }

    //Stop move tube SFX.
    protected void StopMoveTubeSFX()
    {
        FabricManagerExt.Instance.StopSFX_3D(FabricManagerExt.SoundEvent.ht_gf_loop_3D, this.gameObject);
    }
}
