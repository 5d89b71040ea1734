/*
 * Shows a caption that fades in, starts the leaderboard score upload, then fades out and hides.
 * Show fades the object in only when leaderboard stats are waiting to upload. When the fade-in
 * completes, the time is recorded, and Update starts the upload half a second later. BeginFadeOut
 * is scheduled five seconds after that, and the fade-out's completion deactivates the object.
 */
using UnityEngine;

public class SavingMessage : MonoBehaviour
{
	public static SavingMessage mSelf;
	
	private MeshFadeRecursive m_MeshFadeRecursive;
	private float m_WaitDuration = 0.5f;
	
	void Awake()
	{
		// The static reference lets other code call Show without finding this object.
		mSelf =	this;
		// Subscribe to MeshFadeRecursive's OnFadeComplete event
		m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
		m_MeshFadeRecursive.OnFadeComplete += new MeshFadeRecursive.OnFadeComplete_EventHandler(m_MeshFadeRecursive_OnFadeComplete); 
	}
	
	public TextMesh m_Caption;
	
		
	private bool m_MissionComplete = false;
	/// <summary>
	/// Zero means no upload is pending, and a positive value is the time the fade-in finished.
	/// </summary>
	private float m_WaitStarted = 0; 
	void m_MeshFadeRecursive_OnFadeComplete(MeshFadeRecursive.FadeState fadeState)
	{
		switch (fadeState)
		{
			case MeshFadeRecursive.FadeState.FadeIn:
				m_WaitStarted = Time.time;
				break;
			case MeshFadeRecursive.FadeState.FadeOut:   
				Hide();
				break;
		}
	}
	void Start()
	{
		Hide();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Update only runs while the object is active, so Hide also stops this check.
		if (m_WaitStarted > 0.0f && (m_WaitStarted + m_WaitDuration) < Time.time)
		{	
			// Clearing the start time first makes sure the upload starts once per fade-in.
			m_WaitStarted = 0.0f;
			WebInterface.mSelf.StartUploadLeaderboardScores();
			
				Invoke("BeginFadeOut", 5.0f);
			
		}
	}
	public void BeginFadeOut()
	{
		// Clears the scheduled call, so a direct call here and the five-second Invoke can't both
		// fade the object. A fade that is already going out is not restarted.
		CancelInvoke();
		if (m_MeshFadeRecursive.CurrentState != MeshFadeRecursive.FadeState.FadeOut)
			m_MeshFadeRecursive.StartFadeOut(2);
	}
	
	public void Show(string caption)
	{
		if (SharedCode.LeaderBoardStats.WaitingToUpload)
		{
			gameObject.SetActiveRecursively(true);
			m_MeshFadeRecursive.StartFadeIn(2);
			m_Caption.text = caption;
		}
	}
	public void Hide()
	{	
		gameObject.SetActiveRecursively(false);
	}
}
