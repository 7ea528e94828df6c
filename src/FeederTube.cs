using UnityEngine;
using System;
using System.Collections.Generic;
using Fabric;

/// <summary>
/// Holds a round's marbles in a column and feeds them one at a time to the dropper after a random
/// delay.
/// </summary>
public class FeederTube : MonoBehaviour
{
    public float m_marblesSpacing = 1.6f; //Vertical space between marbles.
    public float m_marbleAddTime = 0.8f; //How long it takes for the marbles to be placed in the column inside feeder tube.
    public float m_marbleFeedTime = 0.8f; //Time it takes for the marble to get fed to dropper tube.

    public float m_FeedDelayMin; //Minimum time between feeding one marble to dropper tube.
    public float m_FeedDelayMax = 3f; //Maximum time between feeding one marble to dropper tube.
    public Vector3 m_exitPoint; //Point of instantiation of marble.
    public DropperTube m_dropperTube; //Instance of dropper tube.

    private List<Marble> m_marbles = new List<Marble>(); //List of marble instances.
    private float m_lastFeedTime; //Time when the last marble was fed.
    private float m_currentDelay; //How long it will take until the next feed.

    private bool m_powered = false; //If tube is turned on or not.

    //Event for notifying other classes that the feeder is ready to feed a marble to the dropper.
    public event MarbleEvent MarbleReady;
    //Event for notifying other classes that the feeder is empty.
    public event BasicEvent Emptied;

    void Awake()
    {
        // Feed time is added to both bounds so the random gap is measured from feed start and
        // includes the tween; e.g. a 0 minimum becomes 0.8.
        m_FeedDelayMin += m_marbleFeedTime;
        m_FeedDelayMax += m_marbleFeedTime;
    }

    //Checks time to see if it is time to feed another marble.
    void Update ()
    {
        if (isPowered)
        {
            checkFeedTiming();
        }
    }
    
    //Draws the scene gizmos.
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position + m_exitPoint, .2f);
    }

    //Called when the object is destroyed to remove event handlers and free memory.
    void OnDestroy ()
    {
        RemoveAllMarbles();
        m_marbles = null;
        MarbleReady = null;
        Emptied = null;
    }

    //Add a marble to marble list and adds it to the tube.
    public void AddMarble (Marble marble)
    {
        m_marbles.Add(marble);
        marble.transform.parent = transform;
        marble.isStatic = true;
    }

    //Removes one marble instance from the tube.
    public void RemoveMarble (Marble marble)
    {
        if (marble != null)
        {
            m_marbles.Remove(marble);
            // Both tween handlers are detached because the marble may be removed partway through
            // either tween.
            marble.TweenComplete -= OnMarbleAddComplete;
            marble.TweenComplete -= OnMarbleFeedComplete;
        }
    }

    //Removes all the marble instances.
    public void RemoveAllMarbles()
    {
        for (int i = m_marbles.Count - 1; i >= 0; i--)
        {
            RemoveMarble(m_marbles[i]);
        }
    }

    //Shuffles the marbles in the tube.
    public void ShuffleMarbles ()
    {
        System.Random random = new System.Random();
        int n = m_marbles.Count;
        // Fisher-Yates shuffle; every order is equally likely.
        while (n > 1)
        {
            n--;
            int k = random.Next(n + 1);
            Marble v = m_marbles[k];
            m_marbles[k] = m_marbles[n];
            m_marbles[n] = v;
        }
    }
    
    //This is called after all the marbles are added to the array.
    //It instructs the marbles to tween to its initial position in the column.
    public void ReadyMarbles ()
    {
        Vector3 nextMarblePosition = Vector3.zero;
        for (int i = 0; i < m_marbles.Count; i++)
        {
            Marble m = m_marbles[i];
            if (i == 0)
            {
                // Each marble starts one spacing below the one before it and tweens up so that
                // index 0 ends at the top: (Count-1)*spacing. Example: 3 marbles and spacing 1.6
                // end at y 3.2, 1.6 and 0.
                nextMarblePosition = new Vector3(0, -m_marblesSpacing, 0);
            }
            else
            {
                // Reads the position just set for the previous marble, so the loop must run in
                // index order.
                Vector3 lastMarblePosition = m_marbles[i - 1].transform.localPosition;
                nextMarblePosition = new Vector3(0, lastMarblePosition.y - m_marblesSpacing, 0);
            }
            m.transform.localPosition = nextMarblePosition;
            m.TweenComplete += OnMarbleAddComplete;
            m.tweenTo(new Vector3(0, (m_marbles.Count - i - 1) * m_marblesSpacing, 0), true, m_marbleAddTime, iTween.EaseType.easeOutCubic);
        }

        PlayMarbleUp();
    }

    //Turns the tube on.
    public void PowerUp ()
    {
        m_powered = true;
        m_lastFeedTime = Time.time;
        SetNextDelay();
    }

    //Turns the tube off.
    public void PowerDown ()
    {
        m_powered = false;
    }

    //Calculates time for next marble to be fed.
    void SetNextDelay ()
    {
        m_currentDelay = UnityEngine.Random.Range(m_FeedDelayMin, m_FeedDelayMax);
    }

    //Gets next marble and fires event to notify the instance of dropper tube that it
    //is ready to receive a marble to fire.
    void checkFeedTiming ()
    {
        if (m_marbles.Count > 0 && Time.time >= m_lastFeedTime + m_currentDelay)
        {
            // The next delay is drawn even when FeedNextMarble skips because the dropper is still
            // loaded, so the attempt waits a full new delay.
            SetNextDelay();
            FeedNextMarble();
        }
    }

    //Moves the first marble in the tube to the exit point and tweens back all the other marbles to 1 more position.
    void FeedNextMarble ()
    {
        m_lastFeedTime = Time.time;
        if (m_marbles.Count > 0 && !m_dropperTube.isLoaded)
        {
            Marble firstMarble = m_marbles[0];
            // Removed from the list before tweening, so isEmpty becomes true as the last marble
            // leaves and Emptied fires once its tween ends.
            RemoveMarble(firstMarble);
            firstMarble.TweenComplete += OnMarbleFeedComplete;
            firstMarble.tweenTo(m_exitPoint, true, m_marbleFeedTime, iTween.EaseType.easeInCubic);
        }
    }

    //--------------- EVENT HANDLERS ---------------

    //Notifies listeners that the marble is ready.
    void OnMarbleAddComplete (Marble marble)
    {
        marble.TweenComplete -= OnMarbleAddComplete;
        if (MarbleReady != null)
            MarbleReady(marble);
    }

    //Sends the marble to the dropper.
    void OnMarbleFeedComplete (Marble marble)
    {
        marble.TweenComplete -= OnMarbleFeedComplete;
        
        // Emptied fires before LoadMarble, so the feeder is powered down before the final marble
        // drops.
        if (isEmpty && Emptied != null)
            Emptied();

        m_dropperTube.LoadMarble(marble);
    }

    //If currently is feeding marbles.
    public bool isPowered
    {
        get { return m_powered; }
    }

    //Whether or not there are marbles left.
    public bool isEmpty
    {
        get { return m_marbles.Count == 0; }
    }

    //Play marble up SFX.
    protected void PlayMarbleUp()
    {
        FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.pa_gf_marble_up);
    }
}
