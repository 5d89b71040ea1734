/*
 * Counts a TextMesh number up over time. Initialize sets the shown value and pacing,
 * StartAnimation sets how much to add, and Update adds in steps, raising OnAnimationComplete when
 * the remainder reaches zero.
 */
using UnityEngine;

[RequireComponent (typeof (TextMesh))]
public class AnimateNumber : MonoBehaviour {
    public delegate void OnAnimationComplete_EventHandler (AnimateNumber sender);

    [HideInInspector]
    public TextMesh m_TextMesh;
    private int m_MaxIncrement;
    private int m_CurrentValue = 0;
    private int m_AmountToAdd = 0;
    private float m_LastIncrement = 0;
    private float m_IncrementSpeed;

    public event OnAnimationComplete_EventHandler OnAnimationComplete;

    // Use this for initialization
    void Awake()
    {
        m_TextMesh = GetComponent<TextMesh>();
    }

    void Start()
    {
    }

    public void Initialize(int currentValue, int maxIncrement, float incrementSpeed)
    {
        m_MaxIncrement = maxIncrement;
        m_AmountToAdd = 0;
        m_CurrentValue = currentValue;
        m_TextMesh.text = m_CurrentValue.ToString();
        m_IncrementSpeed = incrementSpeed;
        m_LastIncrement = 0;
    }

    /// <summary>
    /// An amount of zero completes at once; a negative amount neither counts nor completes.
    /// </summary>
    public void StartAnimation(int amount)
    {
        m_AmountToAdd = amount;

        if ((amount == 0) && (OnAnimationComplete != null))
        {
            OnAnimationComplete(this);
        }
    }

    void Update()
    {
        if ((m_AmountToAdd > 0) && ((m_LastIncrement + m_IncrementSpeed) < Time.time))
        {
            m_LastIncrement = Time.time;
            // Each step is at least 1 and at most m_MaxIncrement. Adding 25 with a max of 10 shows
            // +10, +10, +5 over three ticks, each more than m_IncrementSpeed seconds apart.
            int incrementLevel = Mathf.Clamp(m_AmountToAdd, 1, m_MaxIncrement);
            m_AmountToAdd -= incrementLevel;
            m_CurrentValue += incrementLevel;

            m_TextMesh.text = m_CurrentValue.ToString();

            if ((m_AmountToAdd == 0) && (OnAnimationComplete != null))
            {
                OnAnimationComplete(this);
            }
        }
    }
}
