/*
 * Shows a card face cropped to the ace of the given suit, or hides it by turning off both
 * rendering and updates.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlayingCardSuitOnly : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void Show(PlayingCard.Suit suit)
	{
		renderer.enabled = true;
		enabled = true;
		
		int nCardIndex = PlayingCard.GetSourceRectIndex(suit, PlayingCard.Rank.Ace,true);
		Vector2 size,offset;
		PlayingCard.GetSourceRectForIndex(nCardIndex, out size, out offset);
		
		// Writing the shared material changes every renderer that uses it, not just this one.
		renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
		renderer.sharedMaterial.SetTextureScale("_MainTex", size);
		
	}
	
	
	public void Hide()
	{
		renderer.enabled = false;
		enabled = false;
	}
}
