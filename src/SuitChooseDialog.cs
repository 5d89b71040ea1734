using UnityEngine;

/// <summary>
/// Shown by PlayingCard.CardMoveStopped once a Joker's five penalty cards have landed. The Joker's
/// player picks the suit to follow: the bottom player by clicking one of four suit cards, a
/// computer player after a short delay.
/// </summary>
public class SuitChooseDialog : MonoBehaviour
{
    public static SuitChooseDialog mSuitChooseDialog = null;

    public PlayingCard m_CardPrefab;
    public float m_CardSpacing = 1.0f;
    public float m_AIChooseDelay = 1.5f;

    public bool m_IsVisible;

    private PlayingCard[] m_SuitCards;

    // The card at each index stands for the same suit in both arrays.
    private static PlayingCard.Suit[] mSuits = new PlayingCard.Suit[]
    {
        PlayingCard.Suit.Hearts, PlayingCard.Suit.Diamonds, PlayingCard.Suit.Spades, PlayingCard.Suit.Clubs
    };
    private static PlayingCard.Suit[] mCenterSuits = new PlayingCard.Suit[]
    {
        PlayingCard.Suit.Hearts_Center, PlayingCard.Suit.Diamonds_Center, PlayingCard.Suit.Spades_Center, PlayingCard.Suit.Clubs_Center
    };

    void Awake()
    {
        mSuitChooseDialog = this;
    }

    void Start()
    {
        m_SuitCards = new PlayingCard[mCenterSuits.Length];

        for (int i = 0; i < m_SuitCards.Length; i++)
        {
            m_SuitCards[i] = (PlayingCard)Instantiate(m_CardPrefab);
            m_SuitCards[i].m_suit = mCenterSuits[i];
            // HUD keeps the card out of the deck, the hands and the pile; only CardClicked is
            // raised for it.
            m_SuitCards[i].SetPosition(Globals.CardPosition.HUD);
            m_SuitCards[i].InitSourceRect();

            // A row centred on the dialog, in front of it.
            m_SuitCards[i].transform.position = new Vector3(
                transform.position.x + ((i - (m_SuitCards.Length - 1) * 0.5f) * m_CardSpacing),
                transform.position.y,
                transform.position.z - 1);

            // FaceUp leaves HUD cards alone, so the card backs are turned off here and stay off.
            foreach (PlayingCardBack cardBack in m_SuitCards[i].GetComponentsInChildren<PlayingCardBack>())
            {
                cardBack.renderer.enabled = false;
            }

            m_SuitCards[i].CardClicked += new PlayingCard.CardClicked_EventHandler(SuitCard_CardClicked);
        }

        ToggleVisibility(false);
    }

    public void ToggleVisibility(bool show)
    {
        renderer.enabled = show;

        for (int i = 0; i < m_SuitCards.Length; i++)
        {
            m_SuitCards[i].renderer.enabled = show;
        }

        m_IsVisible = show;

        if (show && Globals.mCurrentPlayerPosition != Globals.CardPosition.Player_Bottom)
        {
            Invoke("ChooseSuitForCurrentPlayer", m_AIChooseDelay);
        }
    }

    /// <summary>
    /// HUD cards raise CardClicked even while hidden, so clicks count only while the dialog is up
    /// and it is the bottom player's pick.
    /// </summary>
    void SuitCard_CardClicked(PlayingCard sender)
    {
        if (m_IsVisible && Globals.mCurrentPlayerPosition == Globals.CardPosition.Player_Bottom)
        {
            for (int i = 0; i < m_SuitCards.Length; i++)
            {
                if (m_SuitCards[i] == sender)
                {
                    ChooseSuit(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A computer player names the suit it holds most of; ties go to the earlier suit in mSuits.
    /// </summary>
    void ChooseSuitForCurrentPlayer()
    {
        int bestIndex = 0;
        int bestCount = -1;

        for (int i = 0; i < mSuits.Length; i++)
        {
            int count = Deck.CountCardsInPositionForSuit(Globals.mCurrentPlayerPosition, mSuits[i]);
            if (count > bestCount)
            {
                bestCount = count;
                bestIndex = i;
            }
        }

        ChooseSuit(bestIndex);
    }

    void ChooseSuit(int suitIndex)
    {
        // The Joker on top of the pile takes the suit; IsCardPlayable and SetSourceRect read the
        // override.
        int pileIndex;
        Deck.GetTopPileCardIndex(out pileIndex);
        Deck.mCards[pileIndex].m_suit = mSuits[suitIndex];
        Deck.mCards[pileIndex].m_overrideSuit = mCenterSuits[suitIndex];
        Deck.mChosenSuit = mSuits[suitIndex];

        ToggleVisibility(false);

        // The turn passes as after a Two's penalty: the player who drew the five cards loses the
        // turn, and in Elimination is out.
        Globals.CardPosition nukedPosition = Globals.GetNextPlayerPosition(1);
        Globals.AdvanceNextPlayerPosition(2);

        if (ProfileScreen.mGameType == ProfileScreen.GameType.Elimination)
        {
            IconFrame.SetEliminated(nukedPosition, true);
        }
    }
}
