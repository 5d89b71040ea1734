using UnityEngine;

public class LastCardDialog : MonoBehaviour
{
    public LastCardButton m_LastCardButtonPrefab;
    private LastCardButton[] m_Buttons;

    public GameObject m_PlusSignPrefab;
    private GameObject[] m_PlusSigns;

    public GameObject m_LastCardButtonsControl;

    public bool m_IsVisible;

    public static Player m_LastCardWinner;

    public static LastCardDialog mLastCardDialog = null;

    private TextMesh m_TextMesh;
    public AudioClip m_Audio_LastCardSuceeded;

    private float m_Time_Pattern_Shown;

    public static float mPlayersBestSpeed = 0;

    /// <summary>
    /// Easy 3, Normal 5, Hard 7, and 3 for anything else. Read at Awake by both the dialog and each
    /// badge, so both must be created under the same difficulty.
    /// </summary>
    public static int LastCardButtonCount
    {
        get
        {
            switch (ProfileScreen.mDifficulty)
            {
                case ProfileScreen.Difficulty.Easy:
                    return 3;

                case ProfileScreen.Difficulty.Normal:
                    return 5;

                case ProfileScreen.Difficulty.Hard:
                    return 7;

            }

            return 3;
        }
    }

    /// <summary>
    /// Seconds per button for a computer player. With a best time of 5 s on Normal, 5 / 5 = 1.0,
    /// then 1.0 to 1.15, plus 0.15, giving 1.15 to 1.3 s. An unknown difficulty leaves the value at
    /// 0 seconds, or 0.15 once a best time exists.
    /// </summary>
    public static float LastCardAIButtonSpeed
    {
        get
        {
            //The base line for how fast a human player is
            //Most likely will just want to speed up the comp to make it harder... not sleep in between button presses
            //But leaving this here just in case

            //Surprisingly the blues start getting in the 2.25 range
            //But that's what we want for hard... pretty damn fast

            //The greens seem to be in the 7.5 range (hide the buttons anyway)
            float LastCardButtonSpeed = 0;

            if (mPlayersBestSpeed > 0)
            {
                //Spit out the button speed for each button
                LastCardButtonSpeed = (mPlayersBestSpeed / LastCardButtonCount);

                //Grab a random number by difficulty and slap it up on the basepoint
                switch (ProfileScreen.mDifficulty)
                {
                    case ProfileScreen.Difficulty.Easy:
                        LastCardButtonSpeed = UnityEngine.Random.Range((LastCardButtonSpeed * 1.5f), (LastCardButtonSpeed * 1.75f));
                        break;
                    case ProfileScreen.Difficulty.Normal:
                        LastCardButtonSpeed = UnityEngine.Random.Range((LastCardButtonSpeed * 1.00f), (LastCardButtonSpeed * 1.15f));
                        break;
                    case ProfileScreen.Difficulty.Hard:
                        LastCardButtonSpeed = UnityEngine.Random.Range((LastCardButtonSpeed * 0.75f), (LastCardButtonSpeed * 1.0f));
                        break;
                }

                //Gotta accommodate for them hiding the buttons
                //It's more advantageous to click them fast with noticed colors than to try and click what you see
                //Needus a buffer anyways
                LastCardButtonSpeed += 0.15f;
            }
            else
            {
                //Default if they haven't played yet
                switch (ProfileScreen.mDifficulty)
                {
                    case ProfileScreen.Difficulty.Easy:
                        LastCardButtonSpeed = UnityEngine.Random.Range(0.8f, 1.5f);
                        break;
                    case ProfileScreen.Difficulty.Normal:
                        LastCardButtonSpeed = UnityEngine.Random.Range(0.65f, 1.0f);
                        break;
                    case ProfileScreen.Difficulty.Hard:
                        LastCardButtonSpeed = UnityEngine.Random.Range(0.50f, 0.8f);
                        break;
                }
            }

            return LastCardButtonSpeed;
        }
    }

    //Need to start off easy in who gets what, not too erratic
        //Probs say easy gets it 9 out of 10 times, normal 95 out of 100 times, hard 98 out of 100 times
    public static int ChanceForAIToAddCorrectButton
    {
        get
        {
            switch (ProfileScreen.mDifficulty)
            {
                case ProfileScreen.Difficulty.Easy:
                    return 90;

                case ProfileScreen.Difficulty.Normal:
                    return 95;

                case ProfileScreen.Difficulty.Hard:
                    return 98;

            }

            return 85;
        }
    }


    void Awake()
    {
        mLastCardDialog = this;
        m_Buttons = new LastCardButton[LastCardButtonCount];
        // One plus sign between each pair of buttons, so at least one button is needed or this
        // length goes negative.
        m_PlusSigns = new GameObject[m_Buttons.Length - 1];
    }



    public void Audio_LastCardSuceeded(bool play)
    {
        if (m_Audio_LastCardSuceeded != null
            && SoundOptionsScreen.mSoundEnabled)
        {
            if (play)
            {
                AudioSource.PlayClipAtPoint(m_Audio_LastCardSuceeded, transform.position);
            }
            else
            {
                // Stopping uses this object's own AudioSource, while playing uses a temporary one,
                // so a clip started here is not stopped by this.
                audio.Stop();
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
        m_TextMesh = GetComponentInChildren<TextMesh>();

        float scale = 0.75f;
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            m_Buttons[i] = (LastCardButton)Instantiate(m_LastCardButtonPrefab);
            m_Buttons[i].transform.localScale = new Vector3(
                m_Buttons[i].transform.localScale.x * scale,
                m_Buttons[i].transform.localScale.y * scale,
                1);
        }

        for (int i = 0; i < m_PlusSigns.Length; i++)
        {
            m_PlusSigns[i] = (GameObject)Instantiate(m_PlusSignPrefab);
        }

        SetPositions();
        ToggleButtons(false);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (m_IsVisible)
        {
            // Settles the round on the first frame after someone wins or every player has failed.
            if (m_LastCardWinner != null || DidAllPlayersFail())
            {
                float lastCardTime = 0;

                //Skip this is nobody won
                if (m_LastCardWinner != null)
                {
                    //Grab the time
                    lastCardTime = (Time.time - m_Time_Pattern_Shown);

                    //Grow the player one fire
                    IconFrame.AddProgressBlock(m_LastCardWinner.m_CardPosition);

                    //An opponent won the call
                    if (m_LastCardWinner.m_CardPosition != Globals.CardPosition.Player_Bottom)
                    {
                        //Fail, I mean Win
                        Player.mAwardStats[(int)Player.AwardStats.LastCardFailures_Round] += 1;
                        Player.mAwardStats[(int)Player.AwardStats.LastCardFailures_Match] += 1;
                    }

                    // The current player is the one on one card; if that player wins the call
                    // there is no penalty, otherwise that player draws two.
                    if (m_LastCardWinner.m_CardPosition == Globals.mCurrentPlayerPosition)
                    {
                        //Player Called LastCard, don't deal penalty cards
                    }
                    else
                    {
                        //Deal the cards
                        Deck.DealPenaltyCards(2, Globals.mCurrentPlayerPosition, PlayingCard.PenaltyCardType.LastCard);

                        //Mark player for elimination if playing that mode
                        if (ProfileScreen.mGameType == ProfileScreen.GameType.Elimination)
                        {
                            IconFrame.SetEliminated(Globals.mCurrentPlayerPosition, true);
                        }

                        if (ProfileScreen.mGameType == ProfileScreen.GameType.Elimination
                            && m_LastCardWinner.m_CardPosition == Globals.CardPosition.Player_Bottom
                            && m_LastCardWinner.m_Eliminated)
                        {
                            //Game mode completed, but don't mark it till the game is over
                            ProfileScreen.SetAwardsCompleted(Globals.CardPosition.Player_Bottom, ProfileScreen.Awards.From_The_Grave);
                        }

                        //Local player won the call in elimination mode
                        if (ProfileScreen.mGameType == ProfileScreen.GameType.Elimination
                            && m_LastCardWinner.m_CardPosition == Globals.CardPosition.Player_Bottom)
                        {
                            Player.mAwardStats[(int)Player.AwardStats.PlayersEliminated_Round]++;
                            Player.mAwardStats[(int)Player.AwardStats.PlayersEliminated_Match]++;
                        }
                    }

                    //Record stats for whoever won
                    ProfileScreen.IncrementRecordsValue(m_LastCardWinner.m_CardPosition, ProfileScreen.ProfileFields.Last_Cards_Won, 1.0f);
                    // Zero when nobody won, but this line is reached only when a winner exists.
                    ProfileScreen.IncrementRecordsValue(m_LastCardWinner.m_CardPosition, ProfileScreen.ProfileFields.Fastest_LastCard, lastCardTime);

                    //Record stats for this round
                    Player.InrementRoundStat(Player.RoundStats.LastCardsWon, m_LastCardWinner.m_CardPosition);
                    Player.InrementRoundStat(Player.RoundStats.FastestLastCard, m_LastCardWinner.m_CardPosition, lastCardTime);

                    Vector3 effectPosition = Globals.GetCardCenterPosition(m_LastCardWinner.m_CardPosition);
                    //Need to shift it up and completely Z into the camera so it's even with the bitmaps
                    effectPosition.z = -5;

                    ScrollingText3D scrollingText;
                    if (EffectManager.GetAvailableScrollingText(out scrollingText))
                    {
                        //Used "LAST CARD" as the caption since the strip doesn't alow ... or °
                        if (EffectManager.CountActiveScrollingTextForCaption("LAST CARD") <= 0)
                        {
                            scrollingText.ShowScrolling("LAST CARD" + "\n" + lastCardTime.ToString("f2") + " seconds", effectPosition, new Vector2(0, 0.015f), 1.0f);
                        }
                    }
                }
                else
                {
                    //No one won, deal penalty cards to everyone
                    if (Globals.mCurrentPlayerPosition == Globals.CardPosition.Player_Bottom)
                    {
                        //Fail, I mean Win
                        Player.mAwardStats[(int)Player.AwardStats.LastCardFailures_Round] += 1;
                        Player.mAwardStats[(int)Player.AwardStats.LastCardFailures_Match] += 1;
                    }

                    // Offsets 1 to 4 reach all four seats, assuming GetNextPlayerPosition wraps
                    // around the table.
                    for (int i = 1; i < 5; i++)
                    {
                        Deck.DealPenaltyCards(2, Globals.GetNextPlayerPosition(i), PlayingCard.PenaltyCardType.LastCard);
                    }
                }

                //Clear the winner
                m_LastCardWinner = null;

                HidePattern();

                int topPileIndex;
                Deck.GetTopPileCardIndex(out topPileIndex);
                if (topPileIndex != -1)
                {
                    // Finishes the card play that was held open while the challenge ran.
                    Deck.mCards[topPileIndex].HandleCardPlayed_End();
                }
            }
        }
	}

    /// <summary>
    /// With no players this returns true, which would end the round at once.
    /// </summary>
    public bool DidAllPlayersFail()
    {
        foreach (Player player in Globals.mPlayers)
        {
            if (player.m_LastCardCallStatus != Player.LastCardCallStatus.Failed)
            {
                return false;
            }
        }

        return true;
    }

    public void SetPositions()
    {
        float inc = 0.65f;

        for (int i = 0; i < m_Buttons.Length; i++)
        {
            // Centred on the dialog: with 5 buttons and step 0.65, offsets are -1.3, -0.65, 0,
            // 0.65, 1.3. Each plus sign sits halfway to the next button.
            m_Buttons[i].transform.position = new Vector3(
                renderer.bounds.center.x + ((i - (m_Buttons.Length - 1) * 0.5f) * inc),
                renderer.bounds.center.y,
                -6);

            if (i < m_PlusSigns.Length)
            {
                m_PlusSigns[i].transform.position = new Vector3(
                    m_Buttons[i].transform.position.x + (inc * .5f),
                    m_Buttons[i].transform.position.y,
                    m_Buttons[i].transform.position.z);
            }


        }
    }

    public void ToggleButtons(bool Show)
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            m_Buttons[i].renderer.enabled = Show;
            m_Buttons[i].HideIcons();

            if (i < m_PlusSigns.Length)
            {
                m_PlusSigns[i].renderer.enabled = Show;
            }
        }

        renderer.enabled = Show;
        m_TextMesh.renderer.enabled = Show;

        // Also sets m_IsVisible, which Update uses to decide when the round should be settled.
        m_LastCardButtonsControl.SetActiveRecursively(Show);

        m_IsVisible = Show;
    }

    private void GeneratePattern()
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            // Colours are drawn independently and can repeat.
            m_Buttons[i].SetColor((LastCardButton.ButtonColor)UnityEngine.Random.Range(0, 4));
        }
    }

    public void ShowPattern()
    {
        //Pattern could be one button with 4 positions, don't need to store it
        GeneratePattern();

        ToggleButtons(true);

        foreach (Player player in Globals.mPlayers)
        {
            player.StartLastCardCall();
        }

        // The start time is taken after the players are set up; the winner's time is measured from
        // here in Update.
        m_Time_Pattern_Shown = Time.time;

        //Track the analytics
        SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatsType.LastCardsPlayed, 1.0f);
    }

    public void HidePattern()
    {
        m_LastCardWinner = null;
        ToggleButtons(false);

        foreach (Player player in Globals.mPlayers)
        {
            player.EndLastCardCall();
        }
    }


    /// <summary>
    /// Checks one tap against the colour at that position in the pattern; index must be below the
    /// button count.
    /// </summary>
    public bool ProcessButton(LastCardButton.ButtonColor buttonColor, int index)
    {
        return (m_Buttons[index].m_ButtonColor == buttonColor);
    }

    public void MarkButtonResult(int index, bool failed)
    {
        if (failed)
        {
            m_Buttons[index].ToggleRedX(true);
        }
        else
        {
            m_Buttons[index].ToggleGreenCheck(true);
        }
    }

    //Used by local human player to know how to mark his board
    public LastCardButton.ButtonColor GetButtonColorForIndex(int index)
    {
        return m_Buttons[index].m_ButtonColor;
    }
}
