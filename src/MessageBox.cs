/*
 * A single on-screen message panel reached through static methods. ShowMessage sets the text and
 * activates the object, and HideMessage clears the text and deactivates it. A positive lifetime
 * hides the panel automatically, and a click hides it too.
 */
using UnityEngine;

[RequireComponent( typeof( Clickable3DObject ) )]
public class MessageBox : MonoBehaviour
{
    private static MessageBox mMessageBox;
    private TextMesh m_TextMesh;
    public float m_Lifetime;
    public float m_TimeStarted;
    private void Awake()
    {

        // The most recent instance to wake is the one every static call uses. It hides itself at
        // once.
        mMessageBox = this;
        m_TextMesh = GetComponentInChildren<TextMesh>();
        HideMessage();
    }
    private void FixedUpdate()
    {
        // A lifetime of 0 means the message stays until it is clicked or hidden by code.
        if ( m_Lifetime > 0 && Time.time > m_TimeStarted + m_Lifetime )
        {
            HideMessage();
        }
    }
    public static void ShowMessage( string message )
    {
        ShowMessage( message, 0f );
    }

    public static void ShowMessage( string message, float totalSeconds ) 
    {
        mMessageBox.m_TimeStarted = Time.time;
        mMessageBox.m_Lifetime = totalSeconds;

        mMessageBox.m_TextMesh.text = message;
        mMessageBox.gameObject.SetActiveRecursively( true );
    }

    public static void HideMessage() 
    {
        mMessageBox.m_TextMesh.text = string.Empty;
        mMessageBox.m_Lifetime = 0f;

        mMessageBox.gameObject.SetActiveRecursively( false );
    }

    void OnMouseUp()
    {
        HideMessage();
    }
}
