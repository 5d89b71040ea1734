/*
 * Plays a small explosion that follows an owner transform. Show plays a sound and emits a fireball
 * burst, a smoke burst follows 0.15 s later, and 1 s after that the owner is released and IsBusy
 * clears. Start instantiates the two emitters once, and each FixedUpdate repositions them relative
 * to this object while busy.
 */
using UnityEngine;

public class CardBlastEffect : MonoBehaviour
{
    public ParticleEmitter m_FireBallPrefab;
    ParticleEmitter m_FireBall;
    public ParticleEmitter m_SmokeBallPrefab;
    ParticleEmitter m_SmokeBall;
    public AudioClip m_SmallExplosionClip;       // smaller explosion than falling card

    /// <summary>
    /// True from Show until HideSmokeBall, about 1.15 s later.
    /// </summary>
    bool m_IsBusy;

    Transform m_ParentTransform;
    Transform m_LocalTransform;

    public bool IsBusy
    {
        get { return m_IsBusy; }
    }

    // Use this for initialization
    void Start()
    {
        m_LocalTransform = transform;

        if (m_FireBallPrefab != null)
        {
            m_FireBall = Instantiate(m_FireBallPrefab) as ParticleEmitter;
            m_FireBall.emit = false;
        }

        if (m_SmokeBallPrefab != null)
        {
            m_SmokeBall = Instantiate(m_SmokeBallPrefab) as ParticleEmitter;
            m_SmokeBall.emit = false;
        }
    }

    void FixedUpdate()
    {
        // Tracks the owner's position so the blast follows a moving owner.
        if (m_ParentTransform != null)
        {
            m_LocalTransform.position = m_ParentTransform.position;
        }

        if (m_IsBusy)
        {
            UpdateEmitterPositions();
        }
    }

    public void Show(Transform owner)
    {
        m_IsBusy = true;
        m_ParentTransform = owner;
        // The sound plays at the owner's position at that moment.
        AudioPlaySmallExplode(ref m_ParentTransform);
        ShowFireBall();
    }

    public void AudioPlaySmallExplode(ref Transform owner)
    {
        if ((m_SmallExplosionClip != null) && SoundOptionsScreen.mSoundEnabled)
        {
            AudioSource.PlayClipAtPoint(m_SmallExplosionClip, owner.position);
        }
    }

    private void ShowFireBall()
    {
        UpdateEmitterPositions();
        // Emits a 5-particle burst; continuous emission stays off because Start cleared emit.
        m_FireBall.Emit(5);
        Invoke("ShowSmokeBall", 0.15f);
    }

    private void ShowSmokeBall()
    {
        m_SmokeBall.Emit(5);
        Invoke("HideSmokeBall", 1.0f);
    }

    private void HideSmokeBall()
    {
        m_IsBusy = false;
        m_ParentTransform = null;
    }

    private void UpdateEmitterPositions()
    {
        // The fireball sits 1 unit lower in z than this object, and the smoke sits 1.1 lower in z
        // and 0.1 higher in y.
        m_FireBall.transform.position = new Vector3(m_LocalTransform.position.x, m_LocalTransform.position.y, m_LocalTransform.position.z - 1.0f);

        m_SmokeBall.transform.position = new Vector3(m_LocalTransform.position.x, m_LocalTransform.position.y + 0.1F, m_LocalTransform.position.z - 1.1f);
    }

}
