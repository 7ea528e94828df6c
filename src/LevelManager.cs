/*
 * Runs one level's lifecycle as a per-scene singleton. Awake claims the static instance, spawns
 * the collectable manager and subscribes to the unlock-screen message. Start then builds the HUD,
 * a three-state machine and the progression data. Each frame Update drives the state machine and
 * ticks the HUD only while no popup camera is open, the intro has finished, the end point is not
 * reached and the player has moved. The unlock-screen message moves the machine to Game, Win and
 * Lose store the result and switch to Outro, and Pause and Resume save and restore input.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

public class LevelManager : BaseManager
{
	/// <summary>
	/// Cast to int as state ids. Intro is entered from InitStates, Game from the unlock-screen
	/// message, and Outro from Win or Lose.
	/// </summary>
	public enum States
	{
		Intro,
		Game,
		Outro
	}

	public HUDGameScreen m_RefHudGameScreen;
	public CollectableManager m_RefCollectableManager;

	[HideInInspector]
	public bool	m_InputWhenPaused	= true;
	[HideInInspector]
	public bool m_introSequenceFinished;
	[HideInInspector]
	public bool m_IsLevelStarted;
	[HideInInspector]
	public bool m_PlayerFirstMove = false;
	
	bool	m_CanUpdateHUD;
	bool	m_Paused;
	CollectableManager m_CollectableManager;
	
	HUDGameScreen 	m_HudGameScreen;
	StateMachine	m_SM;

	/// <summary>
	/// Holds the first LevelManager to run Awake. A later one destroys its own GameObject.
	/// </summary>
	static LevelManager m_Instance;

	int m_AmountOfInteractions;
	public int AmontOfInteractions
	{
		get {return m_AmountOfInteractions;}
		set {m_AmountOfInteractions = value;}
	}

	public static LevelManager Instance
	{
		get
		{
			return m_Instance;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clears the static reference only when this object owns it, so destroying a duplicate
		// leaves the live instance in place.
		if(m_Instance == this)
		{
			m_Instance = null;
		}

		if(m_SM != null)
		{
			m_SM.Destroy();
		}
		m_SM = null;
	

		// The listener is removed only when the message has an entry in the event table.
		if(Messenger.eventTable.ContainsKey(ApplicationConfig.MESSAGE.UnlockScreen.ToString()))
		{
			Messenger.RemoveListener(ApplicationConfig.MESSAGE.UnlockScreen.ToString(), OnTransitionOut);
		}
	}

	protected override void Awake()
	{
		base.Awake();

		if(m_Instance == null)
		{
			m_Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}

		if(OptionsManager.Instance != null)
		{
			OptionsManager.Instance.ResetVolume();
		}

		m_CollectableManager = Instantiate(m_RefCollectableManager) as CollectableManager;
			
		Messenger.AddListener(ApplicationConfig.MESSAGE.UnlockScreen.ToString(), OnTransitionOut);
	}

	void Start()
	{
		InitHud();
		InitStates();
		InitLevel();
		m_IsLevelStarted = false;
	}

	void Update()
	{
		if(m_SM != null)
		{
			m_SM.OnUpdate();
		}

		// The HUD ticks with scaled delta time only when all six conditions hold. A single open
		// popup camera freezes it.
		if(m_CanUpdateHUD && PopupManager.Instance != null && PopupManager.Instance.m_ListCameraPopup.Count == 0 && m_introSequenceFinished && !RefManager.Instance.IsEndPointReached() && m_PlayerFirstMove)
		{
			m_HudGameScreen.DelegatedUpdate(Time.deltaTime);
		}
	}

	void State_intro_update()
	{

	}

	void State_game_update()
	{
		// While paused, no new tracking starts, and any touch tracking in progress is ended.
		if(!IsPaused)
		{
			if(!m_PlayerFirstMove)
			{
				m_PlayerFirstMove = RefManager.Instance.m_Player.IsMoving();
			}

			///////////////////////////////////////////
			///		ADMS Tracking touch				///
			///////////////////////////////////////////

			if(Input.touchCount > 0)
			{
				if(!ADMSManager.IsTrackingTouch())
				{
					
					// The level's localized name has its spaces removed and is lower-cased. For
					// example, "Deep Sea" becomes "deepsea" and is sent as "prop54=deepsea".
					string l_LevelName = LocalizationManager.Instance.GetString(GameConfig.m_PACK_LIST[ProgressionManager.Instance.CurrentPack].m_tabLevel[ProgressionManager.Instance.CurrentLevel].m_idLocLevelName);
					l_LevelName = l_LevelName.Replace(" ", string.Empty).ToLower();

					string l_MsgTouch   = "prop54=" + l_LevelName;
					
					ADMSManager.StartTrackTouch(l_MsgTouch);
				}
				ADMSManager.UpdateTrackTouch();
			}
			else if(ADMSManager.IsTrackingTouch())
			{
				ADMSManager.EndTrackTouch();
			}
		}
		else
		{
			if(ADMSManager.IsTrackingTouch())
			{
				ADMSManager.EndTrackTouch();
			}
		}
	}
	
	void State_outro_load()
	{

	}

	public void Pause()
	{
		m_Paused = true;
		// Captures the current input state before disabling it, so Resume restores it rather than
		// forcing input on.
		m_InputWhenPaused = InputManager.Instance.InputEnable; ;
		InputManager.Instance.InputEnable = false;
	}
	
	public void Resume()
	{
		m_Paused = false;
		// Input is reset before it is re-enabled.
		InputManager.Instance.ResetInput();
		InputManager.Instance.InputEnable = m_InputWhenPaused;
		// A dialog started during the pause was kept waiting: it opens now.
		if (DialogManager.Instance.GetState == DialogManager.DialogManagerState.Active && !DialogManager.Instance.gameObject.activeSelf)
		{
			DialogManager.Instance.SetState(DialogManager.DialogManagerState.Active, true);
		}
	}

	public void ApplyTimeScale(float i_TimeScale)
	{
		Time.timeScale = i_TimeScale;
	}
	
	public void Win()
	{
		ProgressionManager.Instance.m_LevelCompleted = true;
		m_SM.SetState((int) States.Outro, false);
	}
	
	public void Lose()
	{
		ProgressionManager.Instance.m_LevelCompleted = false;
		m_SM.SetState((int) States.Outro, false);
	}

	/// <summary>
	/// Listener for the unlock-screen message. It moves to Game from whatever the current state is.
	/// </summary>
	void OnTransitionOut()
	{
		if(m_SM != null)
		{
			m_SM.SetState((int) States.Game, false);
		}
	}

	void InitHud()
	{
		m_HudGameScreen = Instantiate(m_RefHudGameScreen) as HUDGameScreen;
		m_HudGameScreen.Init();
		m_CanUpdateHUD	= true;

		// The new HUD's camera becomes the first UI camera.
		UIManager.instance.uiCameras[0].camera = m_HudGameScreen.mCamera;

		// The HUD is placed at x 1000 with its visuals hidden until EnableHud or another caller
		// shows it.
		m_HudGameScreen.transform.position = new Vector3(1000, 0, 0);
		m_HudGameScreen.EnableHUDVisual = false;

	}
	
	void InitStates()
	{
		m_SM = new StateMachine();

		m_SM.AddState( (int) States.Intro );
		m_SM.AddState( (int) States.Game );
		m_SM.AddState( (int) States.Outro );
		
		m_SM.AddCallback( (int) States.Intro, 	StateMachine.callback_update, 			State_intro_update );
		m_SM.AddCallback( (int) States.Game, 	StateMachine.callback_update, 			State_game_update );		
		m_SM.AddCallback( (int) States.Outro, 	StateMachine.callback_state_load, 		State_outro_load );
		
		m_SM.SetState( (int) States.Intro, false );		
	}
	
	void InitLevel()
	{
		if(ProgressionManager.Instance != null)
		{
			ProgressionManager.Instance.Init();
		}		
	}

	public void StartLevel()
	{
		m_IsLevelStarted = true;
		// Both numbers are 1-based. With pack 1, level 12 and a PACK_LENGTH of 10, this sends
		// "play:level2:sublevel3".
		ADMSManager.TrackAppState("play:level"+ (ProgressionManager.Instance.CurrentPack+1) +":sublevel"+ (ProgressionManager.Instance.CurrentLevel%GameConfig.m_PACK_LENGTH+1));

		CheckTutorialStatus();

		AnalyticsTools.SendLevelStarted();
	}
			
	public void EndLevel(float endTimer)
	{
		Pause();
		DialogManager.Instance.SetState(DialogManager.DialogManagerState.Inactive, true);
		HUDGameScreen.Instance.EnableHUDVisual = false;
		// DoEndLevel is called by name after endTimer seconds, so renaming it breaks this call
		// without any compile error.
		this.Invoke("DoEndLevel", endTimer);
	}
	
	private void DoEndLevel()
	{
		// The end popup is skipped if a popup camera is already open when the timer fires.
		if(PopupManager.Instance.m_ListCameraPopup.Count <= 0)
		{
			PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.EndLevelPopup);
		}
	}	

	public void EnableHud(bool i_Statut)
	{
		// Runs as a coroutine so a call made before InitHud can wait for the HUD to exist.
		StartCoroutine(WaitingForInstantiate(i_Statut));
	}

	IEnumerator WaitingForInstantiate(bool i_Statut)
	{
		if(m_HudGameScreen != null)
		{
			m_HudGameScreen.EnableHUDVisual	= i_Statut;
		}
		else
		{
			// Each yield waits one frame, so this allows up to 60 frames.
			int l_TimeOut = 60;

			while(m_HudGameScreen == null && l_TimeOut > 0)
			{
				l_TimeOut--;
				yield return 0;
			}
			
			if(l_TimeOut <= 0)
			{
				Debug.LogError("(LevelManager) HUD is not correctly instantied !", this);
			}
			else
			{
				m_HudGameScreen.EnableHUDVisual	= i_Statut;
			}
		}
	}
	
	void CheckTutorialStatus()
	{
		LevelData l_Data = ProgressionManager.Instance.GetCurrentLevel();
		
		if(l_Data != null)
		{
			// Flattens the level into a global index, then shows one tutorial per index (0, 1, 3
			// or 8) unless its flag is already set. With a PACK_LENGTH of 10, pack 0 level 3 gives
			// 3, the toy robot help, while pack 1 level 0 gives 10 and shows nothing.
			int l_RunningLevelIndex = (int)l_Data.m_LevelNumber + (ProgressionManager.Instance.CurrentPack * (int)GameConfig.m_PACK_LENGTH);
			
			switch(l_RunningLevelIndex)
			{
			case 0:
				if(!ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.DrawAPath))
				{
					HelpPopup.showTutorial(GUIConfig.HELP_INDEX.MOVING, GameData.TutorialFlags.DrawAPath);
				}
				break;
			case 1:
				if(!ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.SchoolOfFish))
				{
					HelpPopup.showTutorial(GUIConfig.HELP_INDEX.SCHOOL_OF_GOLDFISH, GameData.TutorialFlags.SchoolOfFish);
				}
				break;
			case 3:
				if(!ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.ToyRobot))
				{
					HelpPopup.showTutorial(GUIConfig.HELP_INDEX.TOY_ROBOTS_0, GameData.TutorialFlags.ToyRobot, 2, new int[]{7,8});
				}
				break;
			case 8:
				if(!ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.PressurePlate))
				{
					HelpPopup.showTutorial(GUIConfig.HELP_INDEX.PRESSURE_PLATE, GameData.TutorialFlags.PressurePlate);
				}
				break;
			default:
				break;
			}
		}
	}

	public bool IsPaused
	{
		get {return m_Paused;}
	}
	
	public bool CanUpdateHUD
	{
		get {return m_CanUpdateHUD;}
		set {m_CanUpdateHUD = value;}
	}

	public GameObject HudScreen
	{
		get
		{
			return m_HudGameScreen.gameObject;
		}
	}

	public CollectableManager CollectableManager
	{
		get
		{
			// Reads the component from the copy instantiated in Awake, not from the prefab
			// reference.
			return m_CollectableManager.GetComponent<CollectableManager>();
		}
	}
}
