/*
 * A block that swaps between active and disabled materials, starting disabled, and sorts by world
 * height so a sorted list of blocks runs from bottom to top.
 */
using UnityEngine;

public class ProgressBlock : MonoBehaviour, System.IComparable<ProgressBlock> {

	public Material m_Material_Active;
	public Material m_Material_Disabled;
	
	bool m_IsDisabled = false;
	public bool IsDisabled
	{
		get { return m_IsDisabled; }
	}
	
	
	// Use this for initialization
	void Start () {
		SetDisabled();
	}
	#region IComparable[ProgressBlock] Members
	
	public int CompareTo(ProgressBlock other)
	{
		// Ascending y: lower blocks sort first.
		return transform.position.y.CompareTo(other.transform.position.y);
	}
	
	#endregion
	
	// Update is called once per frame
	void Update () {
	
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
}
