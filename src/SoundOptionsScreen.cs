using UnityEngine;

/// <summary>
/// Sound and music switches. Both settings are read from PlayerPrefs the first time anything uses
/// this class and are saved whenever a button changes them.
/// </summary>
public class SoundOptionsScreen : MonoBehaviour
{
	const string ppSoundEnabled = "SoundEnabled";
	const string ppMusicEnabled = "MusicEnabled";

	public static bool mSoundEnabled = PlayerPrefs.GetInt(ppSoundEnabled, 1) == 1;
	public static bool mMusicEnabled = PlayerPrefs.GetInt(ppMusicEnabled, 1) == 1;

	public GameMenu3D m_GameMenu3D;
	public MainMenuButton m_SoundButton;
	public MainMenuButton m_MusicButton;

	void Start()
	{
		m_GameMenu3D.ButtonClicked += new GameMenu3D.ButtonClicked_EventHandler(m_GameMenu3D_ButtonClicked);
		UpdateCaptions();
	}

	/// <summary>
	/// Captions go straight to the buttons, whose Awake has found their text, so this does not wait
	/// for GameMenu3D.Start.
	/// </summary>
	void UpdateCaptions()
	{
		m_SoundButton.Caption = mSoundEnabled ? "Sound: On" : "Sound: Off";
		m_MusicButton.Caption = mMusicEnabled ? "Music: On" : "Music: Off";
	}

	void m_GameMenu3D_ButtonClicked(object sender, string caption)
	{
		switch (caption)
		{
			case "Sound: On":
			case "Sound: Off":
				mSoundEnabled = !mSoundEnabled;
				PlayerPrefs.SetInt(ppSoundEnabled, mSoundEnabled ? 1 : 0);
				UpdateCaptions();
				break;

			case "Music: On":
			case "Music: Off":
				mMusicEnabled = !mMusicEnabled;
				PlayerPrefs.SetInt(ppMusicEnabled, mMusicEnabled ? 1 : 0);
				// Play checks mMusicEnabled, so the flag is changed first.
				if (mMusicEnabled)
				{
					MusicController.Play(MusicController.Clip.Menu);
				}
				else
				{
					MusicController.StopImmediately();
				}
				UpdateCaptions();
				break;

			case "Back":
				Application.LoadLevel("GameOptions");
				break;
		}
	}
}
