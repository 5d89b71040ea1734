/*
 * Drives one card of a shedding-type card game: where it sits, how it moves, how it looks and what
 * happens when it is played. SetPosition records a target position and order index and raises
 * m_AwaitingMove. FixedUpdate then slides the card toward its fanned slot, calling CardMoveStarted
 * on the first step and CardMoveStopped on arrival. A card arriving on the pile runs
 * HandleCardPlayed_Begin and then HandleCardPlayed_End, which apply the rank's effect, record
 * stats and check for game over. State is shared through the static Globals, Deck, Player and
 * ProfileScreen members, and through the static mPlayerOfTheFirstTwo, which spans a whole chain of
 * Twos.
 */
using System;
using System.Linq;
using UnityEngine;
using static SharedCode;

public partial class PlayingCard : MonoBehaviour, IComparable<PlayingCard>
{
    /// <summary>
    /// The event is raised only from UpdateCard, and only when the card is in the HUD position and
    /// the left mouse button goes down over its bounds.
    /// </summary>
    public delegate void CardClicked_EventHandler(PlayingCard sender);
    public event CardClicked_EventHandler CardClicked;

    /// <summary>
    /// The _Center members act as override suits. IsCardPlayable maps each one back to its plain
    /// suit, and GetSourceRectIndex gives them their own atlas cells, 46 to 49.
    /// </summary>
    public enum Suit
    {
        Hearts, Diamonds, Spades, Clubs, Hearts_Center,
        Diamonds_Center, Spades_Center, Clubs_Center, NoSuit
    }

    public Suit m_suit = Suit.NoSuit;
    /// <summary>
    /// Read on the top pile card by IsCardPlayable and SetSourceRect. It is cleared by
    /// SetSourceRect once the card stops being the top pile card, and by Reset.
    /// </summary>
    public Suit m_overrideSuit = Suit.NoSuit;

    /// <summary>
    /// The numeric values double as points for Two through Ten in GetCardPoints. GetRankValue
    /// remaps Ace to 14 and Joker to 15 so they rank highest.
    /// </summary>
    public enum Rank
    {
        Joker = 14, King = 13, Queen = 12, Jack = 11, Ten = 10, Nine = 9,
        Eight = 8, Seven = 7, Six = 6, Five = 5, Four = 4,
        Three = 3, Two = 2, Ace = 1
    };

    public Rank m_rank = Rank.Joker;

    /// <summary>
    /// Marks cards dealt as penalties. CardMoveStopped reads the mark on arrival to show an
    /// explosion and, for Joker penalties, possibly open the suit dialog, then sets it back to
    /// None.
    /// </summary>
    public enum PenaltyCardType
    {
        None, Joker, Two, LastCard
    }

    public Vector2 m_tiling = new Vector2(0.09f, 0.2f);
    public Vector2 m_offset = new Vector2(0.0f, -0.01f);

    /// <summary>
    /// Backing field for the write-only FaceUp property, so other code in this class reads this
    /// field directly.
    /// </summary>
    bool m_faceUp = false;

    /// <summary>
    /// Compared against Globals.mSelectedCard, Globals.mHighlightedCard and the head of
    /// Deck.mDealCardIdentities to recognise this card instance.
    /// </summary>
    [HideInInspector]
    public int m_identity;

    public Globals.CardPosition m_CardPosition = Globals.CardPosition.None;
    /// <summary>
    /// Holds the position the card left on its last SetPosition. CardMoveStopped uses it to play
    /// the draw sound for cards coming from the Deck.
    /// </summary>
    public Globals.CardPosition m_LastPosition = Globals.CardPosition.None;
    /// <summary>
    /// Stacking order within m_CardPosition. It is set to the number of cards already counted in
    /// the target position, so the newest card gets the highest index; it is -1 for HUD and None.
    /// </summary>
    [HideInInspector]
    public int m_OrderIndex = -1;

    /// <summary>
    /// True only while UpdatePosition is stepping the card toward its target.
    /// </summary>
    [HideInInspector]
    public bool m_CardIsMoving = false;
    /// <summary>
    /// Set by an animated SetPosition and cleared when UpdatePosition snaps the card onto its
    /// target.
    /// </summary>
    [HideInInspector]
    public bool m_AwaitingMove = false;
    /// <summary>
    /// Degrees the card rotates about its forward axis on each FixedUpdate step while moving.
    /// </summary>
    public float m_SpinSpeed = 10.0f;
    /// <summary>
    /// World units per FixedUpdate step. Deal cards move 2.5 times as fast, so 0.2 becomes 0.5.
    /// </summary>
    public float m_MoveSpeed = 0.2f;

    private static UnityEngine.Vector2 mTextureDrawablePercentage = new Vector2(0.9517383f, 0.80800784f);

    // Animated UV Variables
    private static float uvAnimationTileX = 10.0f;
    private static float uvAnimationTileY = 6.0f;

    Color m_originalColor;
    /// <summary>
    /// Caches the last colour written, so SetRendererColor can skip writing the material when
    /// nothing changes.
    /// </summary>
    Color m_CurrentMaterialColor;
    Color m_DisabledColor = new Color(0.4f, 0.4f, 0.4f);

    [HideInInspector]
    public bool m_IsActive;
    [HideInInspector]
    public bool m_IsDealCard;
    [HideInInspector]
    public bool m_IsHiCard;
    [HideInInspector]
    public PenaltyCardType m_PenaltyCardType = PenaltyCardType.None;

    /// <summary>
    /// Set by TallyCard_End once this card's points have been handed to its owner.
    /// </summary>
    [HideInInspector]
    public bool m_HasBeenTallied;
    /// <summary>
    /// Makes TallyCard_Start score the card only on its first call.
    /// </summary>
    private bool m_TallyStarted = false;

    public AudioClip m_Audio_DealClip;
    public AudioClip m_Audio_PlayClip;
    public AudioClip m_Audio_DrawClip;
    public AudioClip m_Audio_TallyClip;

    //
    // Additional Cached 
    //
    [HideInInspector]
    public float m_DistanceFromTarget = 0.0f;
    bool m_IsFlashing = false;

    // Which card is the highest hi?
    [HideInInspector]
    public bool m_IsHighestHiCard = false;

    Vector3 m_OriginalScale;

    /// <summary>
    /// Cached Transform for the current Behaviour
    /// </summary>
    [HideInInspector]
    public Transform m_LocalTransform;

    ParticleEmitter[] m_ChildEmitters;    

    // Cache the shared Player for the first Two played in chain for Jack or Two
    public static Player mPlayerOfTheFirstTwo = null;

    /// <summary>
    /// Built lazily by the Caption getter and then reused.
    /// </summary>
    string m_caption;

    /// <summary>
    /// Taken from renderer.materials, which gives this renderer its own material instance, so tint
    /// and texture changes affect this card only.
    /// </summary>
    private Material m_RendererMaterial;

    private PlayingCardBack[] m_CardBacks;

    public GameObject m_CardOutline;

    /// <summary>
    /// Caches the transform, the starting scale, the material and its colour, and the child
    /// emitters and card backs. Later methods rely on these caches, apart from SetPosition's forced
    /// branch, which refetches the transform if it is null.
    /// </summary>
    void Awake()
    {
        // Turns off Unity's OnGUI layout pass for this behaviour.
        useGUILayout = false;

        m_LocalTransform = transform;
        m_OriginalScale = m_LocalTransform.localScale;

        m_RendererMaterial = renderer.materials[0];
        m_originalColor = m_RendererMaterial.color;
        m_CurrentMaterialColor = m_originalColor;

        ToggleOutline(false);

        m_ChildEmitters = GetComponentsInChildren<ParticleEmitter>();
        m_CardBacks = GetComponentsInChildren<PlayingCardBack>();
        // Called once here so that emitters start switched off, since no card is selected or
        // highlighted when the card wakes.
        ToggleParticleEmitter();
    }

    private void SetRendererColor(Color color)
    {
        if (m_CurrentMaterialColor != color)
        {
            m_RendererMaterial.color = color;
            m_CurrentMaterialColor = color;
        }
    }

    /// <summary>
    /// A request to show the outline is turned into a hide whenever the game is not in the Playing
    /// state, either dialog is open, or any card is still waiting to move. Hiding is never blocked.
    /// </summary>
    public void ToggleOutline(bool visible)
    {
        if (m_CardOutline != null)
        {
            if (visible)
            {
                if (Globals.mGameState != Globals.GameState.Playing ||
                    LastCardDialog.mLastCardDialog.m_IsVisible ||
                    SuitChooseDialog.mSuitChooseDialog.m_IsVisible ||
                    Deck.CountCardsAwaitingMove() > 0) {

                    visible = false;
                }
            }
            m_CardOutline.renderer.enabled = visible;
        }            
    }

    /// <summary>
    /// Orders cards by position enum value first and by order index second. For example, two Pile
    /// cards with indexes 0 and 2 compare as -1.
    /// </summary>
    public int CompareTo(PlayingCard other)
    {
        if (m_CardPosition.CompareTo(other.m_CardPosition) != 0)
            return m_CardPosition.CompareTo(other.m_CardPosition);
        else
            return m_OrderIndex.CompareTo(other.m_OrderIndex);
    }

    public void SetPosition(Globals.CardPosition cardPosition)
    {
        SetPosition(cardPosition, false);
    }

    /// <summary>
    /// Only records the target; the actual motion happens in UpdatePosition unless forcePosition is
    /// set. Calling it always cancels a move in progress and hides the outline.
    /// </summary>
    public void SetPosition(Globals.CardPosition cardPosition, bool forcePosition)
    {   
        m_CardIsMoving = false;
        m_LastPosition = m_CardPosition;
        ToggleOutline(false);

        // HUD and None cards are taken out of the ordering and never animate.
        if (cardPosition == Globals.CardPosition.HUD ||
            cardPosition == Globals.CardPosition.None)
        {
            m_CardPosition = cardPosition;
            m_OrderIndex = -1;
            m_AwaitingMove = false;
            
        }
        else
        {
            Globals.CardPosition originalPosition = m_CardPosition;

            // Twos, Fours and Jokers become active whenever they are placed anywhere other than
            // HUD or None, which includes landing on the pile or being drawn into a hand.
            if (m_rank == Rank.Two || m_rank == Rank.Four || m_rank == Rank.Joker)
            {
                m_IsActive = true;
            }

            int startingCardsForPlayer = Deck.CountCardsInPosition(m_CardPosition);

            // The index is counted before m_CardPosition changes, so the card does not count
            // itself. For example, a pile holding 3 cards gives index 3.
            m_OrderIndex = Deck.CountCardsInPosition(cardPosition);
            m_CardPosition = cardPosition;

            // A forced placement teleports to the position's centre without the fan offset from
            // GetAdjustedPosition and applies the final scale at once.
            if (forcePosition)
            {
                    Vector2 position = Globals.GetCardCenterPosition2D(m_CardPosition);
                    if (m_LocalTransform == null)
                        m_LocalTransform = transform;
                    m_LocalTransform.position = new Vector3(position.x, position.y, m_LocalTransform.position.z);
                    ToggleScale();
            }
            else
            {
                // UpdatePosition picks this flag up on the next FixedUpdate and starts the move.
                m_AwaitingMove = true;
            }
        }
    }

    /// <summary>
    /// Runs from CardMoveStarted at the start of a move to choose the face: hi cards are always
    /// face up, Deck cards show back 0, the pile and the bottom hand are face up, and other hands
    /// show back 45 while face down.
    /// </summary>
    private void HandlePositionChanged()
    {
        if (m_IsHiCard)
        {
            FaceUp = true;
        }
        else
        {
            switch (m_CardPosition)
            {
                case Globals.CardPosition.Deck:
                    ToggleCardBackByIndex(0);
                    break;
                case Globals.CardPosition.Pile:
                    FaceUp = true;
                    break;
                case Globals.CardPosition.HUD:
                    break;
                case Globals.CardPosition.Player_Bottom:
                    FaceUp = true;
                    break;
                default:
                    if (!m_faceUp)
                        ToggleCardBackByIndex(45);
                    break;
            }
        }
    }

    /// <summary>
    /// While the card tally is shown, requests to turn cards face down are ignored, so tallied
    /// cards stay visible. In the HUD position only the field changes and the renderers are left
    /// alone.
    /// </summary>
    public bool FaceUp
    {
        set 
        {
            if (Globals.mShowCardTally == true && value == false)
            {
                return;
            }

            m_faceUp = value;
            
            if (m_CardPosition != Globals.CardPosition.HUD)
            {
                // Only the front renderer differs between the two branches; both select card back
                // 0 among the child backs.
                if (m_faceUp)
                {
                    renderer.enabled = true;
                    ToggleCardBackByIndex(0);
                }
                else
                {
                    renderer.enabled = false;
                    ToggleCardBackByIndex(0);
                }
            }
        }
    }

    /// <summary>
    /// Enables exactly the child backs whose m_cardIndex equals index and disables every other
    /// back. Index 55 also asks for the outline, which ToggleOutline may still refuse.
    /// </summary>
    public void ToggleCardBackByIndex(int index)
    {
        int cardIndex;

        for (int j = 0; j < m_CardBacks.Length; j++)
        {
            cardIndex = m_CardBacks[j].m_cardIndex;
            m_CardBacks[j].renderer.enabled = (cardIndex == index);
        }

        if (index == 55)           
            ToggleOutline(true);
        else
            ToggleOutline(false);
    }

    /// <summary>
    /// Ordering value rather than points. For example, King gives 13, Ace 14 and Joker 15, while
    /// Two to Queen keep their enum values.
    /// </summary>
    public int GetRankValue()
    {
        switch (m_rank)
        {
            case Rank.Joker:
                return 15;
            case Rank.Ace:
                return 14;
        }

        return (int)m_rank;
    }

    public bool CardIsMoving
    {
        get
        {
            return m_CardIsMoving;
        }
    }

    /// <summary>
    /// Scans every card in Deck.mCards. It returns false as soon as any card in the same position
    /// has a higher order index, so a lone card, or one tied with others, counts as topmost.
    /// </summary>
    public bool IsTopmostCardInPosition()
    {
        for (int i = 0; i < Deck.mTotalCardsInDeck; i++)
        {
            if (Deck.mCards[i].m_CardPosition == m_CardPosition && Deck.mCards[i].m_OrderIndex > m_OrderIndex)
               return false;
        }
        return true;
    }

    public bool IsTopmostDeckCard()
    {
        return (m_CardPosition == Globals.CardPosition.Deck && IsTopmostCardInPosition());
    }

    /// <summary>
    /// Per-frame input and tint handling, run only while the game is not paused. Deck and
    /// bottom-hand cards handle clicks and colour; HUD cards raise CardClicked; other positions run
    /// the Two flash.
    /// </summary>
    void UpdateCard()
    {   
        if (Globals.mGameState == Globals.GameState.Playing)
        {
            ToggleParticleEmitter();

            if (m_CardPosition == Globals.CardPosition.Deck || m_CardPosition == Globals.CardPosition.Player_Bottom)
            {
                if (m_CardPosition == Globals.CardPosition.Deck)
                {
                    // A click on the deck draws only on the human player's turn and only when that
                    // hand has no playable card.
                    if (Globals.mCurrentPlayerPosition == Globals.CardPosition.Player_Bottom &&
                        !Deck.DoesPositionHavePlayableCard(Globals.mCurrentPlayerPosition))
                    {
                        // Only the topmost deck card reacts. Hovering it clears any selected hand
                        // card so the draw click is not mixed with a drag.
                        if (IsTopmostDeckCard() && IsMouseInBounds())
                        {
                            Globals.mSelectedCard = null;

                            if (Input.GetMouseButtonDown(0))
                            {
                                HandleCardClicked();
                            }
                        }
                    }
                    SetRendererColor(m_originalColor);
                }
                else
                {
                    // A card that is selected or highlighted is tinted yellow.
                    if ((Globals.mSelectedCard != null && Globals.mSelectedCard.m_identity == m_identity) ||
                        (Globals.mHighlightedCard != null && Globals.mHighlightedCard.m_identity == m_identity))
                    {
                        SetRendererColor(Color.yellow);
                    }
                    else
                    {
                        // && binds tighter than ||. This branch only sees Player_Bottom cards, so
                        // the first test is false and the card keeps its colour only when it is
                        // playable, no card is waiting to move, and the suit dialog is closed;
                        // otherwise it is greyed.
                        if ((m_CardPosition != Globals.CardPosition.Player_Bottom ||
                       IsCardPlayable() && Deck.CountCardsAwaitingMove() <= 0) &&
                       !SuitChooseDialog.mSuitChooseDialog.m_IsVisible)
                        {
                            SetRendererColor(m_originalColor);
                        }
                        else
                        {
                            SetRendererColor(m_DisabledColor);
                        }
                    }
                }

                // Returns early so bottom-hand and deck cards never reach the flash logic or the
                // selection clearing below.
                return;
            }
            else if (m_CardPosition == Globals.CardPosition.HUD)
            {
                if (IsMouseInBounds())
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (CardClicked != null)
                            CardClicked(this);
                    }
                }

                return;
            }
            else
            {
                // Reached for the Pile and the opponents' hands, where an active Two on the pile
                // flashes.
                UpdateFlash();
            }
            // A card outside the bottom hand, deck and HUD cannot stay selected, so the selection
            // is dropped once it lands elsewhere.
            if (Globals.mSelectedCard != null)
            {
                if (Globals.mSelectedCard.m_identity == m_identity)
                    Globals.mSelectedCard = null;
            }
        }
        else
        {
            SetRendererColor(m_originalColor);
        }
    }

    /// <summary>
    /// Starts a single ToggleFlash chain when this card becomes an active Two on the pile; the
    /// m_IsFlashing flag keeps a second chain from starting on later frames.
    /// </summary>
    void UpdateFlash()
    {
        if (m_CardPosition == Globals.CardPosition.Pile &&
            m_IsActive && m_rank == Rank.Two)
        {
            if (!m_IsFlashing)
            {
                m_IsFlashing = true;
                Invoke("ToggleFlash", 0.5f);                           
            }
        }
        else
        {
            if (m_IsFlashing)
            {
                m_IsFlashing = false;
            }
            SetRendererColor(m_originalColor);
        }
    }

    /// <summary>
    /// Alternates between red and the original colour, rescheduling itself every 0.25 seconds while
    /// the card is still an active pile Two. Once UpdateFlash clears m_IsFlashing or play stops,
    /// the next call restores the colour and schedules nothing more.
    /// </summary>
    void ToggleFlash()
    {
        if (m_IsFlashing && Globals.mGameState == Globals.GameState.Playing)
        {
            if (m_CurrentMaterialColor == m_originalColor)
                SetRendererColor(Color.red);
            else
                SetRendererColor(m_originalColor);

            if (m_CardPosition == Globals.CardPosition.Pile &&
                m_IsActive && m_rank == Rank.Two)
            {
                Invoke("ToggleFlash", 0.25f);
            }
        }
        else
        {
            SetRendererColor(m_originalColor);
        }
   }

    public bool IntersectsWithPile()
    {
        return IntersectsWithPile(1.0f);
    }
    
    /// <summary>
    /// Compares the 2D distance between the card and the pile centre with the half-diagonal of the
    /// card's bounds, scaled. For example, extents of (0.5, 0.7) give about 0.86, and a percentage
    /// of 0.5 makes the threshold about 0.43.
    /// </summary>
    public bool IntersectsWithPile(float percentageToCheck)
    {
        Vector2 pilePosition = Globals.GetCardCenterPosition2D(Globals.CardPosition.Pile);
        Vector2 cardPosition = new Vector2(m_LocalTransform.position.x, m_LocalTransform.position.y);
        
        return (Vector2.Distance(pilePosition, cardPosition) < renderer.bounds.extents.magnitude * percentageToCheck);      
    }

    public bool IsMouseInPile()
    {
        Vector2 pilePosition = Globals.GetCardCenterPosition2D(Globals.CardPosition.Pile);
        // Uses the first camera in Camera.allCameras. The Vector3 is turned into a Vector2 for the
        // distance, so depth is ignored.
        Vector3 mousePosition = Camera.allCameras[0].ScreenToWorldPoint(Input.mousePosition);

        return (Vector2.Distance(pilePosition, mousePosition) < renderer.bounds.extents.magnitude);
    }

    /// <summary>
    /// Tests the mouse ray against the renderer's axis-aligned world bounds, so a rotated card is
    /// hit over its whole bounding box rather than its exact outline.
    /// </summary>
    public bool IsMouseInBounds()
    {
        Ray ray = Camera.allCameras[0].ScreenPointToRay(Input.mousePosition);
        return gameObject.renderer.bounds.IntersectRay(ray);
    }

    /// <summary>
    /// True when the cursor is inside the bounds and above the vertical centre of the bounds.
    /// </summary>
    public bool IsMouseInUpperPercentage()
    {
        return (Camera.allCameras[0].ScreenToWorldPoint(Input.mousePosition).y > (gameObject.renderer.bounds.center.y) && IsMouseInBounds());
    }

    /// <summary>
    /// Child emitters emit only while the left button is held on the selected or highlighted card;
    /// that case also shows the deck's hint box. Each emitter's flag is written only when it
    /// differs from the wanted value.
    /// </summary>
    public void ToggleParticleEmitter()
    {
        if (Input.GetMouseButton(0) &&
            ((Globals.mSelectedCard != null && Globals.mSelectedCard.m_identity == m_identity) ||
             (Globals.mHighlightedCard != null && Globals.mHighlightedCard.m_identity == m_identity)))
        {
            for (int j = 0; j < m_ChildEmitters.Length; j++)
            {
                if (!m_ChildEmitters[j].emit)
                    m_ChildEmitters[j].emit = true;
            }

            Deck.mDeck.ToggleCardHintBox(true);
        }
        else
        {
            for (int j = 0; j < m_ChildEmitters.Length; j++)
            {
                if (m_ChildEmitters[j].emit)
                    m_ChildEmitters[j].emit = false;
            }
        }
    }

    /// <summary>
    /// The checks run in a fixed order. Only cards in the current player's position qualify. An
    /// active Two on top allows only Twos. Jacks and Jokers are wild. Exactly three active progress
    /// blocks for this position allow any card. A chosen override suit then demands that suit,
    /// whatever the rank. Otherwise the card needs the same suit or the same rank as the top card.
    /// An empty pile makes nothing playable.
    /// </summary>
    public bool IsCardPlayable()
    {
        if (m_CardPosition != Globals.mCurrentPlayerPosition)
            return false;

        int pileIndex;
        Deck.GetTopPileCardIndex(out pileIndex);

        if (pileIndex > -1)
        {
            // Override playable status for Twos
            if (Deck.mCards[pileIndex].m_IsActive && Deck.mCards[pileIndex].m_rank == Rank.Two)
            {
                if (m_rank == Rank.Two)
                    return true;
                else
                    return false;
            }

            if (m_rank == Rank.Jack || m_rank == Rank.Joker)
                return true;
            
            if (IconFrame.CountActiveProgressBlocks(m_CardPosition) == 3)
                return true;

            // When the top card carries a chosen suit, only suit decides. For example, with
            // Hearts_Center chosen, a Nine of Hearts is playable and a Nine of Spades is not.
            switch (Deck.mCards[pileIndex].m_overrideSuit)
            {
                case Suit.Clubs_Center: return m_suit == Suit.Clubs;
                case Suit.Diamonds_Center: return m_suit == Suit.Diamonds;
                case Suit.Hearts_Center: return m_suit == Suit.Hearts;
                case Suit.Spades_Center: return m_suit == Suit.Spades;
            }


            if (pileIndex > -1 && m_rank != Rank.Jack && m_rank != Rank.Joker &&
                m_suit != Deck.mCards[pileIndex].m_suit && m_rank != Deck.mCards[pileIndex].m_rank)
                return false;
            else
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false if any playable card in the same position has a higher order index, so it
    /// picks out the last playable card in the hand's order. It does not check whether this card is
    /// playable itself.
    /// </summary>
    public bool IsBestPlayableCardInPosition()
    {
        for (int i = 0; i < Deck.mTotalCardsInDeck; i++)
        {
            if (Deck.mCards[i].m_CardPosition == m_CardPosition && 
                Deck.mCards[i].IsCardPlayable() && Deck.mCards[i].m_OrderIndex > m_OrderIndex)
                return false;
        }
        return true;
    }

    /// <summary>
    /// All four audio helpers play their clip at the card's position only when the clip is assigned
    /// and sound is enabled.
    /// </summary>
    public void AudioPlayDeal()
    {
        if (m_Audio_DealClip != null && SoundOptionsScreen.mSoundEnabled)
            AudioSource.PlayClipAtPoint(m_Audio_DealClip, transform.position);
    }

    public void AudioPlayDraw()
    {
        if (m_Audio_DrawClip != null && SoundOptionsScreen.mSoundEnabled)
            AudioSource.PlayClipAtPoint(m_Audio_DrawClip, transform.position);
    }

    public void AudioPlayPlayed()
    {
        if (m_Audio_PlayClip != null && SoundOptionsScreen.mSoundEnabled)
            AudioSource.PlayClipAtPoint(m_Audio_PlayClip, transform.position);
    }

    public void AudioPlayTally()
    {
        if (m_Audio_TallyClip != null && SoundOptionsScreen.mSoundEnabled)
            AudioSource.PlayClipAtPoint(m_Audio_TallyClip, transform.position);
    }

    /// <summary>
    /// Handles a human click. A deck card is drawn into the bottom hand when it is the human
    /// player's turn with nothing playable; a bottom-hand card is sent to the pile. The pile
    /// effects then run later, from CardMoveStopped, when the card lands.
    /// </summary>
    public void HandleCardClicked()
    {
        if (m_CardPosition == Globals.CardPosition.Deck)
        {
            if (IsPlayersTurn(Globals.CardPosition.Player_Bottom) &&
                !Deck.DoesPositionHavePlayableCard(Globals.CardPosition.Player_Bottom))
            {
                if (HandLocation.mDeck_HandLocation != null)
                {
                    // Turns off the deck hand location's card back, which SetSourceRect blinks to
                    // prompt a draw.
                    HandLocation.mDeck_HandLocation.ToggleCardBack(false);
                }

                DrawCard(Globals.CardPosition.Player_Bottom);

                // Both the per-round and the per-match draw counters are raised for the human
                // player.
                Player.mAwardStats[(int)Player.AwardStats.CardsDrawn_Round]++;
                Player.mAwardStats[(int)Player.AwardStats.CardsDrawn_Match]++;

                FaceUp = true;
            }
        }
        else if (m_CardPosition == Globals.CardPosition.Player_Bottom)
        {
                SetPosition(Globals.CardPosition.Pile);
                // Re-sorting right after SetPosition reorders the cards in each position using the
                // new target and order index.
                Deck.SortAndReorderPositions();
        }
    }

    /// <summary>
    /// Lets an AI play any card whose position is not the bottom hand, the Deck or the Pile; the
    /// move and its effects then follow the same path as a human play.
    /// </summary>
    public void HandleCardClickedAI()
    {
        if (m_CardPosition != Globals.CardPosition.Player_Bottom &&
            m_CardPosition != Globals.CardPosition.Deck && m_CardPosition != Globals.CardPosition.Pile)
        {
            SetPosition(Globals.CardPosition.Pile);
            Deck.SortAndReorderPositions();
        }
    }

    /// <summary>
    /// The draw stat is recorded first, for any caller. Everything else happens only when the
    /// drawing player is the current player and the game is in the Playing state.
    /// </summary>
    public void DrawCard(Globals.CardPosition newPosition)
    {
        Player.InrementRoundStat(Player.RoundStats.CardsDrawn, newPosition);

        if (newPosition == Globals.mCurrentPlayerPosition &&
            Globals.mGameState == Globals.GameState.Playing)
        {
            EffectManager.HideActiveScrollingTextForCaption("DRAW");

            ProfileScreen.IncrementRecordsValue(
                newPosition, ProfileScreen.ProfileFields.Cards_Dealt, 1.0f);

            // Drawing a non-Four ends any run of active Fours and credits it to the drawing
            // player.
            if (m_rank != Rank.Four)
                FinalizeActiveFours(newPosition);
            
            SetPosition(newPosition);
            Deck.SortAndReorderPositions();
            Deck.DeactivateAllPileCards();

            // m_CardPosition was already switched by SetPosition while the card is still
            // travelling, so the playability test sees the card as part of the hand. A playable
            // draw keeps the turn; an unplayable draw passes it on.
            if (IsCardPlayable())
            {
                // Update waiting for shown on last card drawn
                if (m_CardPosition != Globals.CardPosition.Player_Bottom)
                {
                    Player player;
                    // The drawing player is looked up first, and mWaitingOnPlayer is set only when
                    // that lookup finds a player.
                    Globals.GetPlayerForPosition(newPosition, out player);

                    if (player != null)
                    {
                        Globals.GetPlayerForPosition(Globals.mCurrentPlayerPosition, out Globals.mWaitingOnPlayer);
                    }
                }
            }
            else
            {
                Globals.AdvanceNextPlayerPosition();

            }
        }
    }

    /// <summary>
    /// When any Fours are active, records the number attributed to this player's last run as
    /// Fours_In_A_Row and then deactivates every active Four.
    /// </summary>
    public void FinalizeActiveFours(Globals.CardPosition playerOfCard)
    {
        int activeFours = Deck.CountActiveFours();

        if (activeFours > 0)
        {
            activeFours = Deck.CountActiveFoursForLastPosition(playerOfCard);
            ProfileScreen.IncrementRecordsValue(playerOfCard, ProfileScreen.ProfileFields.Fours_In_A_Row, activeFours);
            Deck.DeactivateActiveFours();
        }
    }

    /// <summary>
    /// First stage of applying a card that has landed on the pile. It clears any chosen suit, since
    /// the new top card replaces it.
    /// </summary>
    public void HandleCardPlayed_Begin()
    {
        Globals.CardPosition playerPosition = Globals.mCurrentPlayerPosition;

        if (Deck.mChosenSuit != Suit.NoSuit)
        {
            Deck.mChosenSuit = Suit.NoSuit;
        }

        // The count is taken after the card left the hand, so 1 means one card remains. A Four
        // only shows floating text, because the player moves again; any other rank opens the
        // last-card dialog and returns without applying its effect here.
        if (Deck.CountCardsInPosition(playerPosition) == 1 &&
            LastCardDialog.mLastCardDialog != null && !LastCardDialog.mLastCardDialog.m_IsVisible)
        {
            if (m_rank == Rank.Four)
            {
                Vector3 position = Globals.GetCardCenterPosition(m_CardPosition);
                position.z = -5.0f;

                ScrollingText3D scrollingText;
                if (EffectManager.GetAvailableScrollingText(out scrollingText) &&
                    EffectManager.CountActiveScrollingTextForCaption("LAST CARD") <= 0)
                {
                    scrollingText.ShowScrolling("LAST CARD", position, new Vector2(0, 0.015f), 1.0f);
                }
            }
            else
            {
                LastCardDialog.mLastCardDialog.ShowPattern();
                return;
            }
        }

        HandleCardPlayed_End();
    }

    /// <summary>
    /// Second stage: end opposing runs, record stats, apply the rank's effect, then check for game
    /// over.
    /// </summary>
    public void HandleCardPlayed_End()
    {
        Globals.CardPosition playerPosition = Globals.mCurrentPlayerPosition;

        ScrollingText3D scrollingText;
        Vector3 position;

        // Both counts are taken before this card's effect and include this card when it is itself
        // an active Two or Four. For example, a third Two in a row gives 3.
        int activeTwos = Deck.CountActiveTwos();
        int activeFours = Deck.CountActiveFours();

        // A non-Four ends the Four run, and a non-Two ends the Two chain.
        if (activeFours > 0 && m_rank != Rank.Four)
        {
            FinalizeActiveFours(playerPosition);
        }

        if (activeTwos > 0 && m_rank != Rank.Two)
        {
            Deck.DeactivateActiveTwos();
        }

        ProfileScreen.IncrementRecordsValue(
            playerPosition, ProfileScreen.ProfileFields.Cards_Played, 1.0f);

        Player.InrementRoundStat(
            Player.RoundStats.CardsPlayed, playerPosition);

        switch (m_rank)
        {
            // Ace reverses the direction of play and then advances to the next player in the new
            // direction.
            case Rank.Ace:
                if (EffectManager.GetAvailableScrollingText(out scrollingText))
                {
                    position = Globals.GetCardCenterPosition(playerPosition);
                    position.z = position.z - 5.0f;
                    scrollingText.ShowScrolling("REVERSE", position, new Vector2(0, 0.015f), 1.0f);
                }

                Deck.mDeck.Audio_Reversed();
                Globals.ReversePlayDirection();
                Globals.AdvanceNextPlayerPosition();
                ProfileScreen.IncrementRecordsValue(
                 playerPosition, ProfileScreen.ProfileFields.Aces_Played, 1.0f);

                Player.InrementRoundStat(
                    Player.RoundStats.AcesPlayed, playerPosition);
                break;
            // Joker adds a progress block for its player. When the human plays it, the next player
            // is also marked as nuked, which feeds the Ruthless award. The five penalty cards are
            // dealt one second later by DealNukePenaltyCards; this case itself does not advance
            // the turn.
            case Rank.Joker:
                if (EffectManager.mNukeEffect != null)
                {
                    EffectManager.mNukeEffect.ShowNukeEmitters();
                }

                IconFrame.AddProgressBlock(playerPosition);

                Deck.mDeck.Audio_NukeDrop();
                
                if (playerPosition == Globals.CardPosition.Player_Bottom)
                {
                    Player.SetPlayersNuked(Globals.GetNextPlayerPosition(1));
                    CheckAwardStatus_Ruthless();

                    if (ProfileScreen.mGameType == ProfileScreen.GameType.Elimination)
                    {
                        Player.mAwardStats[(int)Player.AwardStats.PlayersEliminated_Round]++;
                        Player.mAwardStats[(int)Player.AwardStats.EliminationsByJoker]++;
                        Player.mAwardStats[(int)Player.AwardStats.PlayersEliminated_Match]++;
                        SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatsType.PlayersEliminated, 1.0f);
                    }
                }

                Invoke("DealNukePenaltyCards", 1.0f);
                ProfileScreen.IncrementRecordsValue(
                    playerPosition, ProfileScreen.ProfileFields.Jokers_Played, 1.0f);

                Player.InrementRoundStat(
                    Player.RoundStats.JokersPlayed, playerPosition);
                break;
            case Rank.Jack:
                ProfileScreen.IncrementRecordsValue(
                    playerPosition, ProfileScreen.ProfileFields.Jacks_Played, 1.0f);

                Player.InrementRoundStat(
                    Player.RoundStats.JacksPlayed, playerPosition);
                Globals.AdvanceNextPlayerPosition();
                AudioPlayPlayed();
                break;
            // Seven shows SKIPPED over the next player, counts a skip against them, and advances
            // by 2 where the default case advances by 1.
            case Rank.Seven:
                if (EffectManager.GetAvailableScrollingText(out scrollingText))
                {
                    position = Globals.GetCardCenterPosition(Globals.GetNextPlayerPosition(1));
                    position.z = position.z - 5.0f;
                    scrollingText.ShowScrolling("SKIPPED", position, new Vector2(0, 0.015f), 1.0f);
                }

                Player.InrementRoundStat(
                    Player.RoundStats.TimesSkipped, Globals.GetNextPlayerPosition(1));

                Deck.mDeck.Audio_Skipped();
                Globals.AdvanceNextPlayerPosition(2);
                ProfileScreen.IncrementRecordsValue(
                    playerPosition, ProfileScreen.ProfileFields.Sevens_Played, 1.0f);

                Player.InrementRoundStat(
                    Player.RoundStats.SevensPlayed, playerPosition);
                break;
            // Four passes 0 to AdvanceNextPlayerPosition, where a Seven passes 2.
            case Rank.Four:
                if (EffectManager.GetAvailableScrollingText(out scrollingText))
                {
                    position = Globals.GetCardCenterPosition(playerPosition);
                    position.z = position.z - 5.0f;
                    scrollingText.ShowScrolling("PLAY AGAIN", position, new Vector2(0, 0.015f), 1.0f);
                }

                Globals.AdvanceNextPlayerPosition(0);
                ProfileScreen.IncrementRecordsValue(
                    playerPosition, ProfileScreen.ProfileFields.Fours_Played, 1.0f);

                Player.InrementRoundStat(
                    Player.RoundStats.FoursPlayed, playerPosition);
                AudioPlayPlayed();
                break;
            // Two either passes the chain on or ends it with a penalty.
            case Rank.Two:
                if (mPlayerOfTheFirstTwo == null)
                {                    
                    Globals.GetPlayerForPosition(playerPosition, out mPlayerOfTheFirstTwo);
                }

                AudioPlayPlayed();

                // Player isn't loosing, add another Two
                if (Deck.CountCardsInPositionForRank(Globals.GetNextPlayerPosition(1), Rank.Two) > 0)
                {
                    Globals.AdvanceNextPlayerPosition();
                }
                else // Player is loosing, deal 2 for each two in current chain
                {
                    // Exactly 8 active Twos grants both Two awards. A chain of more than 3 Twos
                    // with more than one active pile card from the position before the human's
                    // grants only Two_Timer.
                    if (activeTwos == 8)
                    {
                        ProfileScreen.SetAwardsCompleted(Globals.CardPosition.Player_Bottom, ProfileScreen.Awards.Two_Timer);
                        ProfileScreen.SetAwardsCompleted(Globals.CardPosition.Player_Bottom, ProfileScreen.Awards.Two_Impossible);
                    }
                    else if (activeTwos > 3 && 
                            Deck.CountActivePileCardsForPreviousPosition(Globals.CardPosition.Player_Bottom) > 1)
                    {
                        ProfileScreen.SetAwardsCompleted(Globals.CardPosition.Player_Bottom, ProfileScreen.Awards.Two_Timer);
                    }

                    // mPlayerOfTheFirstTwo must have been set, either by this Two or by an earlier
                    // one in the chain. A chain started by the human marks the penalised player as
                    // nuked.
                    if (mPlayerOfTheFirstTwo.m_CardPosition == Globals.CardPosition.Player_Bottom)
                    {
                        Player.SetPlayersNuked(Globals.GetNextPlayerPosition(1));
                        CheckAwardStatus_Ruthless();

                        if (ProfileScreen.mGameType == ProfileScreen.GameType.Elimination)
                        {
                            Player.mAwardStats[(int)Player.AwardStats.PlayersEliminated_Round]++;
                            Player.mAwardStats[(int)Player.AwardStats.EliminationsByTwo]++;
                            Player.mAwardStats[(int)Player.AwardStats.PlayersEliminated_Match]++;
                        }
                    }
                    else if (Globals.GetNextPlayerPosition(1) == mPlayerOfTheFirstTwo.m_CardPosition &&
                        playerPosition == Globals.CardPosition.Player_Bottom)
                    {
                        ProfileScreen.SetAwardsCompleted(Globals.CardPosition.Player_Bottom, ProfileScreen.Awards.What_Goes_Around);
                    }

                    Globals.CardPosition playerPositionToDeal = Globals.GetNextPlayerPosition(1);
                    IconFrame.AddProgressBlock(playerPosition);

                    Player.InrementRoundStat(
                        Player.RoundStats.TimesNuked, playerPositionToDeal);

                    Player.InrementRoundStat(
                        Player.RoundStats.CardsDrawn, playerPositionToDeal, activeTwos * 2);

                    Deck.DealPenaltyCards(activeTwos * 2,
                        playerPositionToDeal, PenaltyCardType.Two);

                    Deck.mDeck.Audio_Alarm(false);

                    // The chain length is credited to the player who started the chain, not to the
                    // one who ended it.
                    ProfileScreen.IncrementRecordsValue(
                        mPlayerOfTheFirstTwo.m_CardPosition, ProfileScreen.ProfileFields.Largest_Two_Chain, activeTwos);

                    Deck.DeactivateAllPileCards();
                    // Pile cards are deactivated, which stops the flashing, and the turn advances
                    // by 2 so the penalised player is skipped. The chain owner is then cleared so
                    // the next chain starts fresh.
                    Globals.AdvanceNextPlayerPosition(2);

                    if (ProfileScreen.mGameType == ProfileScreen.GameType.Elimination)
                    {
                        IconFrame.SetEliminated(playerPositionToDeal, true);
                    }

                    mPlayerOfTheFirstTwo = null;


                }
                ProfileScreen.IncrementRecordsValue(playerPosition, ProfileScreen.ProfileFields.Twos_Played, 1.0f);

                Player.InrementRoundStat(
                    Player.RoundStats.TwosPlayed, playerPosition);
                break;
            default:
                Globals.AdvanceNextPlayerPosition();
                AudioPlayPlayed();
                break;
        }

        // Checked after the effects, so a winning card still triggers its effect first.
        // activeFours is passed on from before FinalizeActiveFours.
        Globals.CardPosition winnerPosition;
        if (Deck.IsGameOver(out winnerPosition, false))
        {
            EndGame(winnerPosition, activeFours);
        }
    }
    
    /// <summary>
    /// When the human wins, awards depend on the final card: any active Four grants Easy_Out, a Two
    /// grants Parting_Gift, and a Joker grants Salt_In_The_Wound, plus Smooth_Move when Fours were
    /// active. Every winner, human or not, then goes to HandleRoundOver.
    /// </summary>
    public void EndGame(Globals.CardPosition winnerPosition, int activeFours)
    {
        if (winnerPosition == Globals.CardPosition.Player_Bottom)
        {
            if (activeFours > 0)
            {
                ProfileScreen.SetAwardsCompleted(Globals.CardPosition.Player_Bottom, ProfileScreen.Awards.Easy_Out);
            }

            if (m_rank == Rank.Two)
            {
                ProfileScreen.SetAwardsCompleted(Globals.CardPosition.Player_Bottom, ProfileScreen.Awards.Parting_Gift);
            }

            if (m_rank == Rank.Joker)
            {
                ProfileScreen.SetAwardsCompleted(Globals.CardPosition.Player_Bottom, ProfileScreen.Awards.Salt_In_The_Wound);

                if (activeFours > 0)
                {
                    ProfileScreen.SetAwardsCompleted(Globals.CardPosition.Player_Bottom, ProfileScreen.Awards.Smooth_Move);
                }
            }
 
        }

        Globals.HandleRoundOver(winnerPosition);
    }

    /// <summary>
    /// Grants Ruthless when every entry of Player.mPlayersNuked is true; an empty array counts as
    /// all nuked.
    /// </summary>
    private void CheckAwardStatus_Ruthless()
    {
        bool allNuked = true;
        for (int j = 0; j < Player.mPlayersNuked.Length; j++)
        {
            if (!Player.mPlayersNuked[j])
            {
                allNuked = false;
                break;
            }
        }

        if (allNuked)
        {
            ProfileScreen.SetAwardsCompleted(Globals.CardPosition.Player_Bottom, ProfileScreen.Awards.Ruthless);
        }
    }

    /// <summary>
    /// Runs one second after a Joker through Invoke, so the next player is worked out at that
    /// moment. It records a skip and five draws for that player, deals five Joker penalty cards to
    /// them, and deactivates the pile.
    /// </summary>
    private void DealNukePenaltyCards()
    {
        Globals.CardPosition nextPosition = Globals.GetNextPlayerPosition(1);

        Player.InrementRoundStat(
            Player.RoundStats.TimesSkipped, nextPosition);

        Player.InrementRoundStat(
            Player.RoundStats.CardsDrawn, nextPosition, 5);

        Deck.DealPenaltyCards(5, nextPosition, PenaltyCardType.Joker);
        Deck.DeactivateAllPileCards();
    }

    /// <summary>
    /// Runs on the first step of a move. A Two heading to the pile sounds the alarm when the next
    /// player holds a Two and could answer it.
    /// </summary>
    public void CardMoveStarted()
    {
        HandlePositionChanged();

        if (m_CardPosition == Globals.CardPosition.Pile && m_rank == Rank.Two)
        {
            if (Deck.CountCardsInPositionForRank(Globals.GetNextPlayerPosition(1), Rank.Two) > 0)
            {
                Deck.mDeck.Audio_Alarm(true);
            }
        }
    }

    /// <summary>
    /// Arrival handling. UpdatePosition calls this before clearing m_AwaitingMove, so this card
    /// still counts among the cards awaiting a move.
    /// </summary>
    public void CardMoveStopped()
    {
        if (m_PenaltyCardType != PenaltyCardType.None)
        {
            EffectManager.ShowSmallExplosion(transform);

            if (m_PenaltyCardType == PenaltyCardType.Joker)
            {
                int pileCardIndex;
                Deck.GetTopPileCardIndex(out pileCardIndex);

                // A count of exactly 1 means this is the last Joker penalty card to land. When the
                // top pile card is a Joker and the game is not over, either the round ends or the
                // suit dialog opens.
                if (Deck.CountCardsAwaitingMove() == 1 && pileCardIndex > -1 && Deck.mCards[pileCardIndex].m_rank == Rank.Joker &&
                    !Deck.IsGameOver() && SuitChooseDialog.mSuitChooseDialog != null)
                {
                    Globals.CardPosition winnerPosition;
                    if (Deck.IsGameOver(out winnerPosition, true))
                        EndGame(winnerPosition, 0);
                    else
                        SuitChooseDialog.mSuitChooseDialog.ToggleVisibility(true);

                }
            }
        }

        m_PenaltyCardType = PenaltyCardType.None;

        if (m_IsDealCard)
        {
            m_IsDealCard = false;
        }
        // Deal cards move one at a time in the order of Deck.mDealCardIdentities. Removing this
        // card from the head of the list lets the next card begin moving.
        if (Deck.mDealCardIdentities.Count > 0 && m_identity == Deck.mDealCardIdentities[0])
        {
            Deck.mDealCardIdentities.RemoveAt(0);
        }


        // Only the last hi card to land, when at most this card is still waiting, schedules the
        // hi-card check.
        if (m_IsHiCard && Deck.CountCardsAwaitingMove() <= 1)
        {
            // Give time for the other card back to be used if the hi card returns to the original card back
            Invoke("CallCheckHiCard", 1.0f);
        }


        if (m_CardPosition == Globals.CardPosition.Pile)
        {
            // Turn off cards that are behind the 3
            int pileCards = Deck.CountCardsInPosition(Globals.CardPosition.Pile);

            // Only the top three pile cards and any active Twos stay rendered. For example, with 5
            // pile cards, order indexes 2, 3 and 4 stay visible.
            for (int j = 0; j < Deck.mTotalCardsInDeck; j++)
            {
                if (Deck.mCards[j].m_CardPosition == Globals.CardPosition.Pile)
                {
                    Deck.mCards[j].renderer.enabled = Deck.mCards[j].m_OrderIndex >= pileCards - 3 ||
                        (Deck.mCards[j].m_rank == Rank.Two && Deck.mCards[j].m_IsActive);
                }
            }

            // Every card that lands on the pile starts the play sequence here.
            HandleCardPlayed_Begin();
            
        }
        else if (m_LastPosition == Globals.CardPosition.Deck)
        {
            AudioPlayDraw();
        }

        // Once no card is waiting to move, the game records which player it is now waiting on.
        if (Globals.mGameState == Globals.GameState.Playing && Deck.CountCardsAwaitingMove() <= 0)
        {
            Globals.GetPlayerForPosition(Globals.mCurrentPlayerPosition, out Globals.mWaitingOnPlayer);
        }

        ToggleScale();
    }

    void CallCheckHiCard()
    {
        Deck.mDeck.CheckHiCard();
    }    

    /// <summary>
    /// Movement runs at the fixed physics rate, so m_MoveSpeed and m_SpinSpeed are amounts per
    /// fixed step rather than per frame.
    /// </summary>
    void FixedUpdate()
    {
        if (PauseButton.mGamePaused)
        {
            return;
        }

        SetSourceRect();
        UpdatePosition();
    }

    void Update()
    {
        if (PauseButton.mGamePaused)
        {
            return;
        }

        UpdateCard();
    }

    /// <summary>
    /// A card selected by the user follows the mouse; any other card that is awaiting a move steps
    /// toward the slot from GetAdjustedPosition. HUD cards are never moved.
    /// </summary>
    void UpdatePosition()
    {
        if (m_CardPosition == Globals.CardPosition.HUD)
            return;

        if (Globals.mSelectedCard != null && Globals.mSelectedCard.m_identity == m_identity)
        {
            Vector3 mousePosition = Camera.allCameras[0].ScreenToWorldPoint(Input.mousePosition);
            // The card is placed up and to the left of the cursor by half the bounds'
            // half-diagonal, at the pile's depth.
            float dist = (renderer.bounds.extents.magnitude * 0.5f);

            m_LocalTransform.position = new Vector3(mousePosition.x - dist, mousePosition.y + dist, Globals.GetCardCenterPosition(Globals.CardPosition.Pile).z);
        }
        else
        {
            if (m_AwaitingMove)
            {
                // While the deal queue is not empty, only the card at its head may move.
                if (Deck.mDealCardIdentities.Count <= 0 || Deck.mDealCardIdentities[0] == m_identity)
                {
                    Vector3 target = Vector3.zero;

                    target = GetAdjustedPosition();

                    Vector2 targetPosition = new Vector2(target.x, target.y);
                    Vector2 selfPosition = m_LocalTransform.position;

                    m_DistanceFromTarget = Vector2.Distance(targetPosition, selfPosition);


                    // Cards further than 0.25 units away keep stepping; closer ones snap into
                    // place. For example, 3 units at 0.2 per step takes about 14 steps before the
                    // snap, and a deal card at 0.5 takes about 6.
                    if (m_DistanceFromTarget > 0.25f)
                    {
                        if (!m_CardIsMoving)
                        {
                            CardMoveStarted();
                        }
                        m_CardIsMoving = true;

                        Vector2 newPosition = Vector2.MoveTowards(selfPosition, targetPosition, m_IsDealCard ? m_MoveSpeed * 2.5f : m_MoveSpeed);


                        m_LocalTransform.position = new Vector3(newPosition.x, newPosition.y, Globals.GetCardCenterPosition(m_CardPosition).z);
                        m_LocalTransform.Rotate(Vector3.forward, m_SpinSpeed);
                    }
                    else
                    {
                        CardMoveStopped();

                        m_AwaitingMove = false;
                        m_CardIsMoving = false;

                        // The snap keeps the depth set during travel and changes only x and y.
                        m_LocalTransform.position = new Vector3(targetPosition.x, targetPosition.y, m_LocalTransform.position.z);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Bottom-hand cards keep their original scale; cards anywhere else shrink to 90 percent in x
    /// and y.
    /// </summary>
    public void ToggleScale()
    {
        switch (m_CardPosition)
        {
            case Globals.CardPosition.Player_Bottom:
                m_LocalTransform.localScale = m_OriginalScale;
                break;
            default:
                m_LocalTransform.localScale = new Vector3(m_OriginalScale.x * 0.9f, m_OriginalScale.y * 0.9f, m_OriginalScale.z);
                break;
        }
    }

    /// <summary>
    /// Returns the card to a neutral state. FaceUp is set before m_CardPosition becomes None, so
    /// the setter's HUD check still sees the old position, and the setter does nothing while the
    /// tally is shown.
    /// </summary>
    public void Reset()
    {
        // Jokers drop their suit, while other cards keep their printed suit.
        if (m_rank == Rank.Joker)
        {
            m_suit = Suit.NoSuit;
        }

        m_overrideSuit = Suit.NoSuit;

        m_CardIsMoving = false;
        m_OrderIndex = -1;

        m_PenaltyCardType = PenaltyCardType.None;
        m_IsDealCard = false;
        m_IsHiCard = false;
        m_IsActive = false;

        FaceUp = false;
        m_AwaitingMove = false;

        m_CardPosition = Globals.CardPosition.None;
        m_LastPosition = Globals.CardPosition.None;
        
        m_HasBeenTallied = false;
        m_TallyStarted = false;

        m_IsHighestHiCard = false;

        m_LocalTransform.localScale = m_OriginalScale;
        m_LocalTransform.rotation = Quaternion.identity;

    }

    /// <summary>
    /// Always turns the card face up, but scores it only on the first call, which then returns
    /// true; later calls return false.
    /// </summary>
    public bool TallyCard_Start()
    {
        FaceUp = true;

        if (!m_TallyStarted)
        {
            m_TallyStarted = true;
            TallyCard_End();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Points go to the card's owner only when a round winner exists and either the mode is Classic
    /// or the owner is not the winner. In other modes only the losers collect points.
    /// </summary>
    public void TallyCard_End()
    {
        m_HasBeenTallied = true;

        Player player = null;

        if (Globals.GetPlayerForPosition(m_CardPosition, out player) &&
            Globals.mRoundWinner != Globals.CardPosition.None &&
            // we only need to track player lost points for draw and elimination mode
            (ProfileScreen.mGameType == ProfileScreen.GameType.Classic ||
            Globals.mRoundWinner != m_CardPosition))
        {
            player.AddPoints(GetCardPoints());
        }
    }

    private float DistanceFromTarget()
    {
        return DistanceFromTarget(Globals.GetCardCenterPosition(m_CardPosition));
    }

    /// <summary>
    /// Plain 3D distance from the card's current position to a given centre, depth included.
    /// </summary>
    private float DistanceFromTarget(Vector3 centerPosition)
    {
        return Vector3.Distance(m_LocalTransform.position, centerPosition);
    }
    
    /// <summary>
    /// Points the material at the face cell for this suit and rank, forcing face up. It refetches
    /// the material because it may run before Awake has cached it.
    /// </summary>
    public void InitSourceRect()
    {
        int sourceRectIndex = GetSourceRectIndex(m_suit, m_rank, true);
        m_RendererMaterial = renderer.materials[0];

        Vector2 source_tiling;
        Vector2 source_offset;
        GetSourceRectForIndex(sourceRectIndex, out source_tiling, out source_offset);

        // SetTextureOffset and SetTextureScale pick the atlas cell; tiling alone would show the
        // wrong part of the texture.
        m_RendererMaterial.SetTextureOffset("_MainTex", source_offset);
        m_RendererMaterial.SetTextureScale("_MainTex", source_tiling);
    }

    /// <summary>
    /// Runs every FixedUpdate. It manages the override-suit overlay and the blinking backs and
    /// outlines that prompt the current player. Deck cards are left alone.
    /// </summary>
    private void SetSourceRect()
    {
        if (m_CardPosition == Globals.CardPosition.Deck)
        {
            return;
        }

        if (m_overrideSuit != Suit.NoSuit)
        {
            // The first time through, the suit-only overlay is shown and aligned to this card, and
            // this card's renderer is hidden. Once another card covers it and nothing is moving or
            // waiting, the override is cleared and the card reappears.
            if (m_CardPosition == Globals.CardPosition.Pile)
            {
                if (!Deck.mPlayingCardSuitOnly.enabled)
                {
                    Deck.mPlayingCardSuitOnly.Show(m_overrideSuit);
                    Deck.mPlayingCardSuitOnly.transform.rotation = m_LocalTransform.rotation;
                    Deck.mPlayingCardSuitOnly.transform.position = m_LocalTransform.position;
                    Deck.mPlayingCardSuitOnly.transform.localScale = m_LocalTransform.localScale;
                    renderer.enabled = false;
                }
                else
                {
                    if (!IsTopmostCardInPosition() &&
                        Deck.CountCardsMoving() <= 0 && Deck.CountCardsAwaitingMove() <= 0)
                    {
                        m_overrideSuit = Suit.NoSuit;
                        Deck.mPlayingCardSuitOnly.Hide();
                        renderer.enabled = true;
                    }
                }
            }
            else
            {
                // An override outside the pile is cleared at once.
                m_overrideSuit = Suit.NoSuit;
                Deck.mPlayingCardSuitOnly.Hide();
                renderer.enabled = true;
            }
        }
        
        int sourceRectIndex = GetSourceRectIndex(m_suit, m_rank, m_faceUp);

        if (Globals.mGameState == Globals.GameState.Playing)
        {
            // A face-down card in the hand of a non-human current player alternates between back
            // 45 and back 55. Because ToggleCardBackByIndex pairs 55 with the outline, that hand
            // blinks while it is the player's turn.
            if (sourceRectIndex == 45 && !m_faceUp)
            {
                if (!LastCardDialog.mLastCardDialog.m_IsVisible &&
                    !SuitChooseDialog.mSuitChooseDialog.m_IsVisible &&
                    Globals.mCurrentPlayerPosition != Globals.CardPosition.Player_Bottom &&
                    m_CardPosition == Globals.mCurrentPlayerPosition && Deck.CountCardsAwaitingMove() <= 0)
                {
                    Player curPlayer;
                    Globals.GetPlayerForPosition(Globals.mCurrentPlayerPosition, out curPlayer);
                    curPlayer.UpdateCardBackAlternating();

                    if (curPlayer.ShowAlternateCardBack)
                        sourceRectIndex = 55;
                }

                if (!m_faceUp)
                {
                    ToggleCardBackByIndex(sourceRectIndex);
                }
            }
            else if (m_CardPosition == Globals.CardPosition.Player_Bottom &&
                Globals.mCurrentPlayerPosition == Globals.CardPosition.Player_Bottom && m_faceUp &&
                IsPlayersTurn(Globals.CardPosition.Player_Bottom))
            {
                if (IsCardPlayable())
                {
                    Player curPlayer;
                    Globals.GetPlayerForPosition(Globals.mCurrentPlayerPosition, out curPlayer);
                    curPlayer.UpdateCardBackAlternating();

                    ToggleOutline(curPlayer.ShowAlternateCardBack);
                }
                else if (!Deck.DoesPositionHavePlayableCard(Globals.mCurrentPlayerPosition))
                {
                    Player curPlayer;
                    Globals.GetPlayerForPosition(Globals.mCurrentPlayerPosition, out curPlayer);
                    curPlayer.UpdateCardBackAlternating();

                    if (HandLocation.mDeck_HandLocation != null)
                    {
                        HandLocation.mDeck_HandLocation.ToggleCardBack(curPlayer.ShowAlternateCardBack);
                    }
                }
            }

            // Outside the human player's turn, the deck hand location's back is switched off.
            if (Globals.mCurrentPlayerPosition != Globals.CardPosition.Player_Bottom &&
                HandLocation.mDeck_HandLocation != null)
            {
                HandLocation.mDeck_HandLocation.ToggleCardBack(false);
            }
        }
    }

    /// <summary>
    /// True only when the position is current, neither dialog is open, no card is moving or waiting
    /// to move, and no Two or Joker is active.
    /// </summary>
    public bool IsPlayersTurn(Globals.CardPosition position)
    {
        return (Globals.mCurrentPlayerPosition == position && !LastCardDialog.mLastCardDialog.m_IsVisible &&
                !SuitChooseDialog.mSuitChooseDialog.m_IsVisible && Deck.CountCardsAwaitingMove() <= 0 &&
                Deck.CountCardsMoving() <= 0 && Deck.CountActiveTwos() <= 0 && Deck.CountActiveJokers() <= 0);
    }


    #region Properties

    /// <summary>
    /// Maps a card to an atlas cell index for GetSourceRectForIndex. Center suits map to their own
    /// cells whatever the other arguments are, a face-up Joker maps to 44, and face-up suit and
    /// rank pairs map through the table. For example, a face-up Seven of Hearts maps to 57.
    /// Anything else, including face-down cards or a non-Joker with NoSuit, falls through to 45.
    /// </summary>
    public static int GetSourceRectIndex(PlayingCard.Suit suit, PlayingCard.Rank rank, bool faceUp)
    {
        switch (suit)
        {
            case Suit.Clubs_Center:
                return 46;
            case Suit.Diamonds_Center:
                return 48;
            case Suit.Hearts_Center:
                return 47;
            case Suit.Spades_Center:
                return 49;
            default:
                if (faceUp)
                {
                    if (rank == Rank.Joker)
                    {
                        return 44;
                    }
                    else
                    {
                        switch (suit)
                        {

                            case Suit.Clubs:
                                switch (rank)
                                {
                                    case Rank.Ace: return 0;
                                    case Rank.Eight: return 1;
                                    case Rank.Five: return 2;
                                    case Rank.Four: return 3;
                                    case Rank.Jack: return 4;
                                    case Rank.King: return 5;
                                    case Rank.Nine: return 6;
                                    case Rank.Queen: return 7;
                                    case Rank.Seven: return 8;
                                    case Rank.Six: return 9;
                                    case Rank.Ten: return 58;
                                    case Rank.Three: return 52;
                                    case Rank.Two: return 10;
                                }
                                break;

                            case Suit.Diamonds:
                                switch (rank)
                                {
                                    case Rank.Ace: return 11;
                                    case Rank.Eight: return 12;
                                    case Rank.Five: return 13;
                                    case Rank.Four: return 14;
                                    case Rank.Jack: return 15;
                                    case Rank.King: return 16;
                                    case Rank.Nine: return 17;
                                    case Rank.Queen: return 18;
                                    case Rank.Seven: return 19;
                                    case Rank.Six: return 59;
                                    case Rank.Ten: return 51;
                                    case Rank.Three: return 20;
                                    case Rank.Two: return 21;
                                }
                                break;

                            case Suit.Hearts:
                                switch (rank)
                                {
                                    case Rank.Ace: return 22;
                                    case Rank.Eight: return 23;
                                    case Rank.Five: return 24;
                                    case Rank.Four: return 25;
                                    case Rank.Jack: return 26;
                                    case Rank.King: return 27;
                                    case Rank.Nine: return 28;
                                    case Rank.Queen: return 29;
                                    case Rank.Seven: return 57;
                                    case Rank.Six: return 53;
                                    case Rank.Ten: return 30;
                                    case Rank.Three: return 31;
                                    case Rank.Two: return 32;
                                }
                                break;

                            case Suit.Spades:
                                switch (rank)
                                {
                                    case Rank.Ace: return 33;
                                    case Rank.Eight: return 34;
                                    case Rank.Five: return 35;
                                    case Rank.Four: return 36;
                                    case Rank.Jack: return 37;
                                    case Rank.King: return 38;
                                    case Rank.Nine: return 39;
                                    case Rank.Queen: return 56;
                                    case Rank.Seven: return 50;
                                    case Rank.Six: return 40;
                                    case Rank.Ten: return 41;
                                    case Rank.Three: return 42;
                                    case Rank.Two: return 43;
                                }
                                break;
                        }
                    }                   
                }

                // Return to the blank side by default
                return 45;
        }
    }

    /// <summary>
    /// Returns the slot for this card in a fan centred on its position's centre. The start of the
    /// fan is shifted by half of cardCount times 0.2, and each order index then adds 0.2 along the
    /// fan. For example, on the bottom hand with 5 cards and a centre x of 0, index 2 lands at x =
    /// -0.5 + 0.4 = -0.1.
    /// </summary>
    private Vector3 GetAdjustedPosition()
    {
        Vector3 position;

        int cardCount = Deck.CountCardsInPosition(m_CardPosition);
        float cardSpacing = 0.2f;
        float zSpacing = 0.05f;

        float fanCoordinate = 0.0f;
        float spacing = cardCount * cardSpacing * 0.5f;
        position = Globals.GetCardCenterPosition(m_CardPosition);

        // Every position except the Deck steps each card 0.05 closer in z per order index, so that
        // later cards draw in front.
        if (m_CardPosition != Globals.CardPosition.Deck)
        {
            position.z = position.z - (m_OrderIndex * zSpacing);
        }

        switch (m_CardPosition)
        {
            case Globals.CardPosition.Player_Left: 
                fanCoordinate = position.y; 
                fanCoordinate += spacing; 
                break;
            case Globals.CardPosition.Player_Right:
                fanCoordinate = position.y;
                fanCoordinate -= spacing;
                break;
            case Globals.CardPosition.Player_Top:
                fanCoordinate = position.x;
                fanCoordinate += spacing;
                break;
            case Globals.CardPosition.Player_Bottom:
                fanCoordinate = position.x;
                fanCoordinate -= spacing;
                break;
        }

        // Left and Top fan toward negative coordinates, Right and Bottom toward positive ones,
        // which mirrors the starting offsets chosen above.
        switch (m_CardPosition)
        {
            case Globals.CardPosition.Player_Left:
                fanCoordinate = fanCoordinate - (cardSpacing * m_OrderIndex);
                break;
            case Globals.CardPosition.Player_Right:
                fanCoordinate = fanCoordinate + (cardSpacing * m_OrderIndex); 
                break;
            case Globals.CardPosition.Player_Top:
                fanCoordinate = fanCoordinate - (cardSpacing * m_OrderIndex); 
                break;
            case Globals.CardPosition.Player_Bottom:
                fanCoordinate = fanCoordinate + (cardSpacing * m_OrderIndex);                 
                break;
        }

        // The Deck and the Pile keep the plain centre, so their cards stack in place.
        switch (m_CardPosition)
        {
            case Globals.CardPosition.Deck:
            case Globals.CardPosition.Pile:
                break;
            default:
                switch (m_CardPosition)
                {
                    case Globals.CardPosition.Player_Left:
                    case Globals.CardPosition.Player_Right:
                        position.y = fanCoordinate;
                        break;
                    case Globals.CardPosition.Player_Top:
                    case Globals.CardPosition.Player_Bottom:
                        position.x = fanCoordinate; 
                        break;
                }
                break;
        }


        return position;
    }

    /// <summary>
    /// Built once on first access. For example, a Seven of Hearts produces "Seven of Hearts", then
    /// "Points:  7", then "Actions:  Skips the next player", each on its own line; a Joker omits
    /// the suit.
    /// </summary>
    public String Caption
    {
        get
        {
            if (String.IsNullOrEmpty(m_caption))
            {
                m_caption = m_rank.ToString();

                if (m_rank != Rank.Joker)
                {
                    m_caption += " of " + m_suit.ToString();
                }

                m_caption += "\nPoints:  " + GetCardPoints().ToString();
                m_caption += "\nActions:  " + GetCardActions();
            }


            return m_caption;
        }
    }

    public string GetCardActions()
    {
        switch (m_rank)
        {
            case Rank.Joker: return "Wild except on active Two's \n -Next player draws 5 cards";
            case Rank.Ace: return "Reverses the direction of play";
            case Rank.Jack: return "Wild except on active Two's";
            case Rank.Seven: return "Skips the next player";
            case Rank.Four: return "Take another turn";
            case Rank.Two: return "Next player must play a Two or\ndraw two cards for every active Two in the pile";
        }

        return "No special actions";
    }

    /// <summary>
    /// Scoring value used in the tally: Joker 50, Ace 20, Jack, Queen and King 10 each, and Two to
    /// Ten their face value.
    /// </summary>
    public int GetCardPoints()
    {
        switch (m_rank)
        {
            case Rank.Joker: return 50;
            case Rank.Ace: return 20;
            case Rank.Jack: case Rank.Queen: case Rank.King: return 10;
        }

        return (int)m_rank;
    }

    public enum Direction
    {
        Up, Down, Left, Right, Maximum, Minimum
    }

    public enum Location
    {
        Pile, Player1, Player2, Player3, Player4, Player5, Player6, Player7, Player8,
        Shuffle_1, Shuffle_2, Shuffle_3, Shuffle_4, Shuffle_5, Shuffle_6,
    }

    #endregion
}
