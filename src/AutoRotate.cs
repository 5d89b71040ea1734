/*
 * Keeps the screen orientation matched to the device when it is held in landscape, and persists
 * across scene loads. FixedUpdate polls Input.deviceOrientation and re-applies on change;
 * portrait, face-up and other readings are recorded but leave the screen as it is.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {
	public static AutoRotate mSelf;
	
	private DeviceOrientation orientation;
	
	void Awake ()
	{
		mSelf = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad (this.gameObject);
		AdjustOrientation ();
	}
	
	void FixedUpdate ()
	{
		if (orientation != Input.deviceOrientation)	
		{
			AdjustOrientation ();	
		}
	}
	
	private void AdjustOrientation ()
	{
		orientation = Input.deviceOrientation;
		
		if (orientation == DeviceOrientation.LandscapeLeft)
		{	
			if (Screen.orientation != ScreenOrientation.LandscapeLeft)
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;	
			}
		}
		else if (orientation == DeviceOrientation.LandscapeRight)
		{
			if (Screen.orientation != ScreenOrientation.LandscapeRight)
			{
				Screen.orientation = ScreenOrientation.LandscapeRight;	
			}
		}
	}
}
