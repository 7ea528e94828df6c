using System;

/// <summary>
/// One conversation (a walkie-talkie's): the lines of the lone speaker (Brooke or Gilbert) and the
/// answers of the fish played, each line a localization key. The lines alternate, from the lone
/// speaker first unless m_StartWithLoneSpeaker is off; a monolog has the lone speaker's lines only.
/// </summary>
[Serializable]
public class Dialog
{
	/// <summary>An answer, with a key for each playable fish (indexed by Player.PlayerType).</summary>
	[Serializable]
	public class PlayableLine
	{
		public string[] m_Keys = new string[0];
	}

	/// <summary>A tutorial dialog is not shown again in a level already done.</summary>
	public bool m_IsTutorial;
	public bool m_StartWithLoneSpeaker = true;
	public bool m_IsAMonolog;

	public string[] m_LoneSpeakerLines = new string[0];
	public PlayableLine[] m_PlayableLines = new PlayableLine[0];

	/// <summary>The number of lines the dialog shows.</summary>
	public int TextLength
	{
		get { return m_IsAMonolog ? m_LoneSpeakerLines.Length : m_LoneSpeakerLines.Length + m_PlayableLines.Length; }
	}

	/// <summary>The key of the lone speaker's line i_Index; empty when there is none.</summary>
	public string GetLoneSpeakerDialog(int i_Index)
	{
		if(i_Index < 0 || i_Index >= m_LoneSpeakerLines.Length || m_LoneSpeakerLines[i_Index] == null)
		{
			return string.Empty;
		}
		return m_LoneSpeakerLines[i_Index];
	}

	/// <summary>The key of the answer i_Index for that fish; empty when there is none.</summary>
	public string GetPlayableSpeakersDialog(int i_Index, Player.PlayerType i_Type)
	{
		if(i_Index < 0 || i_Index >= m_PlayableLines.Length)
		{
			return string.Empty;
		}
		string[] l_Keys = m_PlayableLines[i_Index].m_Keys;
		if((int)i_Type >= l_Keys.Length || l_Keys[(int)i_Type] == null)
		{
			return string.Empty;
		}
		return l_Keys[(int)i_Type];
	}
}
