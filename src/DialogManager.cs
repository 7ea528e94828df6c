/*
 * Shows a scripted conversation one line at a time in a single speech bubble, moving it between
 * the CPU side, the player side or the center, as a scene-wide singleton. StartDialog stores a
 * Dialog and switches to Active, and EnterState then sets the time scale to zero, hides the HUD,
 * picks the faces and shows the first line through NextDialog. Each NextDialog call moves the
 * bubble and tail, fetches the next localized line and counts down the lines left, which decides
 * whether the Next button stays visible. Once that button is hidden, NextDialogClick closes the
 * dialog through Skip_OnClick, returning to Inactive, which restores the HUD and time scale.
 * OnEnable and OnDisable undo outside changes to the GameObject's active flag so it keeps matching
 * the state.
 */
using System;
using UnityEngine;
using System.Collections;


public class DialogManager : MonoBehaviour
{
    #region SerializeFields

    public SpriteText m_Text;

    // Dialog Bubble
    public PackedSprite m_DialogBubble;
    public UnityEngine.Transform m_CenterDialogPos;

    // Dialog Queue Sprite
    public PackedSprite m_LeftDialogQueueBubble;
    public PackedSprite m_RightDialogQueueBubble;

    [Serializable]
    public class DialogBubble
    {
        public UnityEngine.Transform m_BubblePos;
        public PackedSprite[] m_Faces = new PackedSprite[0];

        /// <summary>
        /// Turns on only the face whose array index equals the player type's integer value. A type
        /// whose value matches no index, such as Count when there are no more faces than that
        /// value, hides every face.
        /// </summary>
        public void SetVisual(Player.PlayerType i_PlayerType)
        {
            int l_Length = m_Faces.Length;
            for (int l_I = 0; l_I < l_Length; ++l_I)
            {
                m_Faces[l_I].gameObject.SetActive(l_I == (int)i_PlayerType);
            }
        }

    }

    // Dialog Bubble
    public DialogBubble m_PlayerBubble;
    public DialogBubble m_CPUBubble;

    public UIButton m_NextButton;

    #endregion SerializeFields

    #region MemberFields

    private bool m_IsLonerSpeaking = true;

    /// <summary>
    /// Seconds the Active state waits before UpdateState advances to the next line on its own.
    /// </summary>
    public float m_AutoSkipTime = 5f;

    private Dialog m_CurrentDialog;

    /// <summary>
    /// Places the bubble from m_IsLonerSpeaking as it currently stands. After NextDialog shows a
    /// line, that flag already names the next speaker. Only a true value repositions the bubble.
    /// </summary>
    public bool IsEnable
    {
        set
        {
            Instance.gameObject.SetActive(value);
            if (value)
            {
                // Change dialog bubble position
                if (!m_IsAMonolog)
                {
                    if (m_IsLonerSpeaking)
                    {
                        m_DialogBubble.gameObject.transform.position = m_CPUBubble.m_BubblePos.position;
                        m_LeftDialogQueueBubble.gameObject.SetActive(false);
                        m_RightDialogQueueBubble.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_DialogBubble.gameObject.transform.position = m_PlayerBubble.m_BubblePos.position;
                        m_LeftDialogQueueBubble.gameObject.SetActive(true);
                        m_RightDialogQueueBubble.gameObject.SetActive(false);
                    }
                }
                else
                {
                    m_DialogBubble.gameObject.transform.position = m_CenterDialogPos.position;
                    m_LeftDialogQueueBubble.gameObject.SetActive(false);
                    m_RightDialogQueueBubble.gameObject.SetActive(true);
                }
            }
            m_IsActif = value;
        }
    }

    private DialogManagerState m_State;
    private int m_CurrentDialogIndex;
    /// <summary>
    /// Lines still to show. It starts at Dialog.TextLength, and each NextDialog call lowers it by
    /// one.
    /// </summary>
    private int m_TextLenght;
    private bool m_IsAMonolog;
    private float m_Timer;
    private bool m_IsActif = true;
    /// <summary>
    /// Chooses which face the non-player side shows, or the centered face in a monolog.
    /// </summary>
    private bool m_IsBrookeTalking = true;

    #endregion MemberFields

    #region SingletonPattern

    private static DialogManager instance;

    public static DialogManager Instance
    {
        get
        {
            return instance;
        }
    }

    #endregion SingletonPattern

    #region EnumTypes

    public enum DialogManagerState
    {
        Inactive,
        Active,
        None
    }
    #endregion EnumTypes

    #region MonoBehavior

    /// <summary>
    /// While Inactive, any enable is reversed at once. OnDisable does the reverse while Active.
    /// </summary>
    private void OnEnable()
    {
        if (m_State == DialogManagerState.Inactive)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        if (m_State == DialogManagerState.Active)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only the first instance becomes the singleton. m_State already defaults to Inactive, so
    /// without the force flag SetState would return early and EnterState would never hide the
    /// object.
    /// </summary>
    void Awake()
    {
        if (instance == null)
            instance = this;

        SetState(DialogManagerState.Inactive, true);
    }

    /// <summary>
    /// Counts the timer down by Time.deltaTime and advances at zero. NextDialog then resets the
    /// timer to m_AutoSkipTime.
    /// </summary>
    private void UpdateState()
    {
        switch (m_State)
        {
            case DialogManagerState.Inactive:
                {
                    break;
                }
            case DialogManagerState.Active:
                {
                    m_Timer -= Time.deltaTime;
                    if (m_Timer <= 0f)
                    {
                        NextDialog();
                    }
                    break;
                }
            default:
                break;
        }
    }

    #endregion MonoBehavior

    #region UDF

    public DialogManagerState GetState
    {
        get { return m_State; }
    }

    /// <summary>
    /// While lines remain, the button advances. After the last line has hidden it, the same click
    /// closes the dialog.
    /// </summary>
    public void NextDialogClick()
    {
        if (m_NextButton.gameObject.activeSelf)
        {
            NextDialog();
        }
        else
        {
            Skip_OnClick();
        }
    }

    void EnterState()
    {
        switch (m_State)
        {
            case DialogManagerState.Inactive:
                {
                    // The HUD and time scale are only restored if the object was showing, so a
                    // first forced entry from Awake just leaves it hidden.
                    if (gameObject.activeSelf)
                    {
                        HUDGameScreen.Instance.EnableHUDVisual = true;
                        gameObject.SetActive(false);

                        TimeScaleManager.Instance.ResetTimeScale();
                    }
                    break;
                }
            case DialogManagerState.Active:
                {
                    // Nothing opens while the level is paused. The state still becomes Active, and
                    // LevelManager.Resume opens the dialog.
                    if (!LevelManager.Instance.IsPaused)
                    {
                        TimeScaleManager.Instance.ApplyTimeScale(0f);

                        // A tutorial dialog for a level already done is closed straight away,
                        // after the time scale was already set to zero.
                        if (m_CurrentDialog.m_IsTutorial && ProgressionManager.Instance.GetCurrentLevel().LevelDone())
                        {
                            SetState(DialogManager.DialogManagerState.Inactive);
                            return;
                        }

                        HUDGameScreen.Instance.EnableHUDVisual = false;
                        gameObject.SetActive(true);

                        // Every new dialog starts from the first line pair and from the speaker
                        // that the Dialog names.
                        m_CurrentDialogIndex = 0;

                        m_IsLonerSpeaking = m_CurrentDialog.m_StartWithLoneSpeaker;
                        m_IsAMonolog = m_CurrentDialog.m_IsAMonolog;
                        m_TextLenght = m_CurrentDialog.TextLength;

                        if (!m_IsAMonolog)
                        {
                            m_PlayerBubble.SetVisual(ProgressionManager.Instance.m_PlayerType);

                            if (m_IsBrookeTalking)
                                m_CPUBubble.SetVisual(Player.PlayerType.Brooke);
                            else
                                m_CPUBubble.SetVisual(Player.PlayerType.Gilbert);
                        }
                        else
                        {
                            // In a monolog the CPU face set is hidden and the player bubble shows
                            // the chosen character instead.
                            m_CPUBubble.SetVisual(Player.PlayerType.Count);

                            if (m_IsBrookeTalking)
                                m_PlayerBubble.SetVisual(Player.PlayerType.Brooke);
                            else
                                m_PlayerBubble.SetVisual(Player.PlayerType.Gilbert);
                        }

                        m_Timer = 0f;
                        NextDialog();
                    }
                    break;
                }
            default:
                break;
        }
    }

    void ExitState()
    {
        switch (m_State)
        {
            case DialogManagerState.Inactive:
                {
                    break;
                }
            case DialogManagerState.Active:
                {
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Re-entering the current state is ignored unless forced. ExitState runs with the old state
    /// before m_State changes, and EnterState runs with the new one.
    /// </summary>
    public void SetState(DialogManagerState i_State, bool i_Force = false)
    {
        if ((m_State == i_State) && !i_Force)
        {
            return;
        }

        ExitState();
        m_State = i_State;
        EnterState();
    }


    public void NextDialog()
    {
        m_Timer = m_AutoSkipTime;
        string l_TextValue = string.Empty;

        // Example with TextLength 3: the first line leaves 2 and the button shows, the next click
        // leaves 1, and the third line leaves 0 and hides the button, so the following click
        // closes.
        m_TextLenght--;
        if (m_TextLenght <= 0)
        {
            m_NextButton.gameObject.SetActive(false);
        }
        else
        {
            m_NextButton.gameObject.SetActive(true);
        }

        if (!m_IsAMonolog)
        {
            if (m_IsLonerSpeaking)
            {
                m_DialogBubble.gameObject.transform.position = m_CPUBubble.m_BubblePos.position;
                m_LeftDialogQueueBubble.gameObject.SetActive(false);
                m_RightDialogQueueBubble.gameObject.SetActive(true);

                l_TextValue = m_CurrentDialog.GetLoneSpeakerDialog(m_CurrentDialogIndex);
            }
            else
            {
                m_DialogBubble.gameObject.transform.position = m_PlayerBubble.m_BubblePos.position;
                m_LeftDialogQueueBubble.gameObject.SetActive(true);
                m_RightDialogQueueBubble.gameObject.SetActive(false);

                l_TextValue = m_CurrentDialog.GetPlayableSpeakersDialog(m_CurrentDialogIndex, RefManager.Instance.m_Player.m_PlayerType);
            }

            if (l_TextValue != string.Empty)
            {
                // The index moves only after the second speaker of the pair has spoken, the one
                // opposite m_StartWithLoneSpeaker.
                if ((m_CurrentDialog.m_StartWithLoneSpeaker && !m_IsLonerSpeaking) ||
                    (!m_CurrentDialog.m_StartWithLoneSpeaker && m_IsLonerSpeaking))
                {
                    ++m_CurrentDialogIndex;
                }
                m_IsLonerSpeaking = !m_IsLonerSpeaking;
                m_Text.Text = LocalizationManager.Instance.GetString(l_TextValue);
            }

            else if ((m_IsLonerSpeaking && m_CurrentDialog.m_StartWithLoneSpeaker) ||
                   (!m_IsLonerSpeaking && !m_CurrentDialog.m_StartWithLoneSpeaker))
            {
                m_IsLonerSpeaking = !m_IsLonerSpeaking;
                NextDialog();
            }
        }
        else
        {
            // A monolog always uses the centered bubble and lone-speaker text, moving one index
            // per line.
            m_DialogBubble.gameObject.transform.position = m_CenterDialogPos.position;
            m_LeftDialogQueueBubble.gameObject.SetActive(false);
            m_RightDialogQueueBubble.gameObject.SetActive(true);

            l_TextValue = m_CurrentDialog.GetLoneSpeakerDialog(m_CurrentDialogIndex);

            if (l_TextValue != string.Empty)
            {
                ++m_CurrentDialogIndex;
                m_Text.Text = LocalizationManager.Instance.GetString(l_TextValue);
            }
        }

        // The click sound also plays for the first line shown by EnterState and for each skip
        // recursion.
        FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic);
    }

    /// <summary>
    /// Starting a dialog while one is Active or None drops it with a warning instead of queuing it.
    /// A tutorial whose level is already done is ignored before any state changes.
    /// </summary>
    public void StartDialog(Dialog i_Dialog, bool i_IsBrookeTalking = true)
    {
        if (i_Dialog.m_IsTutorial && ProgressionManager.Instance.GetCurrentLevel().LevelDone())
            return;

        if (m_State == DialogManagerState.Inactive)
        {
            m_IsBrookeTalking = i_IsBrookeTalking;
            m_CurrentDialog = i_Dialog;
            SetState(DialogManagerState.Active);
        }
        else
        {
            Debug.LogWarning("DialogManager is in use, dialog will be skipped.");
        }
    }

    public void Skip_OnClick()
    {
        // Any non-Inactive state closes. The extra HUD button is hidden and flagged to wait before
        // it comes back.
        if (m_State != DialogManagerState.Inactive)
        {
            FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic);

            SetState(DialogManagerState.Inactive);
            HUDGameScreen.Instance.ActiveExtraButton = false;
            HUDGameScreen.Instance.WaitBeforeActivateExtraBtn = true;
        }
    }
    #endregion UDF
}
