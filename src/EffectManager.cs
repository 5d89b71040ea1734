/*
 * Keeps fixed pools of effect objects built from prefabs in Start: ten card blast effects, one
 * nuke effect and five scrolling texts. All of them are held in static fields, so callers reach
 * them through static methods. Callers take the first idle entry from a pool, and when every entry
 * is busy the request is dropped or reported as false. The static methods that touch the scrolling
 * text pool assume Start has run, since its entries stay null until then.
 */
using UnityEngine;
 
public class EffectManager : MonoBehaviour 
{
public CardBlastEffect m_CardBlastEffectPrefab; 
private static CardBlastEffect[] m_CardBlastEffects;
public NukeEffect m_NukeEffectPrefab; 
public static NukeEffect mNukeEffect; 
public ScrollingText3D m_ScrollingTextPrefab;
private static ScrollingText3D[] m_ScrollingText = new ScrollingText3D[5];

public static EffectManager m_EffectManager;


void Start()
{
    m_CardBlastEffects = new CardBlastEffect[10];

	for (int i = 0; i < m_CardBlastEffects.Length; i++)
	{
        m_CardBlastEffects[i] = (CardBlastEffect)Instantiate(m_CardBlastEffectPrefab);
	}
    
	mNukeEffect = (NukeEffect)Instantiate(m_NukeEffectPrefab);

	for (int i = 0; i < m_ScrollingText.Length; i++)
	{
        m_ScrollingText[i] = (ScrollingText3D)Instantiate(m_ScrollingTextPrefab);
	}

	m_EffectManager = this;
}
 
void Update()
{

}

/// <summary>
/// Returns the first inactive text through the out parameter. On false the out value is null, so
/// callers must check the result before using it.
/// </summary>
public static bool GetAvailableScrollingText(out ScrollingText3D scrollingText)
{
	scrollingText = null;

	for (int i = 0; i < m_ScrollingText.Length; i++)
	{
		if (!m_ScrollingText[i].IsActive)
		{
			scrollingText = m_ScrollingText[i];
			return true;
		}
	}

	return false;
}

public static int CountActiveScrollingTextForCaption(string caption)
{
	int count = 0;

	for (int i = 0; i < m_ScrollingText.Length; i++)
	{
		if (m_ScrollingText[i].IsActive && m_ScrollingText[i].Caption == caption) count++;
	}


	return count;
}

public static void HideActiveScrollingText()
{
	for (int i = 0; i < m_ScrollingText.Length; i++)
	{
		if (m_ScrollingText[i].IsActive) m_ScrollingText[i].Hide();
	}
}

public static void HideActiveScrollingTextForCaption(string caption)
{
	for (int i = 0; i < m_ScrollingText.Length; i++)
	{
		if (m_ScrollingText[i].IsActive && m_ScrollingText[i].Caption == caption) m_ScrollingText[i].Hide();
	}
}


public static void ShowSmallExplosion(Transform owner)
{
    // The pool is null until Start allocates it, so a call before then does nothing; at most one
    // effect is started per call.
    if (m_CardBlastEffects != null)
    {
        for (int i = 0; i < m_CardBlastEffects.Length; i++)
        {
            if (!m_CardBlastEffects[i].IsBusy)
            {
                m_CardBlastEffects[i].Show(owner);
                break;
            }
        }
    }
}

public void AudioPlaySmallExplode(ref  Transform owner)
{
    if (m_CardBlastEffects != null)
    {
        for (int i = 0; i < m_CardBlastEffects.Length; i++)
        {
            if (!m_CardBlastEffects[i].IsBusy)
            {
                m_CardBlastEffects[i].AudioPlaySmallExplode(ref owner);
                break;
            }
        }
    }
}


}
