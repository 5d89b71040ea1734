/*
 * Plays one door animation forward to open and backward to close, and reacts when each end is
 * reached. Update starts a move only when the clip is idle and m_DoorAction holds a request, then
 * clears the request. Start adds animation events at the clip's end and at its start, so
 * DoorsOpened and DoorsClosed fire at those points, and each checks the playback speed to act only
 * on its own direction. Opening shows the game type message on the first round or the dealer
 * later, then requests an ad. Closing picks a summary overlay, clears the four players' progress
 * blocks and shows an ad.
 */
using System;

using UnityEngine;
 
public class DoorAnimater : MonoBehaviour
{
public enum Action
{
	OpenDoors,
	CloseDoors,
	None
}

public enum DoorState
{
	NotSet,
	Opened,
	Closed
}

public string m_DoorsAnimation = "SlideDoors";
public AudioClip m_DoorsSound;
public Action m_DoorAction = Action.None;
public DoorState m_DoorState;
public float m_AnimationSpeed = 0.9f;
public static DoorAnimater mDoorAnimater;
 
void Start()
{
	mDoorAnimater = this;
	AnimationEvent openedEvent = new AnimationEvent();
	openedEvent.functionName = "DoorsOpened";
	// The opened event sits at the clip's last frame and the closed event at time zero, which a
	// reversed play reaches last.
	openedEvent.time = animation[m_DoorsAnimation].length;
	animation[m_DoorsAnimation].clip.AddEvent(openedEvent);
    AnimationEvent closedEvent = new AnimationEvent();
	closedEvent.functionName = "DoorsClosed";
	closedEvent.time = 0;
	animation[m_DoorsAnimation].clip.AddEvent(closedEvent);
	animation.Stop();
}

void AudioClip_PlayDoorsMoving()
{
    if(m_DoorsSound != null && SoundOptionsScreen.mSoundEnabled)
		AudioSource.PlayClipAtPoint(m_DoorsSound, transform.position);
}

void DoorsOpened()
{
	// Acting only when the speed equals the forward value keeps this from running when the event
	// fires during a reverse play.
	if (animation[m_DoorsAnimation].speed == m_AnimationSpeed)
	{
		animation.Stop();
		m_DoorState = DoorState.Opened;

        if (Globals.mRound <= 1)
        {
            Deck.mDeck.ShowGameTypeMessage();
        }
        else
        {
            Deck.mDeck.ShowDealer();
        }

		RequestAdBanner();
	}
}

public void RequestAdBanner()
{
	 // Returns early when KillIfPurchased reports true; otherwise it requests an ad only when the
	 // manager exists and IntersistialSupported is set.
	 if(AdBannerManager.KillIfPurchased()) return;
    if(AdBannerManager.mSelf != null && AdBannerManager.mSelf.IntersistialSupported)
       AdBannerManager.RequestAd();
}

public void ShowBanner()
{
   if(AdBannerManager.KillIfPurchased() == true) return;
   if(AdBannerManager.mSelf != null && AdBannerManager.mSelf.IntersistialSupported)
      AdBannerManager.ShowIntersistial(10);
   else
      AdBannerManager.ShowBanner();
}

void DoorsClosed()
{
	if (animation[m_DoorsAnimation].speed == -m_AnimationSpeed)
	{
		animation.Stop();
		m_DoorState = DoorState.Closed;

        if (Globals.mGameState == Globals.GameState.MatchOver)
        {
            GamePlayScreen.Overlay = GamePlayScreen.GUIOverlay.MatchSummary;
        }
        else if (Globals.mGameState == Globals.GameState.RoundOver)
        {
            GamePlayScreen.Overlay = GamePlayScreen.GUIOverlay.RoundSummary;
        }
        IconFrame.ClearProgressBlocks(Globals.CardPosition.Player_Bottom, false);
        IconFrame.ClearProgressBlocks(Globals.CardPosition.Player_Left, false);
        IconFrame.ClearProgressBlocks(Globals.CardPosition.Player_Top, false);
        IconFrame.ClearProgressBlocks(Globals.CardPosition.Player_Right, false);
	 
       ShowBanner();
		
	}
}

void Update()
{
	if (!animation.IsPlaying(m_DoorsAnimation))
	{
		switch (m_DoorAction)
		{
			case Action.OpenDoors:
			m_DoorAction = Action.None;
			animation[m_DoorsAnimation].speed = m_AnimationSpeed;
			animation[m_DoorsAnimation].time = 0;
			animation.Play(m_DoorsAnimation);
			AudioClip_PlayDoorsMoving();
			break;
			case Action.CloseDoors:
			m_DoorAction = Action.None;
			animation[m_DoorsAnimation].speed = -m_AnimationSpeed; 
			// Reverse playback starts from the clip's end so that it runs back to time zero, where
			// the closed event sits.
			animation[m_DoorsAnimation].time = animation[m_DoorsAnimation].length;
			animation.Play(m_DoorsAnimation);
			AudioClip_PlayDoorsMoving(); 
			break;
		}
	}	
}





}
