using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fabric;
using DravatroExtensionMethods;

/// <summary>
/// Drives one session: popups, then a countdown, then rounds of marbles until m_rounds reaches
/// zero, then saving and the results popup.
/// </summary>
public class DailyBonusGame : MonoBehaviour
{
    public Camera m_mainCamera; //Main camera.
    public FeederTube m_feederTube; //Feeder tube instance.
    public DropperTube m_dropperTube; //Dropper tube instance.
    public Catcher m_catcher; //Catcher instance.

    public float m_gameStartDelay = 2f; //Delay for starting the game after the daily award popup is closed.
    public float m_gameEndDelay = 1f; //Delay for going back to the main menu after the results popup is closed.
    public float m_roundDelay = 2f; //Delay before filling the feeder tube for the next round.
    public float m_resultsDelay = 3f; //Delay before showing the results popup.
    public float m_inputCameraDepth = 35f; //Length of the raycast used to detect where the catcher should be.

    private List<Marble> m_marbles = new List<Marble>(); //Marbles that are currently in play.
    //How many of which type of marbles were caught.
    private Dictionary<MarbleRewardType, List<MarbleInfo>> m_caughtMarbles =
        new Dictionary<MarbleRewardType, List<MarbleInfo>>();
    private static DailyBonusGame m_instance; //Static instance.
    private int m_rounds; //How many rounds are left.
    private DailyBonusInput m_input; //Input instance.

    private float m_totalDistribution; //Saved total distribution.

    /// <summary>
    /// Counts every marble acquired in AddMarble across all rounds, whether or not it is caught.
    /// </summary>
    private int m_MarblesShot = 0;
    private bool m_DLCCaught = false;

    private FabricManagerExt m_AudioManager;
    
	//Called when the prefab is instantiated in memory.
	void Awake()
    {
        // Last instance to wake wins; the static reference is not cleared in OnDestroy.
        m_instance = this;

        //This sets all the children to be in the correct layer, no matter how many children they have.
        HUDPachinko.Instance.mContent.gameObject.SetLayerRecursively((int)GUIConfig.GUI_LAYER.NOCAMERA);
        //Resets the volume.
        OptionsManager.Instance.ResetVolume();

        //Initializing the caught marbles dictionary.
        m_caughtMarbles.Add(MarbleRewardType.BonusFish0, new List<MarbleInfo>());
        // Every reward type a marble can carry needs a key here, or OnMarbleCaught and
        // GetTotalCaughtMarblesByType throw KeyNotFoundException.
        m_caughtMarbles.Add(MarbleRewardType.BonusFish1, new List<MarbleInfo>());
        m_caughtMarbles.Add(MarbleRewardType.BonusFish3, new List<MarbleInfo>());
        m_caughtMarbles.Add(MarbleRewardType.BonusFish5, new List<MarbleInfo>());
        m_caughtMarbles.Add(MarbleRewardType.DLC, new List<MarbleInfo>());
        m_caughtMarbles.Add(MarbleRewardType.Unique, new List<MarbleInfo>());
    }

    //Called when the game object is enabled.
    void Start()
    {
        InitGame();
        
		m_AudioManager = FabricManagerExt.Instance;
		m_AudioManager.AddAudioGamePachinko( true );
    }

    //Process the input to decide if the player is pushing the screen.
    void Update()
    {
        m_input.UpdateInput();
    }

    //Called before the game object is destroyed.
    void OnDestroy()
    {
        // m_input is created in Start through InitInput, so it must already exist by the time this
        // runs.
        m_input.CatcherTargetMove -= OnCatcherTargetMove;
        m_input.CatcherTargetStop -= OnCatcherTargetStop;

        m_feederTube.Emptied -= OnFeederTubeEmptied;
        m_feederTube.MarbleReady -= OnFeederMarbleReady;
        m_catcher.MarbleCaught -= OnMarbleCaught;

        RemoveAllMarbles();
        // Stopped after the marbles: removing the last one may still start the next round or the
        // end of the game.
        StopAllCoroutines();
        // Cleared after the marbles: removing the last one may still end the game, which reads it.
        m_caughtMarbles = null;
        m_marbles = null;
        m_input.Destroy();
        m_input = null;
    }

    //Called when the application is paused or resumed.
    void OnApplicationPause(bool pause)
    {
        // Runs on both pause and resume, and again on focus changes; PauseGame only shows the
        // popup when no popup camera is open, which keeps it from stacking.
        PauseGame();
    }

    //Called when the application focus status changes.
    void OnApplicationFocus(bool focus)
    {
        PauseGame();
    }

    //Static instance of this class.
    public static DailyBonusGame instance
    {
        get { return m_instance; }
    }

    //Turns the DLC marbles on and off.
    public bool dlcMarblesEnabled
    {
        set
        {
            // Changes the shared static config for the rest of the session, not just this game
            // instance.
            for (int i = 0; i < DailyBonusConfig.m_marbleRewardDistributionLists.Length; i++)
            {
                MarbleRewardDistributionList r = DailyBonusConfig.m_marbleRewardDistributionLists[i];
                for (int j = 0; j < r.m_marbleRewardDistribution.Length; j++)
                {
                    // Set in the array itself: d is a copy of the struct element.
                    MarbleRewardDistribution d = r.m_marbleRewardDistribution[j];
                    if (d.m_rewardType == MarbleRewardType.DLC)
                        r.m_marbleRewardDistribution[j].m_enabled = value;
                }
            }
        }
    }

    //Total number of marbles that the player caught.
    public int totalCaughtMarbles
    {
        get
        {
            int caughtMarbles = 0;
            foreach (KeyValuePair<MarbleRewardType, List<MarbleInfo>> pair in m_caughtMarbles)
            {
                caughtMarbles += pair.Value.Count;
            }
            return caughtMarbles;
        }
    }

    //Total number of marbles that were shot.
    public int TotalMarblesShot
    {
        get
        {
            return m_MarblesShot;
        }
    }

    //Total bonus reward that the player caught.
    public int TotalBonusEarned
    {
        get
        {
            // BonusFish0 adds nothing, and BonusFish1, 3 and 5 are worth 1, 3 and 5; e.g. two
            // BonusFish3 and one BonusFish5 give 2*3+5 = 11.
            return GetTotalCaughtMarblesByType(MarbleRewardType.BonusFish1, false) +
                GetTotalCaughtMarblesByType(MarbleRewardType.BonusFish3, false) * 3 +
                GetTotalCaughtMarblesByType(MarbleRewardType.BonusFish5, false) * 5;
        }
    }

    //Whether the player caught a DLC marble.
    public bool DLCCaught
    {
        get
        {
            return m_DLCCaught;
        }
    }

    //Total number of one marble type that the player caught.
    public int GetTotalCaughtMarblesByType(MarbleRewardType marbleRewardType, bool i_NewOnly = false)
    {
        // Counts only marbles not yet recorded in save data; this has to run before
        // SaveCaughtMarbles marks them as owned, or it returns 0.
        if (i_NewOnly)
        {
            int answer = 0;
            for (int i = 0; i < m_caughtMarbles[marbleRewardType].Count; i++)
            {
                // IndexOf returns -1 for an id missing from GUI_MARBLES_ID, and that -1 is passed
                // on to GetMarble as is.
                if (!ProgressionManager.Instance.SaveData.GetMarble(GUIConfig.GUI_MARBLES_ID.IndexOf(m_caughtMarbles[marbleRewardType][i])))
                {
                    answer++;
                }
            }
            return answer;
        }
        return m_caughtMarbles[marbleRewardType].Count;
    }

    //This is called to show the popups necessary to start the game.
    void InitGame()
    {
        InitInput();
        InitUI();
    }

    //This is called when the Daily award popup is closed.
    //Initializes the game.
    void StartGame()
    {
        //Tracking
        ADMSManager.TrackAppState("marblecatch:game");
        ADMSManager.TrackEvent(59, string.Empty);

        InitFeederTube();
        InitDropperTube();
        InitCatcher();
        // The first round begins after m_roundDelay, through the DelayRound coroutine.
        NextRound();

        if (OptionsManager.Instance.MusicVolume == 0)
            m_AudioManager.MuteMusic(true);
        if (OptionsManager.Instance.SoundFX == 0)
            m_AudioManager.MuteSfx(true);
    }

    //This is called when the rounds are over.
    void EndGame()
    {
        // Reports and saves before the fade-out and the results popup, so the new-unique count is
        // taken while those marbles are still unowned.
        SaveCaughtMarbles();

        m_input.enabled = false;
        m_dropperTube.PowerDown();
        m_dropperTube.m_FadeOut = true; //fade out the new feather boss;
        StartCoroutine(DelayGameEnd());
    }

    void PauseGame()
    {
        if (PopupManager.Instance.m_ListCameraPopup.Count <= 0)
        {
            PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.PausePopupPachinko);
        }
    }

    void NextRound()
    {
        StartCoroutine(DelayRound());
    }

    //Fills the feeder tube with marbles.
    //Ties marbles with the reward that they belong to.
    //Decreases rounds left variable.
    void StartRound()
    {
        // Decremented before filling, so CheckNextRound ends the game once the round that brings
        // m_rounds to 0 has drained.
        m_rounds--;
        // Set before FillFeederTube, so an owned DLC marble is not drawn in this round.
        dlcMarblesEnabled = !ProgressionManager.Instance.SaveData.GetMarble(GUIConfig.GUI_MARBLES_ID.IndexOf(GUIConfig.PATCHINKO_EXTRA_DLC));
        FillFeederTube(DailyBonusConfig.m_marbleRewardDistributionLists);
    }

    //Goes back to the main menu.
    void Quit()
    {
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
    }

    //Wait before starting the game.
    IEnumerator DelayGameStart()
    {
        yield return new WaitForSeconds(m_gameStartDelay);
        StartGame();
    }

    //Wait before starting the next round.
    IEnumerator DelayRound()
    {
        yield return new WaitForSeconds(m_roundDelay);
        StartRound();
    }

    //Wait before going back to main menu.
    IEnumerator DelayGameEnd()
    {
        yield return new WaitForSeconds(m_gameEndDelay);
        HUDPachinko.Instance.StartFireworks();
        PlayStngPachinko();

        yield return new WaitForSeconds(m_resultsDelay);
        ShowResultPopup();
    }

    //Shows popups before giving gameplay control to the player.
    //Does the necessary initialization for this screen's audio.
    void InitUI()
    {
        // The popup calls back into this class, so the delegate must be set before any popup is
        // shown.
        DailyAwardPopupPachinko.m_NextClick = OnDailyAwardPopupComplete;
        if (!ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.Patchinko))
        {
            AnalyticsTools.SendFirstDailyGame();
            ProgressionManager.Instance.SetTutorialFlag(GameData.TutorialFlags.Patchinko);
        }
        PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.HowToPopupPachinko);
    }

    //Initializations the input object.
    void InitInput()
    {
        m_input = new DailyBonusInput();

        m_input.camera = m_mainCamera;
        m_input.CatcherTargetMove += OnCatcherTargetMove;
        m_input.CatcherTargetStop += OnCatcherTargetStop;
        m_input.m_inputCameraDepth = m_inputCameraDepth;
        m_input.enabled = false;

        //Disable main Audio Listener
        AudioListener AL = Fabric.FabricManager.Instance.gameObject.GetComponent<AudioListener>();
        if (AL != null)
            AL.enabled = false;
        m_mainCamera.gameObject.AddComponent<AudioListener>();
    }

    //Initializes the feeder tube.
    void InitFeederTube()
    {
        m_feederTube.Emptied += OnFeederTubeEmptied;
    }

    //Initializes the dropper tube.
    void InitDropperTube()
    {
        m_dropperTube.PowerUp();
    }

    //Initialized the catcher.
    void InitCatcher()
    {
        m_catcher.MarbleCaught += OnMarbleCaught;
    }

    //Fills the feeder tube.
    //It listens to when each marble is ready for setting the correct marble type and id.
    //It uses the MarbleRewardDistributions to put marbles in the feeder tube using the 'gatcha' method.
    void FillFeederTube(MarbleRewardDistributionList[] marbleRewardDistributionLists)
    {
        // Subscribed once per fill; OnFeederMarbleReady unsubscribes on the first marble, so the
        // feeder is powered once per round.
        m_feederTube.MarbleReady += OnFeederMarbleReady;
        for (int i = 0; i < marbleRewardDistributionLists.Length; i++)
        {
            MarbleRewardDistributionList mrdl = marbleRewardDistributionLists[i];
            // Refreshing picks up any entries enabled or disabled since the last round before the
            // draws use the total.
            mrdl.getTotalDistribution(true);
            for (int j = 0; j < mrdl.m_marbles; j++)
            {
                Marble marble = AddMarble();
                RandomizeMarble(marble, mrdl);
                m_feederTube.AddMarble(marble);
            }
        }
        // The marbles are added grouped by distribution list, so shuffling mixes the order before
        // they are positioned.
        m_feederTube.ShuffleMarbles();
        m_feederTube.ReadyMarbles();
    }

    //Randomizes the marble to be in one of the MarbleRewardTypes using the 'gatcha' method.
    void RandomizeMarble(Marble marble, MarbleRewardDistributionList marbleRewardDistributionList)
    {
        // Drawn from [0, total); walking the enabled weights in order, the first cumulative sum
        // above the draw wins. Example: weights 50/50 and a draw of 62 pick the second entry.
        float randomRange = Random.Range(0, marbleRewardDistributionList.getTotalDistribution());
        float distribution = 0;
        for (int i = 0; i < marbleRewardDistributionList.m_marbleRewardDistribution.Length; i++)
        {
            MarbleRewardDistribution marbleRewardDistribution = marbleRewardDistributionList.m_marbleRewardDistribution[i];
            if (marbleRewardDistribution.m_enabled)
            {
                distribution += marbleRewardDistribution.m_distribution;
                if (randomRange < distribution)
                {
                    marble.m_RewardType = marbleRewardDistribution.m_rewardType;

                    // The int overload of Random.Range excludes its maximum, so rand always falls
                    // within 0..Length-1.
                    int rand = Random.Range(0, marbleRewardDistribution.m_rewardIDs.Length);
                    if (rand == marbleRewardDistribution.m_rewardIDs.Length)
                        rand--;

                    marble.rewardId = marbleRewardDistribution.m_rewardIDs[rand];
                    break; //get out of loop
                }
            }
        }
    }

    //Decides to end the game or start a new round if the player has rounds left.
    void CheckNextRound()
    {
        // Reached only when a round has fully drained, i.e. no marbles are in play and the feeder
        // is empty.
        if (m_rounds > 0)
        {
            NextRound();
        }
        else
        {
            EndGame();
        }
    }

    //Creates a marble from the pool, add it to the marble list and to the feeder tube.
    Marble AddMarble()
    {
        m_MarblesShot++;
        // Pooled object; RemoveMarble returns it to the pool and detaches the Complete handler, so
        // it is not called twice when reused.
        Marble marble = ObjectPooler.instance.acquireByComponent(typeof(Marble)) as Marble;
        m_marbles.Add(marble);
        marble.Complete += OnMarbleComplete;
        return marble;
    }

    //Remove a marble from the marble list and frees memory from it.
    void RemoveMarble(Marble marble)
    {
        if (marble != null)
        {
            marble.Complete -= OnMarbleComplete;
            m_marbles.Remove(marble);
            ObjectPooler.instance.releaseObject(marble.gameObject);
            // The last marble leaving play is what advances the game to the next round or the end.
            if (m_marbles.Count == 0 && m_feederTube.isEmpty)
            {
                CheckNextRound();
            }
        }
    }

    //Removes all marble instances, usually before game ends.
    void RemoveAllMarbles()
    {
        // Backwards, as RemoveMarble takes each one out of m_marbles.
        for (int h = m_marbles.Count - 1; h >= 0; h--)
        {
            RemoveMarble(m_marbles[h]);
        }
    }

    //Process the caught marbles and send an analytics event.
    void SaveCaughtMarbles()
    {
        AnalyticsTools.SendDailyGameReport(TotalMarblesShot.ToString(), totalCaughtMarbles.ToString(),
            TotalBonusEarned.ToString(), GetTotalCaughtMarblesByType(MarbleRewardType.Unique, true).ToString(),
            DLCCaught.ToString());

        foreach (KeyValuePair<MarbleRewardType, List<MarbleInfo>> pair in m_caughtMarbles)
        {
            List<MarbleInfo> mri = pair.Value;
            for (int f = 0; f < mri.Count; f++)
            {
                // Writes every caught marble id, fish bonuses included, into the save's marble
                // flags.
                ProgressionManager.Instance.SaveData.SetMarble(GUIConfig.GUI_MARBLES_ID.IndexOf(mri[f]));
            }
        }
    }

    //Shows the results popup.
    void ShowResultPopup()
    {
        PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ResultPopupPachinko);
    }

    //--------------- EVENT HANDLERS ---------------

    //Just shows the daily award popup.
    void OnHowToPopupComplete()
    {
        PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.DailyAwardPopupPachinko);
    }

    //Shows the countdown and after the game is started.
    void OnDailyAwardPopupComplete()
    {
        HUDPachinko.Instance.mContent.gameObject.SetLayerRecursively((int)GUIConfig.GUI_LAYER.HUD);
        HUDPachinko.Instance.StartCountdown();
        HUDPachinko.Instance.m_CountdownCallback = OnCountDownComplete;
    }

    void OnCountDownComplete()
    {
        m_input.enabled = true;
        // The play is recorded when the countdown ends, before any round starts, so quitting
        // mid-game still counts as played.
        ProgressionManager.Instance.SaveData.SetMiniGamePlayed();
        // The days played in a row, today's included, pick the entry, clamped to the table; e.g. a
        // 5th day with 3 entries uses m_rounds[2] = 3.
        m_rounds = DailyBonusConfig.m_rounds[Mathf.Clamp(ProgressionManager.Instance.SaveData.GetConsecutivePlay() - 1, 0,
            DailyBonusConfig.m_rounds.Length - 1)];
        StartCoroutine(DelayGameStart());
    }

    //Listens to one event for when the feeder tube can start feeding marbles to the dropper tube.
    void OnFeederMarbleReady(Marble marble)
    {
        m_feederTube.MarbleReady -= OnFeederMarbleReady;
        if (!m_feederTube.isPowered)
        {
            m_feederTube.PowerUp();
        }
    }

    //Stops the feeder tube mechanism when all the marbles are dispensed.
    void OnFeederTubeEmptied()
    {
        m_feederTube.PowerDown();
    }

    //Moves the catcher to the target position and send it to Catcher when it changes.
    void OnCatcherTargetMove(float target)
    {
        m_catcher.target = target;
        m_catcher.followTarget = true;
    }

    //Sends event to Catcher to stop the movement of the catcher.
    void OnCatcherTargetStop()
    {
        m_catcher.followTarget = false;
    }

    //Removes marble from marble list after a marble falls off the catcher.
    void OnMarbleComplete(Marble marble)
    {
        RemoveMarble(marble);
    }

    //Sends the marble to inventory.
    void OnMarbleCaught(Marble marble)
    {
        if (marble.m_RewardType == MarbleRewardType.DLC)
            m_DLCCaught = true;

        // The reward type must be one of the keys added in Awake.
        m_caughtMarbles[marble.m_RewardType].Add(marble.rewardId);
        HUDPachinko.Instance.MarblesCount = totalCaughtMarbles;
        // Once disposed, the marble presumably raises Complete, which removes it through
        // OnMarbleComplete.
        marble.dispose();
    }

	private void PlayStngPachinko()
	{
		m_AudioManager.StopMusic();
		m_AudioManager.PlaySFX_2D( FabricManagerExt.SoundEvent.stng_gf_win, 0 );
		m_AudioManager.PlaySFX_2D( FabricManagerExt.SoundEvent.rs_gf_cheer, 0 );

	}
}
