/*
 * Swaps this object's renderer material between an active and a disabled material and records
 * which one is set; Start makes it disabled.
 */
using UnityEngine;

public class RadSymbol : MonoBehaviour
{
	public Material m_Material_Active;
	public Material m_Material_Disabled;
	
	private bool m_IsDisabled = false;
	
	void Start()
	{
		SetDisabled();
	}
	
	public void SetActive()
	{
		renderer.material = m_Material_Active;
		m_IsDisabled = false;
	}
	
	public void SetDisabled()
	{
		renderer.material = m_Material_Disabled;
		m_IsDisabled = true;
	}
	
	public bool IsDisabled
	{
		get { return m_IsDisabled; }
	}
}
