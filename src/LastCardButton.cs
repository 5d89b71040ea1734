/*
 * Shows one coloured last-card button, swapping its material between a normal and a pressed look
 * on mouse down and up. OnMousePressed passes the button's colour to the bottom-position player
 * and plays a correct or incorrect sound based on the returned result. The same class backs the
 * dialog's pattern buttons and the frames' result buttons, where SetColor and the check and cross
 * icons are driven from outside.
 */
using UnityEngine;

/// <summary>
/// Edit-mode execution makes Start run in the editor too, so the material matches the chosen colour
/// while editing.
/// </summary>
[ExecuteInEditMode]
public class LastCardButton : MonoBehaviour
{

    public enum ButtonColor
    {
        Red,
        Green,
        Blue,
        Yellow,
        /// <summary>
        /// None has no case in ApplyMaterialForColor, so choosing it leaves the current material in
        /// place.
        /// </summary>
        None,
    };


    public ButtonColor m_ButtonColor;

    public Material m_Material_Red;
    public Material m_Material_Blue;
    public Material m_Material_Green;
    public Material m_Material_Yellow;

    public Material m_Material_Red_Pressed;
    public Material m_Material_Blue_Pressed;
    public Material m_Material_Green_Pressed;
    public Material m_Material_Yellow_Pressed;

    /// <summary>
    /// This is static, so the first button to start looks up the bottom player for all buttons;
    /// later buttons retry only while it is still null.
    /// </summary>
    private static Player mLocalPlayer;

    public GameObject m_GreenCheck;
    public GameObject m_RedX;

    public AudioClip m_Audio_PressCorrect;
    public AudioClip m_Audio_PressIncorrect;

    private bool m_Pressed;

    // Use this for initialization
    void Start()
    {
        ApplyMaterialForColor();

        if (mLocalPlayer == null)
        {
            Globals.GetPlayerForPosition(Globals.CardPosition.Player_Bottom, out mLocalPlayer);
        }

        HideIcons();
    }

    public void HideIcons()
    {
        ToggleGreenCheck(false);
        ToggleRedX(false);
    }


    public void ToggleGreenCheck(bool Show)
    {
        if (m_GreenCheck != null)
        {
            m_GreenCheck.SetActiveRecursively(Show);
        }
    }
    public void ToggleRedX(bool Show)
    {
        if (m_RedX != null)
        {
            m_RedX.SetActiveRecursively(Show);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetColor(ButtonColor buttonColor)
    {
        m_ButtonColor = buttonColor;
        ApplyMaterialForColor();
    }

    public void ApplyMaterialForColor()
    {
        // The pressed flag picks the pressed material, and sharedMaterial assigns the asset itself
        // rather than a per-renderer copy.
        switch (m_ButtonColor)
        {
            case ButtonColor.Blue:

                renderer.sharedMaterial = m_Pressed ? m_Material_Blue_Pressed : m_Material_Blue;
                break;

            case ButtonColor.Green:

                renderer.sharedMaterial = m_Pressed ? m_Material_Green_Pressed : m_Material_Green;
                break;

            case ButtonColor.Red:

                renderer.sharedMaterial = m_Pressed ? m_Material_Red_Pressed : m_Material_Red;
                break;

            case ButtonColor.Yellow:

                renderer.sharedMaterial = m_Pressed ? m_Material_Yellow_Pressed : m_Material_Yellow;
                break;
        }
    }

    private void OnMousePressed()
    {
        m_Pressed = true;

        if (mLocalPlayer != null)
        {
            // Correct and Incorrect results play their sounds, and any other result is silent.
            Player.ButtonResult result = mLocalPlayer.AddButtonColor(m_ButtonColor);

            switch (result)
            {
                case Player.ButtonResult.Correct:
                    {
                        Audio_PlayPress(true);
                    }
                    break;

                case Player.ButtonResult.Incorrect:
                    {
                        Audio_PlayPress(false);
                    }
                    break;
            }
        }
    }

    private void OnMouseDown()
    {
        m_Pressed = true;
        // Press and release only change the look; the colour is recorded in OnMousePressed.
        ApplyMaterialForColor();
    }

    private void OnMouseUp()
    {
        m_Pressed = false;
        ApplyMaterialForColor();
    }

    private void Audio_PlayPress(bool correct)
    {
        if (correct && m_Audio_PressCorrect != null && SoundOptionsScreen.mSoundEnabled)
        {
            AudioSource.PlayClipAtPoint(m_Audio_PressCorrect, transform.position);
        }

        if (!correct && m_Audio_PressIncorrect != null && SoundOptionsScreen.mSoundEnabled)
        {
            AudioSource.PlayClipAtPoint(m_Audio_PressIncorrect, transform.position);
        }
    }
}
