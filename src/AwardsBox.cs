/*
 * Shows queued award notices one at a time as a box that widens open, blinks its header for a few
 * seconds and narrows closed. QueueAward adds to a static list; while Hidden, Update takes the
 * first entry, fills the text from ProfileScreen and opens. SwitchState moves Hidden → Opening →
 * Showing → Closing → Hidden, with AnimateScale calling it at each width limit and a 3-second
 * Invoke ending Showing. PauseButton.mGamePaused is held true from Show until Hide.
 */
using UnityEngine;
using System.Collections.Generic;

public class AwardsBox : MonoBehaviour
{
    enum DisplayState
    {
        Hidden,
        Opening,
        Showing,
        Closing
    }

    public TextMesh m_TextMesh_Header;
    public TextMesh m_TextMesh_Body;
    public TextMesh m_TextMesh_Description;
    public AudioClip m_AudioClip_Show;

    float m_LastSwitch = 0;
    const float m_SwitchDelay = .150F;
    Transform m_LocalTransform;
    Vector3 m_OriginalScale;
    float xScale;
    public static AwardsBox mAwardsBox;
    /// <summary>
    /// Static, so it is shared across instances; Start clears it, which drops anything queued
    /// before then.
    /// </summary>
    private static List<ProfileScreen.Awards> mQueue = new List<ProfileScreen.Awards>();
    private DisplayState m_DisplayState = DisplayState.Hidden;

    void Start()
    {
        mAwardsBox = this;
        m_TextMesh_Body.text = string.Empty;
        m_TextMesh_Description.text = string.Empty;

        m_LocalTransform = transform;
        m_OriginalScale = m_LocalTransform.localScale;

        // Toggle hides all renderers, zeroes the width and resets the state to Hidden.
        Toggle(false);

        mQueue.Clear();
    }

    void Update()
    {
        switch (m_DisplayState)
        {
            case DisplayState.Hidden:

                if (mQueue.Count > 0)
                {
                    Show(ProfileScreen.GetAwardsCaption(mQueue[0]), ProfileScreen.GetAwardsDescription(mQueue[0]));
                    mQueue.RemoveAt(0);
                }

                break;

            case DisplayState.Opening:
                AnimateScale();
                break;

            case DisplayState.Closing:
                AnimateScale();
                break;

            case DisplayState.Showing:
                if ((m_LastSwitch + m_SwitchDelay) < Time.time)
                {
                    m_LastSwitch = Time.time;
                    // The header blinks every 0.15 s while Showing.
                    m_TextMesh_Header.renderer.enabled = !m_TextMesh_Header.renderer.enabled;
                }
                break;
        }
    }

    void Audio_PlayShow()
    {
        if ((m_AudioClip_Show != null) && SoundOptionsScreen.mSoundEnabled)
        {
            AudioSource.PlayClipAtPoint(m_AudioClip_Show, transform.position);
        }
    }

    public void QueueAward(ProfileScreen.Awards award)
    {
        mQueue.Add(award);
    }

    private void SwitchState()
    {
        switch (m_DisplayState)
        {
            case DisplayState.Hidden:
                m_DisplayState = DisplayState.Opening;
                break;
            case DisplayState.Opening:
                // Opening has reached full width, so the box shows for 3 seconds before the
                // delayed SwitchState starts it closing.
                Invoke("SwitchState", 3.0f);
                m_DisplayState = DisplayState.Showing;
                break;
            case DisplayState.Closing:
                // Hidden lets Update pick up the next queued award on a later frame.
                m_DisplayState = DisplayState.Hidden;
                Hide();
                break;
            case DisplayState.Showing:
                m_DisplayState = DisplayState.Closing;
                break;
            default:
                break;
        }
    }


    void AnimateScale()
    {
        if (m_DisplayState == DisplayState.Opening)
        {
            if (m_LocalTransform.localScale.x < m_OriginalScale.x)
            {
                // Width grows by 5% of the original each frame, about 20 frames from zero to full.
                // Time.deltaTime is not used, so the frame rate sets the speed.
                xScale += m_OriginalScale.x * 0.05f;
                ApplyScale();
            }
            else
                SwitchState();
        }
        else if (m_DisplayState == DisplayState.Closing)
        {
            if (m_LocalTransform.localScale.x > 0)
            {
                // Closing shrinks at the same per-frame rate until the width is no longer above
                // zero.
                xScale -= m_OriginalScale.x * 0.05f;
                ApplyScale();
            }
            else
                SwitchState();
        }
    }

    void Show(string caption, string description)
    {
        Audio_PlayShow();

        m_TextMesh_Body.text = caption;
        m_TextMesh_Description.text = description;
        PauseButton.mGamePaused = true;
        m_LastSwitch = 0;

        m_LastSwitch = Time.time;

        // Toggle resets the state to Hidden, so the SwitchState right after it always moves to
        // Opening from zero width.
        Toggle(true);
        SwitchState();
    }

    void Hide()
    {
        Toggle(false);
        PauseButton.mGamePaused = false;
    }

    void ApplyScale()
    {
        m_LocalTransform.localScale = new Vector3(xScale, m_LocalTransform.localScale.y, m_LocalTransform.localScale.z);
    }

    void Toggle(bool show)
    {
        renderer.enabled = show;
        m_TextMesh_Header.renderer.enabled = show;
        m_TextMesh_Body.renderer.enabled = show;
        m_TextMesh_Description.renderer.enabled = show;
        xScale = 0;
        // Body text is red while shown and white when hidden.
        m_TextMesh_Body.renderer.material.color = show ? Color.red : Color.white;
        ApplyScale();
        m_DisplayState = DisplayState.Hidden;
    }
}
