using UnityEngine;

/// <summary>
/// Plays the sprite sheet of one tutorial page while its object is active: the material shows one
/// cell at a time, row by row from the top-left cell, at m_FramesPerSecond.
/// </summary>
public class SpriteSheetAnimator : MonoBehaviour
{
	public int m_Columns = 4;
	public int m_Rows = 4;
	public float m_FramesPerSecond = 10.0f;

	private Material m_Material;
	private int m_Frame = -1;

	void Awake()
	{
		m_Material = renderer.material;
		m_Material.SetTextureScale("_MainTex", new Vector2(1.0f / m_Columns, 1.0f / m_Rows));
	}

	void Update()
	{
		int frame = (int)(Time.time * m_FramesPerSecond) % (m_Columns * m_Rows);

		if (frame != m_Frame)
		{
			m_Frame = frame;

			// Texture coordinates start at the bottom-left, so row 0 is the top row.
			int column = frame % m_Columns;
			int row = frame / m_Columns;
			m_Material.SetTextureOffset("_MainTex", new Vector2((float)column / m_Columns, 1.0f - (float)(row + 1) / m_Rows));
		}
	}
}
