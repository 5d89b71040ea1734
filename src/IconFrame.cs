/*
 * Drives one player's frame: its name and points text, a row of last-card result buttons, progress
 * blocks whose full set of three switches on a particle-and-sound wild mode, rad symbols, and an
 * eliminated caption. During Start, each frame registers itself in a static four-slot table. The
 * static wrappers find a frame in that table by card position and forward the call, so callers
 * never hold frame references. Awake must run before Start, because Start fills the button array
 * that Awake sizes. The progress blocks, rad symbols and emitter are found only in Start, so the
 * instance methods that use them need Start to have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class IconFrame : MonoBehaviour
{
    /// <summary>
    /// This is the key every static wrapper searches on, and SetEliminated also casts it to an
    /// index into Globals.mPlayers.
    /// </summary>
    public Globals.CardPosition m_CardPosition;
    public TextMesh m_TextMesh_Name;
    public TextMesh m_TextMesh_Points;

    /// <summary>
    /// Awake shows this value in the name text, and for the bottom position Start replaces it with
    /// the current profile name; GetScreenName returns it.
    /// </summary>
    public string m_ScreenName;
    /// <summary>
    /// This is the running score; AddPoints adds without bounds, so a negative amount lowers it.
    /// </summary>
    public int m_Points;

    private ParticleEmitter m_ParticleEmitter_WildMode;

    public LastCardButton m_LastCardButtonPrefab;
    /// <summary>
    /// There is one button per pattern slot, and the length is fixed in Awake from
    /// LastCardDialog.LastCardButtonCount (for example 5 on Normal). Indexes passed to
    /// MarkButtonResult must stay below it.
    /// </summary>
    private LastCardButton[] m_Buttons;


    public AudioClip m_AudioClip_WildMode;
    public AudioClip m_AudioClip_Extinguish;

    /// <summary>
    /// Start replaces this three-slot array of nulls with the sorted child blocks, so afterwards
    /// its length is however many ProgressBlock children exist.
    /// </summary>
    private ProgressBlock[] m_ProgressBlocks = new ProgressBlock[3];
    private RadSymbol[] m_RadSymbols = new RadSymbol[3];

    /// <summary>
    /// All frames share this table, and Start puts each frame in the first empty slot. Slot order
    /// therefore follows Start order, and a fifth frame is never stored.
    /// </summary>
    static IconFrame[] mIconFrames = new IconFrame[4];

    /// <summary>
    /// Awake captures this so ResetPosition can undo SetZPosition.
    /// </summary>
    private Vector3 m_InitialPosition;

    public GameObject m_EliminatedCaption;

    // Use this for initialization
    void Awake()
    {
        useGUILayout = false;
        m_TextMesh_Name.text = m_ScreenName;
        // The length comes from the difficulty at Awake time, and the elements stay null until
        // Start instantiates them.
        m_Buttons = new LastCardButton[LastCardDialog.LastCardButtonCount];

        m_InitialPosition = transform.position;

        // The caption starts hidden, and only SetEliminated shows it.
        m_EliminatedCaption.SetActiveRecursively(false);
    }

    public void ResetPosition()
    {
        transform.position = m_InitialPosition;
    }

    //Assigns a Z position, used by player when eliminated
    public void SetZPosition(float Z)
    {
        transform.position = new Vector3(m_InitialPosition.x, m_InitialPosition.y, Z);
    }


    void Start()
    {
        // Sorting with the list's default comparer puts the blocks in ProgressBlock's own order,
        // which decides which block AddProgressBlock lights first; the rad symbols below stay in
        // hierarchy order.
        List<ProgressBlock> list = new List<ProgressBlock>(GetComponentsInChildren<ProgressBlock>());
        list.Sort();
        m_ProgressBlocks = list.ToArray();

        m_RadSymbols = GetComponentsInChildren<RadSymbol>();

        // The first emitter among the children carries the wild-mode effect. It starts off and is
        // switched only by CountActiveProgressBlocks and ClearProgressBlocks.
        m_ParticleEmitter_WildMode = GetComponentInChildren<ParticleEmitter>();
        m_ParticleEmitter_WildMode.emit = false;

       

        //Save off all possible frames
        for (int i = 0; i < mIconFrames.Length; i++)
        {
            // The frame takes the first free slot, and the break stops it from filling more than
            // one.
            if (mIconFrames[i] == null)
            {
                mIconFrames[i] = this;
                break;
            }
        }


        m_TextMesh_Points.text = "0";

        for (int i = 0; i < m_Buttons.Length; i++)
        {
            // The clones are created without a parent, so they are not children of this frame and
            // ToggleVisibility does not reach them.
            m_Buttons[i] = (LastCardButton)Instantiate(m_LastCardButtonPrefab);
        }

        // Positions are set only after every button exists, and the buttons then stay hidden until
        // MarkButtonResult reveals one.
        SetButtonPositions();
        HideButtons();

        // Only the bottom position takes its name from the current profile, overriding the value
        // Awake displayed.
        if (m_CardPosition == Globals.CardPosition.Player_Bottom)
        {
            m_ScreenName = ProfileScreen.mCurrentProfile;
            m_TextMesh_Name.text = ProfileScreen.mCurrentProfile;
        }
    }

    public void Audio_PlayExtinguish()
    {
        // A clip plays only when one is assigned and the sound option is on; the wild-mode sound
        // below follows the same rule.
        if (m_AudioClip_Extinguish != null
            && SoundOptionsScreen.mSoundEnabled)
        {
            AudioSource.PlayClipAtPoint(m_AudioClip_Extinguish, transform.position);
        }
    }

    public void Audio_PlayWildMode()
    {
        if (m_AudioClip_WildMode != null
            && SoundOptionsScreen.mSoundEnabled)
        {
            AudioSource.PlayClipAtPoint(m_AudioClip_WildMode, transform.position);
        }
    }

    public void SetButtonPositions()
    {
        // Each call multiplies the buttons' current scale by this factor, so repeated calls keep
        // shrinking them.
        float scale = 0.25f;
        float inc = 0.15f;

        for (int i = 0; i < m_Buttons.Length; i++)
        {
            // Buttons run left to right from the frame's left edge along its top edge, 0.15 apart,
            // at a fixed z of -6. With five buttons, x is min.x plus 0, 0.15, 0.30, 0.45 and 0.60.
            m_Buttons[i].transform.position = new Vector3(
                renderer.bounds.min.x + inc * i, 
                renderer.bounds.max.y, 
                -6);

            m_Buttons[i].transform.localScale = new Vector3(
                m_Buttons[i].transform.localScale.x * scale,
                m_Buttons[i].transform.localScale.y * scale,
                1);
        }
    }

    public void HideButtons()
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            // Only the renderers are turned off; the check and cross icons keep their state until
            // ClearButtonResults resets them.
            m_Buttons[i].renderer.enabled = false;
        }
    }

    public void AssignButtonPattern()
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            // Each button copies the dialog's colour for the same index, so this frame mirrors the
            // current pattern. This needs the dialog to have at least as many buttons, which holds
            // when both were sized under the same difficulty.
            m_Buttons[i].SetColor(LastCardDialog.mLastCardDialog.GetButtonColorForIndex(i));
        }
    }

    public void ToggleVisibility(bool Show)
    {
        // This covers this object's renderer and every child renderer, but not the separately
        // instantiated buttons.
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = Show;
        }
    }

    public void MarkButtonResult(int index, bool failed)
    {
        // Marking a result shows the cross or the check and makes that one button visible while
        // the rest can stay hidden. The index is not range-checked.
        if (failed)
        {
            m_Buttons[index].ToggleRedX(true);
        }
        else
        {
            m_Buttons[index].ToggleGreenCheck(true);
        }
        m_Buttons[index].renderer.enabled = true;
    }

    public void ClearButtonResults()
    {
        // Both icons are cleared on every button, while visibility is left to HideButtons.
        foreach (LastCardButton button in m_Buttons)
        {
            button.ToggleGreenCheck(false);
            button.ToggleRedX(false);
        }
    }


    #region "Progress Block Functions"

    public void AddProgressBlock()
    {
        if (m_ProgressBlocks != null)
        {
            //Grow the pattern one step
            for (int i = 0; i < m_ProgressBlocks.Length; i++)
            {
                // Only the first disabled block in array order lights up; when all blocks are
                // already active, nothing changes.
                if (m_ProgressBlocks[i].IsDisabled)
                {
                    m_ProgressBlocks[i].SetActive();

                    //Update for particle effect if needed
                    CountActiveProgressBlocks();

                    break;
                }
            }
        }    
    }

    public int CountActiveProgressBlocks()
    {
        int progressBlocks = 0;

        if (m_ProgressBlocks != null)
        {
            for (int i = 0; i < m_ProgressBlocks.Length; i++)
            {
                if (m_ProgressBlocks[i].IsDisabled == false)
                {
                    progressBlocks++;
                }
            }
        }

        //Check if all blocks are falling (Wild Mode)
        if (progressBlocks == 3)
        {
            // Wild mode is tied to exactly three active blocks. The emit flag acts as a latch, so
            // the sound and the TimesOnFire stat fire once when the third block lights, not on
            // every later count.
            if (m_ParticleEmitter_WildMode.emit == false)
            {
                m_ParticleEmitter_WildMode.emit = true;

                Audio_PlayWildMode();

                //Only record Local Player stats
                Player.InrementRoundStat(Player.RoundStats.TimesOnFire, m_CardPosition);
            }
        }
        else if (m_ParticleEmitter_WildMode.emit)
        {
            // Any other count switches the effect off, so counting after the blocks are cleared
            // also ends wild mode.
            m_ParticleEmitter_WildMode.emit = false;
        }

        // Callers that only want the count still trigger the effects above, since counting and the
        // wild-mode switch share this method.
        return progressBlocks;
    }
    
    public void ClearProgressBlocks(bool forPenalty)
    {
        if (m_ProgressBlocks != null)
        {
            if (forPenalty)
            {
                // The extinguish sound plays only for a penalty on a full set. The count is taken
                // before the blocks are disabled, so if wild mode was not yet on, this call can
                // start it and record the stat just before clearing.
                if (CountActiveProgressBlocks() == 3)
                {
                    Audio_PlayExtinguish();
                }
            }

            for (int i = 0; i < m_ProgressBlocks.Length; i++)
            {
                m_ProgressBlocks[i].SetDisabled();
            }
        }

        // The emitter is also turned off outside the null check, so wild mode ends even when no
        // blocks were found.
        m_ParticleEmitter_WildMode.emit = false;
    }
    #endregion "Progress Block Functions"


    #region "Rad Symbol Functions"

    public void AddRadSymbol()
    {
        if (m_RadSymbols != null)
        {
            //Grow the pattern one step
            for (int i = 0; i < m_RadSymbols.Length; i++)
            {
                // Rad symbols grow the same way, one first-disabled slot at a time, but with no
                // effect or sound.
                if (m_RadSymbols[i].IsDisabled)
                {
                    m_RadSymbols[i].SetActive();
                    break;
                }
            }
        }
    }

    public int CountActiveRadSymbols()
    {
        int radSymbols = 0;

        if (m_RadSymbols != null)
        {
            for (int i = 0; i < m_RadSymbols.Length; i++)
            {
                if (m_RadSymbols[i].IsDisabled == false)
                {
                    radSymbols++;
                }
            }
        }

        return radSymbols;
    }

    public void ClearRadSymbols()
    {
        if (m_RadSymbols != null)
        {
            for (int i = 0; i < m_RadSymbols.Length; i++)
            {
                m_RadSymbols[i].SetDisabled();
            }
        }
    }

    #endregion "Rad Symbol Functions"


    #region "Point Functions"

    public void AddPoints(int pointsToAdd)
    {
        m_Points += pointsToAdd;
        // Concatenating with an empty string turns the integer into its decimal text; for example,
        // 12 plus 3 shows "15".
        m_TextMesh_Points.text = string.Empty + m_Points;
    }

    public void ClearPoints()
    {
        m_Points = 0;
        m_TextMesh_Points.text = "0";
    }
    #endregion "Point Functions"

    public void SetEliminated(bool eliminated)
    {
        m_EliminatedCaption.SetActiveRecursively(eliminated);
        // This also writes the flag on the player whose index equals the numeric card position, so
        // the enum values must line up with Globals.mPlayers.
        Globals.mPlayers[(int)m_CardPosition].m_Eliminated = eliminated;
    }


    #region "Static Wrapper Functions"
    /// <summary>
    /// Each wrapper scans the shared table for a frame with the matching position. Getters return
    /// the first match, or else an empty name, the origin, or zero.
    /// </summary>
    public static string GetScreenName(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    return mIconFrames[i].m_ScreenName;
                }
            }
        }

        return string.Empty;
    }

    public static Vector3 GetCenterPosition(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    // This is the frame object's origin, not its renderer bounds centre.
                    return mIconFrames[i].transform.position;
                }
            }
        }

        return new Vector3(0, 0, 0);
    }

    public static void MarkButtonResult(Globals.CardPosition cardPosition, int index, bool failed)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].MarkButtonResult(index, failed);
                    break;
                }
            }
        }
    }

    public static void ClearButtonResults(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].ClearButtonResults();
                    break;
                }
            }
        }  
    }

    public static void HideButtons(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].HideButtons();
                    break;
                }
            }
        }
    }

    public static void AssignButtonPattern(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].AssignButtonPattern();
                    break;
                }
            }
        }
    }

    public static void ToggleVisibility(Globals.CardPosition cardPosition, bool Show)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].ToggleVisibility(Show);
                    break;
                }
            }
        }
    }

    public static void AddProgressBlock(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].AddProgressBlock();
                    break;
                }
            }
        }  
    }

    /// <summary>
    /// Counting through this wrapper can also switch wild mode on or off, as the instance method
    /// does.
    /// </summary>
    public static int CountActiveProgressBlocks(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    return mIconFrames[i].CountActiveProgressBlocks();
                }
            }
        }

        return 0;
    }

    public static void ClearProgressBlocks(Globals.CardPosition cardPosition, bool forPenalty)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].ClearProgressBlocks(forPenalty);
                    break;
                }
            }
        }  
    }

    public static void AddRadSymbol(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].AddRadSymbol();
                    break;
                }
            }
        }
    }

    public static int CountActiveRadSymbols(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    return mIconFrames[i].CountActiveRadSymbols();
                }
            }
        }

        return 0;
    }

    public static void ClearRadSymbols(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].ClearRadSymbols();
                    break;
                }
            }
        }  
    }

    public static void ClearPoints(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].ClearPoints();
                    break;
                }
            }
        }  
    }

    public static void AddPoints(Globals.CardPosition cardPosition, int pointsToAdd)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].AddPoints(pointsToAdd);
                    break;
                }
            }
        }  
    }

    /// <summary>
    /// A result of 0 can mean either a zero score or an unknown position.
    /// </summary>
    public static int GetPoints(Globals.CardPosition cardPosition)
    {
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    return mIconFrames[i].m_Points;
                }
            }
        }

        return 0;
    }

    //Used by player when going over to Z position
    public static void SetZPosition(Globals.CardPosition cardPosition, float Z)
    {
        // Unlike most wrappers above, this loop has no break, so every frame sharing the position
        // is moved.
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].SetZPosition(Z);
                }
            }
        }
    }

    public static void ResetPosition(Globals.CardPosition cardPosition)
    {
        // Every matching frame is reset, with no break, mirroring SetZPosition.
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].ResetPosition();
                }
            }
        }
    }

    public static void SetEliminated(Globals.CardPosition cardPosition, bool eliminated)
    {
        // Every matching frame shows or hides its caption, and each one writes the same player
        // flag.
        if (mIconFrames != null)
        {
            for (int i = 0; i < mIconFrames.Length; i++)
            {
                if (mIconFrames[i].m_CardPosition == cardPosition)
                {
                    mIconFrames[i].SetEliminated(eliminated);
                }
            }
        }
    }
#endregion "Static Wrapper Functions"

}
