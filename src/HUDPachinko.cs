using UnityEngine;

using System.Collections;

/// <summary>
/// The HUD of the daily bonus mini-game (a view with its own camera): the countdown before the
/// rounds, the caught-marble count and the fireworks at the end. The mini-game's level makes it
/// from its view the first time Instance is asked for; it goes with the level.
/// </summary>
public class HUDPachinko : AbstractMoveButtonScreen
{
	private static string s_ViewPath = "GUI/HUDPachinko";

	#region Variables
	private static HUDPachinko m_Instance;

	#region DESIGNER CODE
	public SpriteText m_CountdownText;
	public SpriteText m_MarblesCountText;
	public GameObject m_Fireworks;
	#endregion DESIGNER CODE

	/// <summary>
	/// The countdown shows m_CountdownFrom down to 1, m_CountdownStep seconds each.
	/// </summary>
	public int m_CountdownFrom = 3;
	public float m_CountdownStep = 1f;

	/// <summary>
	/// Called once the countdown has ended.
	/// </summary>
	public Callback m_CountdownCallback;
	#endregion

	public static HUDPachinko Instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject l_Hud = Instantiate(Resources.Load(s_ViewPath, typeof(GameObject))) as GameObject;
				l_Hud.name = "HUDPachinko";
				m_Instance = l_Hud.GetComponent<HUDPachinko>();
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// The number of marbles caught, as shown.
	/// </summary>
	public int MarblesCount
	{
		set
		{
			m_MarblesCountText.Text = value.ToString();
		}
	}

	#region Unity Methods
	void Awake()
	{
		m_Instance = this;
		m_CountdownText.gameObject.SetActive(false);
		m_Fireworks.SetActive(false);
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}
	#endregion

	public void StartCountdown()
	{
		StartCoroutine(Countdown());
	}

	private IEnumerator Countdown()
	{
		m_CountdownText.gameObject.SetActive(true);
		for (int i = m_CountdownFrom; i > 0; --i)
		{
			m_CountdownText.Text = i.ToString();
			yield return new WaitForSeconds(m_CountdownStep);
		}
		m_CountdownText.gameObject.SetActive(false);

		if (m_CountdownCallback != null)
		{
			m_CountdownCallback();
		}
	}

	public void StartFireworks()
	{
		m_Fireworks.SetActive(true);
	}
}
