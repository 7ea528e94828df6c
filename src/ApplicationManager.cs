using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The application: created once and kept across loads, it creates the game's global managers,
/// shows the main menu once the profile has loaded the progress, then moves between the screens
/// (views under ApplicationConfig.SCREEN_PATH) and the levels.
/// </summary>
public class ApplicationManager : MonoBehaviour
{
	#region ScreenStateMachine
	/// <summary>
	/// The states a popup or a screen goes through; entering a state calls what was added for it.
	/// </summary>
	public class ScreenStateMachine
	{
		public enum STATE
		{
			Intro,
			Out
		}

		private Dictionary<STATE, Callback> m_EnterCallbacks = new Dictionary<STATE, Callback>();
		private bool m_HasState = false;
		private STATE m_State;

		public void AddStateEnter(STATE i_State, Callback i_Callback)
		{
			m_EnterCallbacks[i_State] = i_Callback;
		}

		/// <summary>
		/// Enters i_State; the state already entered is entered again only when forced.
		/// </summary>
		public void SetState(STATE i_State, bool i_Force)
		{
			if (m_HasState && m_State == i_State && !i_Force)
			{
				return;
			}

			m_HasState = true;
			m_State = i_State;

			Callback l_Enter;
			if (m_EnterCallbacks.TryGetValue(i_State, out l_Enter))
			{
				l_Enter();
			}
		}
	}
	#endregion

	#region Variables
	static ApplicationManager m_Instance;

	public bool m_CheatMode = false;

	/// <summary>
	/// True when the level being played was loaded again over itself (a restart).
	/// </summary>
	[HideInInspector]
	public bool m_restartLevel = false;

	private bool m_ProfileLoaded = false;
	private ApplicationConfig.SCREEN m_CurrentScreen = ApplicationConfig.SCREEN.MainMenuScreen;
	private ApplicationConfig.SCREEN m_PreviousScreen = ApplicationConfig.SCREEN.MainMenuScreen;
	private UIScreen m_CurrentScreenUI;
	private Dictionary<ApplicationConfig.SCREEN, UIScreen> m_Screens = new Dictionary<ApplicationConfig.SCREEN, UIScreen>();

	private bool m_HasPendingScreen = false;
	private ApplicationConfig.SCREEN m_PendingScreen;
	#endregion

	#region Accessors
	public static ApplicationManager Instance
	{
		get { return m_Instance; }
	}

	/// <summary>
	/// The screen last shown (or being shown once the menu scene has loaded).
	/// </summary>
	public ApplicationConfig.SCREEN CurrentScreen
	{
		get { return m_HasPendingScreen ? m_PendingScreen : m_CurrentScreen; }
	}

	/// <summary>
	/// A level's scene is loaded (the boot scene and the menu scene are not levels).
	/// </summary>
	private bool IsLevelLoaded
	{
		get { return Application.loadedLevelName != string.Empty && Application.loadedLevelName != ApplicationConfig.MENU_LEVEL; }
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		m_Instance = this;
		DontDestroyOnLoad(gameObject);

		CreateManagers();
	}

	/// <summary>
	/// The profile is loaded once every manager is awake; ProgressionManager gets its progress when
	/// it registers (its Start).
	/// </summary>
	void Start()
	{
		ProfileManager.Instance.LoadGame();
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	void Update()
	{
		// The main menu is shown once the progress is loaded.
		if (!m_ProfileLoaded && ProgressionManager.Instance != null && ProgressionManager.Instance.SaveData != null)
		{
			m_ProfileLoaded = true;
			GameData l_Progress = ProgressionManager.Instance.SaveData;
			Debug.Log("Progress loaded: " + l_Progress.m_packDataList.Count + " packs (" + l_Progress.m_packDataList.FindAll(p => p.m_Unlocked).Count + " unlocked), " + l_Progress.m_QtyGoldfish + " goldfish");
			LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
		}

		// From a screen whose view the game does not hold, the back key goes to the main menu.
		if (m_ProfileLoaded && m_CurrentScreenUI == null && !m_HasPendingScreen && !IsLevelLoaded && Input.GetKeyDown(KeyCode.Escape))
		{
			LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
		}
	}

	void OnLevelWasLoaded(int i_Level)
	{
		if (m_HasPendingScreen)
		{
			m_HasPendingScreen = false;
			ShowScreen(m_PendingScreen);
		}
	}
	#endregion

	#region Managers
	/// <summary>
	/// Each global manager on its own GameObject, kept across loads. The audio comes first, as the
	/// options apply to it.
	/// </summary>
	void CreateManagers()
	{
		CreateManager<FabricManagerExt>();
		CreateManager<OptionsManager>();
		CreateManager<ProfileManager>();
		CreateManager<ProgressionManager>();
		CreateManager<LocalizationManager>();
		CreateManager<ResourcesManager>();
		CreateManager<UIManager>();
		CreateManager<InputManager>();
		CreateManager<PopupManager>();
		CreateManager<QualityManager>();
		CreateManager<TimeScaleManager>();
		CreateManager<OrientationManager>();

		// The purchase manager comes with its store settings (SKU lists, billing keys) in its view.
		GameObject l_Purchase = Instantiate(Resources.Load(ApplicationConfig.PURCHASE_MANAGER_PATH, typeof(GameObject))) as GameObject;
		l_Purchase.name = "PurchaseManager";
		DontDestroyOnLoad(l_Purchase);
		Debug.Log("Manager started: PurchaseManager");
	}

	T CreateManager<T>() where T : Component
	{
		GameObject l_Manager = new GameObject(typeof(T).Name);
		DontDestroyOnLoad(l_Manager);
		T l_Component = l_Manager.AddComponent<T>();
		Debug.Log("Manager started: " + typeof(T).Name);
		return l_Component;
	}
	#endregion

	#region Screens and Levels
	/// <summary>
	/// Hides the current screen and shows i_Screen. From inside a level the menu scene is loaded
	/// first, and the screen shown once it is there.
	/// </summary>
	public void LoadScreen(ApplicationConfig.SCREEN i_Screen)
	{
		if (IsLevelLoaded)
		{
			m_PendingScreen = i_Screen;
			m_HasPendingScreen = true;
			m_restartLevel = false;
			LoadScene(ApplicationConfig.MENU_LEVEL);
			return;
		}

		ShowScreen(i_Screen);
	}

	public void LoadPreviousScreen()
	{
		LoadScreen(m_PreviousScreen);
	}

	/// <summary>
	/// Leaves the current screen for the level, through the loading screen (which plays the video
	/// LoadingScreen.s_VideoName when s_VideoSpecialCase is set).
	/// </summary>
	public void LoadLevel(string i_LevelName)
	{
		// Loading the level already loaded is a restart.
		m_restartLevel = (i_LevelName == Application.loadedLevelName);
		m_HasPendingScreen = false;

		HideCurrentScreen();
		LoadScene(i_LevelName);
	}

	void LoadScene(string i_SceneName)
	{
		GameObject l_Loading = Instantiate(Resources.Load(ApplicationConfig.LOADING_SCREEN_PATH, typeof(GameObject))) as GameObject;
		l_Loading.name = "LoadingScreen";
		DontDestroyOnLoad(l_Loading);

		Application.LoadLevel(i_SceneName);
	}

	void ShowScreen(ApplicationConfig.SCREEN i_Screen)
	{
		HideCurrentScreen();

		m_PreviousScreen = m_CurrentScreen;
		m_CurrentScreen = i_Screen;

		// A screen whose view the game does not hold is only logged.
		Debug.Log("Screen shown: " + i_Screen);
		m_CurrentScreenUI = GetScreen(i_Screen);
		if (m_CurrentScreenUI != null)
		{
			m_CurrentScreenUI.ShowScreen();
		}
	}

	void HideCurrentScreen()
	{
		if (m_CurrentScreenUI != null)
		{
			m_CurrentScreenUI.HideScreen();
		}
		m_CurrentScreenUI = null;
	}

	/// <summary>
	/// The screen's instance, made from its view the first time it is shown in the scene and
	/// kept for the next shows.
	/// </summary>
	UIScreen GetScreen(ApplicationConfig.SCREEN i_Screen)
	{
		UIScreen l_Screen;
		if (m_Screens.TryGetValue(i_Screen, out l_Screen) && l_Screen != null)
		{
			return l_Screen;
		}

		GameObject l_View = Resources.Load(ApplicationConfig.SCREEN_PATH + i_Screen.ToString(), typeof(GameObject)) as GameObject;
		if (l_View == null)
		{
			return null;
		}

		GameObject l_Object = Instantiate(l_View) as GameObject;
		l_Object.name = i_Screen.ToString();
		l_Screen = l_Object.GetComponent<UIScreen>();
		m_Screens[i_Screen] = l_Screen;
		return l_Screen;
	}
	#endregion
}
