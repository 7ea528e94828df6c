using UnityEngine;

/// <summary>
/// The HUD of a level (an EZGUI screen with its own camera): the clock, the goldfish, extra fish
/// and collectable counts, the extra button (a bonus goldfish from the stock) and the pause button;
/// it holds the interaction popup and the player marker. LevelManager creates it, calls Init and
/// then ticks the clock through DelegatedUpdate.
/// </summary>
public class HUDGameScreen : UIScreen
{
	#region Variables
	public InteractionPopup m_InteractivePopup;
	public PlayerMarker m_PlayerMarker;

	public SpriteText m_ClockText;
	public FishCount m_FishCount;
	public FishCount m_ExtraCount;
	public FishCount m_CollectableCount;

	public UIButton m_ExtraButton;
	/// <summary>Shown while the extra button is highlighted (too few fish for an object).</summary>
	public GameObject m_ExtraButtonHighlight;
	/// <summary>How long the extra button stays off after a dialog was closed.</summary>
	public float m_ExtraButtonDelay = 0.5f;

	private float m_LevelTime;
	private bool m_IsClockPaused;
	private bool m_IsVisualEnabled = true;
	private int m_CollectableCountValue;
	private bool m_WaitBeforeActivateExtraBtn;
	private float m_ExtraButtonTimer;

	static HUDGameScreen m_Instance;
	#endregion

	public static HUDGameScreen Instance
	{
		get { return m_Instance; }
	}

	#region Unity Methods
	protected override void Awake()
	{
		m_Instance = this;

		base.Awake();
	}

	protected override void Update()
	{
		base.Update();

		if(m_WaitBeforeActivateExtraBtn)
		{
			m_ExtraButtonTimer -= Time.deltaTime;
			if(m_ExtraButtonTimer <= 0f)
			{
				m_WaitBeforeActivateExtraBtn = false;
				ActiveExtraButton = true;
			}
		}
	}

	protected override void OnDestroy()
	{
		if(m_Instance == this)
		{
			m_Instance = null;
		}

		base.OnDestroy();
	}
	#endregion

	#region Level
	/// <summary>A new level: the clock at zero and running, the counts at zero.</summary>
	public void Init()
	{
		m_LevelTime = 0f;
		m_IsClockPaused = false;
		UpdateClock();
		CurrentFishCount = 0;
		CurrentCollectableCount = 0;
		StopHighlightExtraButton();
	}

	/// <summary>One frame of play: the clock runs unless paused.</summary>
	public void DelegatedUpdate(float i_DeltaTime)
	{
		if(!m_IsClockPaused)
		{
			m_LevelTime += i_DeltaTime;
			UpdateClock();
		}
	}

	/// <summary>The time played in the level, in seconds.</summary>
	public float LevelTime
	{
		get { return m_LevelTime; }
	}

	public bool IsClockPaused
	{
		get { return m_IsClockPaused; }
		set { m_IsClockPaused = value; }
	}

	private void UpdateClock()
	{
		if(m_ClockText != null)
		{
			int l_Seconds = (int)m_LevelTime;
			m_ClockText.Text = (l_Seconds / 60) + ":" + (l_Seconds % 60).ToString("00");
		}
	}
	#endregion

	#region Counts
	public int CurrentFishCount
	{
		set
		{
			if(m_FishCount != null)
			{
				m_FishCount.SetFishValue(value);
			}
		}
	}

	/// <summary>The bonus goldfish left in the stock (shown on the extra button).</summary>
	public int CurrentExtraCount
	{
		set
		{
			if(m_ExtraCount != null)
			{
				m_ExtraCount.SetFishValue(value);
			}
		}
	}

	public int CurrentCollectableCount
	{
		get { return m_CollectableCountValue; }
		set
		{
			m_CollectableCountValue = value;
			if(m_CollectableCount != null)
			{
				m_CollectableCount.SetFishValue(value);
			}
		}
	}
	#endregion

	#region Visual
	/// <summary>Shows or hides the HUD's controls (the clock, the counts, the buttons).</summary>
	public bool EnableHUDVisual
	{
		set
		{
			m_IsVisualEnabled = value;
			if(mContent != null)
			{
				mContent.gameObject.SetActive(value);
			}
		}
	}

	public bool IsHUDVisualEnable
	{
		get { return m_IsVisualEnabled; }
	}
	#endregion

	#region Extra button
	public bool ActiveExtraButton
	{
		set
		{
			if(m_ExtraButton != null && !(value && m_WaitBeforeActivateExtraBtn))
			{
				m_ExtraButton.gameObject.SetActive(value);
			}
		}
	}

	/// <summary>The extra button stays off a moment (the tap that closed a dialog is over).</summary>
	public bool WaitBeforeActivateExtraBtn
	{
		set
		{
			m_WaitBeforeActivateExtraBtn = value;
			m_ExtraButtonTimer = m_ExtraButtonDelay;
		}
	}

	public void HighlightExtraButton()
	{
		if(m_ExtraButtonHighlight != null)
		{
			m_ExtraButtonHighlight.SetActive(true);
		}
	}

	public void StopHighlightExtraButton()
	{
		if(m_ExtraButtonHighlight != null)
		{
			m_ExtraButtonHighlight.SetActive(false);
		}
	}
	#endregion

	#region GENERATED ON-CLICK EVENT
	/// <summary>A bonus goldfish from the stock joins the level.</summary>
	public void Button_Extra_OnClick()
	{
		PlayButtonSfx();
		StopHighlightExtraButton();
		GoldfishManager.Instance.SpawnBonusGoldfish();
	}

	public void Button_Pause_OnClick()
	{
		PlayButtonSfx();
		if(PopupManager.Instance.m_ListCameraPopup.Count == 0)
		{
			PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.PausePopup);
		}
	}
	#endregion
}
