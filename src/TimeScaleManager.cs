/*
 * Singleton that changes Time.timeScale and later restores it. The restore happens either on
 * ResetTimeScale or, for the timed overload, in Update once the real-time deadline passes.
 */
using UnityEngine;

public class TimeScaleManager : BaseManager
{
	private static TimeScaleManager m_Instance;
	public static TimeScaleManager Instance
	{
		get
		{
			return m_Instance;
		}
	}
		
	private float m_StopTime = 0f;
	private bool m_InUse = false;
	public bool InUse
	{
		get
		{
			return m_InUse;
		}
	}
	private float m_EndScale = 1f;
	private float m_StartScale = 1f;
	
	protected override void OnDestroy()
	{
		if(m_Instance == this)
		{
			m_Instance = null;
		}
	}
	
	#region "_Project_/Scripts/Managers/TimeScaleManager.cs"
	protected override void Awake()
	{
		if(m_Instance == null)
		{
			m_Instance = this;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	#endregion
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(m_InUse && m_StopTime > 0f && Time.realtimeSinceStartup >= m_StopTime)
		{
			ResetTimeScale(); 
		}
	}
	
	public void ResetTimeScale()
	{
		if(m_InUse)
		{
			m_InUse = false;	
			m_StopTime = 0f;
			Time.timeScale = m_StartScale;
			Time.fixedDeltaTime = 0.01f * Time.timeScale; 
		}
	}
	
	public void ApplyTimeScale(float i_TimeScale)
	{
		if(!m_InUse)
		{
			// Only the first apply records the scale to restore, so 1, then 0.5, then 0.2 still
			// returns to 1 on reset.
			m_StartScale = Time.timeScale;
		}
		
		// Clears any earlier deadline, so an untimed apply lasts until ResetTimeScale.
		m_StopTime = 0f;
		
		m_EndScale = i_TimeScale;
		
		Time.timeScale = m_EndScale;
		// Scaling the step with timeScale keeps physics at 100 steps per real second; at 0.5 the
		// step is 0.005.
		Time.fixedDeltaTime = 0.01f * Time.timeScale;
		m_InUse = true; 
	}
	
	public void ApplyTimeScale(float i_TimeScale, float i_Duration)
	{   		
		ApplyTimeScale(i_TimeScale);
		
		// Real time, so a scale of zero or near it still ends when asked.
		m_StopTime = Mathf.Max(Time.realtimeSinceStartup + i_Duration, m_StopTime);
	}
}
