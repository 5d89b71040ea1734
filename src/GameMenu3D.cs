/*
 * Gathers the MainMenuButton children into one menu and relays each button's click as its own
 * ButtonClicked event with the caption. Start sorts the buttons with their own ordering, so the
 * index used by the caption and toggle methods follows that sort, not the hierarchy order. It also
 * caches every child MeshRenderer and TextMesh, so Visible and TextVisible can switch rendering
 * without changing the objects' active state.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
  
public class GameMenu3D : MonoBehaviour 
{
public delegate void ButtonClicked_EventHandler(object sender, string caption);

public bool m_BypassAudio;

private MainMenuButton[] m_MenuButtons;
private MeshRenderer[] m_RenderableObjects;
private TextMesh[] m_TextMeshes;

public event ButtonClicked_EventHandler ButtonClicked;
 
void Start ()
{
    List<MainMenuButton> sortedButtons = new List<MainMenuButton>();

    sortedButtons.AddRange(GetComponentsInChildren<MainMenuButton>()); 

    sortedButtons.Sort();

    m_MenuButtons = sortedButtons.ToArray();
    m_RenderableObjects = GetComponentsInChildren<MeshRenderer>();
    m_TextMeshes = GetComponentsInChildren<TextMesh>();

    if (m_MenuButtons != null)
    {
        for (int i = 0; i < m_MenuButtons.Length; i++)
        {
            m_MenuButtons[i].ButtonClicked += new MainMenuButton.ButtonClicked_EventHandler(GameMenu3D_ButtonClicked);
        }
    }
}

public int ButtonsLength
{
    get { return m_MenuButtons.Length; }
}

public bool BypassAudio
{
    set
    {
        if (m_MenuButtons != null)
        {
            for (int i = 0; i < m_MenuButtons.Length; i++)
            {
                m_MenuButtons[i].m_BypassAudio = value;
                // Each button needs a Clickable3DObject component as well, since its flag is set
                // here without a null check.
                m_MenuButtons[i].GetComponent<Clickable3DObject>().m_BypassAudio = value;
            }
        }
    }
}

public void SetButtonCaption(int index, string caption)
{
    m_MenuButtons[index].Caption = caption;
}

public string GetButtonCaption(int index)
{
    return m_MenuButtons[index].Caption;
}

public void ToggleButton(int index, bool Show)
{
    // SetActiveRecursively switches the button object and all its children on or off.
    m_MenuButtons[index].gameObject.SetActiveRecursively(Show);
}

public bool Visible
{
    set
    {
        for (int i = 0; i < m_RenderableObjects.Length; i++)
        {
            m_RenderableObjects[i].enabled = value;
        }
    }
}

public bool TextVisible
{
	set
	{
		for (int i = 0; i < m_TextMeshes.Length; i++)
		{
            m_TextMeshes[i].renderer.enabled = value;
		}
	}
}

void GameMenu3D_ButtonClicked(object sender, string caption)
{
    if (ButtonClicked != null)
    {
        ButtonClicked(this, caption); 
    }
}

void Update ()
{

}
 

}
