using UnityEngine;

[ExecuteInEditMode]
public class PlayingCardBack : MonoBehaviour {
	
	
	public bool m_IsDeckTop;
	public int m_cardIndex = 45;
	
	// Use this for initialization
	void Start () {
		Vector2 size;
		Vector2 offset;
		
		PlayingCard.GetSourceRectForIndex(m_cardIndex, out size, out offset);

		// Writes go to the shared material, so every renderer using that material shows the same
		// card region.
		renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
		renderer.sharedMaterial.SetTextureScale("_MainTex", size);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
