/*
 * Drives a pet companion that waits beside the player, turns round, chases the player, slows down,
 * and can be sent to knock into the player. Init must be called first: it caches the pet's tuning
 * and the player, records the spawn pose, subscribes to gameplay events and starts the
 * idle-animation shuffle. The event handlers mostly just switch m_petState, and Update moves the
 * pet and sets animator parameters for the current state every frame. LateUpdate keeps the pet
 * from passing the player along z, and a restart puts the pet back at its recorded pose in IDLE.
 */
using System.Collections;
using UnityEngine;

public class PetSidekick : MonoBehaviour
{
    #region PRIVATE DATA
    /// <summary>
    /// Units per second the pet covers in HIT state, along the normalized direction to the player.
    /// </summary>
    private const float HIT_SPEED = 25f;
    private const float JUMP_ONE_MULTI = 1.2f;
    private const float JUMP_TWO_MULTI = 1.5f;
    private const float TURN_TIME = 1.2f;
    /// <summary>
    /// Amount per second by which WAIT advances its lerp time, so at 1 the pet slows to a stop
    /// within one second.
    /// </summary>
    private const float DECELERATION_RATE = 1f;

    /// <summary>
    /// Values set here are 0 for the plain idle, 1 to 4 for the random variants and -1 after the
    /// turn.
    /// </summary>
    private const string ANIM_INT_IDLE = "IdleAnim";    
    private const string ANIM_BOOL_RUN = "IsRunning";
    private const string ANIM_BOOL_UPSET = "IsUpset";
    private const string ANIM_BOOL_TURN = "IsTurning";
        
    private const string ANIM_TRIGGER_HIT = "PlayerHit";
    #endregion

    #region INTERNAL DATA
    /// <summary>
    /// Added to m_currentAcceleration each second while running, and that value is then added to
    /// m_velocity every frame.
    /// </summary>
    private float m_accelerationRate;
    private float m_currentAcceleration;
    private float m_hitForce;
    private float m_velocity;
    /// <summary>
    /// Lerp parameter for WAIT slowing, reset to 0 on entering WAIT and again once the pet has
    /// stopped.
    /// </summary>
    private float m_slowingLerpTime;

    private float m_maxSpeed;

    private int m_idleAnimNum;

    [SerializeField] private AudioSource m_hitAudio;
    [SerializeField] private AudioSource m_startAudio;
    private AudioClip m_startAudioCLip;
    private AudioClip m_hitAudioClip;

    [SerializeField] private ParticleSystem m_impactParticles;
    #endregion
    #region PRIVATE DATA
    private PlayerCharacter m_playerCharacter;

    private Transform m_playerTransform;

    private Vector3 m_startPos;
    private Quaternion m_startRot;

    private TrailRenderer m_trailRenderer;
    private Animator m_animator;

    private enum PetState
    {
        /// <summary>
        /// Update does nothing in this state, and it also ends the idle shuffle loop; Turn sets it.
        /// </summary>
        NONE,

        IDLE,
        RUN,
        WAIT,
        HIT,
        UPSET,
    }

    private PetState m_petState;
    private Coroutine m_shuffleCoroutine;
    #endregion

    /// <summary>
    /// Must run before the first Update, because Update and LateUpdate use the player transform and
    /// animator cached here. The start pose is wherever the pet stands at this call, and a restart
    /// returns it there.
    /// </summary>
    public void Init(PetInventoryItem pet, PlayerCharacter playerCharacter)
    {
        m_accelerationRate = pet.petAccelertionRate;
        m_hitForce = pet.petHitForce;

        m_playerCharacter = playerCharacter;
        m_playerTransform = playerCharacter.transform;

        m_startPos = transform.position;
        m_startRot = transform.rotation;

        m_trailRenderer = GetComponent<TrailRenderer>();

        m_animator = GetComponentInChildren<Animator>();

        m_startAudioCLip = pet.petStartAudio;
        m_hitAudioClip = pet.petHitAudio;

        m_slowingLerpTime = 0;

        m_maxSpeed = KWCore.Umbrella.Instance.GameSettings.GetGameSettings().gameplaySettings.petMaxSpeed;

        m_startAudio.clip = m_startAudioCLip;
        m_hitAudio.clip = m_hitAudioClip;

        SetStartingValues();

        GameplayEvents.JetpackStarted += GameplayEvents_JetpackStarted;
        GameplayEvents.PlayerReady += GameplayEvents_PlayerReady;
        GameplayEvents.RestartedGame += GameplayEvents_RestartedGame;
        GameplayEvents.GameStarted += GameplayEvents_GameStarted;
        GameplayEvents.GameOver += GameplayEvents_GameOver;

        m_shuffleCoroutine = StartCoroutine(ShuffleIdleAnims());
    }

    private void OnDestroy()
    {
        GameplayEvents.JetpackStarted -= GameplayEvents_JetpackStarted;
        GameplayEvents.PlayerReady -= GameplayEvents_PlayerReady;
        GameplayEvents.RestartedGame -= GameplayEvents_RestartedGame;
        GameplayEvents.GameStarted -= GameplayEvents_GameStarted;
        GameplayEvents.GameOver -= GameplayEvents_GameOver;
    }

    /// <summary>
    /// Rotates the pet half a turn about its own up axis over TURN_TIME seconds while the state is
    /// NONE, so Update leaves it alone. Quaternion.Lerp clamps delta at 1, and the final assignment
    /// snaps to the exact end rotation. The pet stays in NONE until PlayerReady sets RUN.
    /// </summary>
    IEnumerator Turn()
    {
        // Stopping the shuffle first keeps it from writing IdleAnim during and after the turn.
        StopCoroutine(m_shuffleCoroutine);

        m_petState = PetState.NONE;

        float timer = 0;
        float delta = 0;

        Quaternion start = transform.rotation;
        Quaternion end = start * Quaternion.AngleAxis(-180, Vector3.up);

        m_animator.SetBool(ANIM_BOOL_TURN, true);

        while (timer < TURN_TIME)
        {
            timer += Time.deltaTime;
            delta = timer / TURN_TIME;

            transform.rotation = Quaternion.Lerp(start, end, delta);

            yield return null;
        }

        m_animator.SetBool(ANIM_BOOL_TURN, false);
        m_animator.SetInteger(ANIM_INT_IDLE, -1);

        transform.rotation = end;

        m_startAudio.Play();
    }

    private void LateUpdate()
    {
        // Runs after Update's movement, so the pet may trail the player but never ends a frame
        // ahead of it on z.
        if (transform.position.z > m_playerTransform.position.z)
        {
            Vector3 pos = transform.position;
            pos.z = m_playerTransform.position.z;
            transform.position = pos;
        }
    }

    private void Update()
    {
        switch (m_petState)
        {
            case PetState.NONE:
                break;
            case PetState.IDLE:
                break;
            case PetState.RUN:
                m_animator.SetBool(ANIM_BOOL_RUN, true);

                float distance = Vector3.Distance(transform.position, m_playerTransform.position);

                float gradient = Mathf.Clamp(distance / 10f, 0f, 1f);

                // With a rate of 10 and 0.02 s frames, acceleration is 0.2 then 0.4, so velocity
                // goes 0.2 then 0.6. Velocity grows by a per-frame step and is not scaled by
                // deltaTime.
                if (m_currentAcceleration < m_maxSpeed)
                {
                    m_currentAcceleration += m_accelerationRate * Time.deltaTime;
                }

                float maxSpeed = m_maxSpeed;

                // Velocity can pass m_maxSpeed by one frame's step and is pulled back to it on the
                // next frame.
                if (m_velocity >= maxSpeed)
                {
                    m_velocity = maxSpeed;
                }
                else
                {
                    m_velocity += m_currentAcceleration;
                }

                transform.Translate(Vector3.forward * m_velocity * Time.deltaTime);

                break;
            case PetState.WAIT:

                if (m_velocity > 0)
                {
                    m_slowingLerpTime += DECELERATION_RATE * Time.deltaTime;

                    // Lerp clamps t to 0..1, so the speed eases towards -1 over 1 /
                    // DECELERATION_RATE seconds. For example, at velocity 20 after 0.5 s the speed
                    // is 20 + (-1 - 20) * 0.5 = 9.5. Once it reaches 0 the pet has stopped.
                    float lerpedVal = Mathf.Lerp(m_velocity, -1f, m_slowingLerpTime);
                    transform.Translate(Vector3.forward * lerpedVal * Time.deltaTime);

                    // Setting m_velocity to zero sends the next frame into the else branch, which
                    // resets the lerp time and stops the run animation.
                    if (lerpedVal <= 0)
                    {
                        m_velocity = 0;
                    }
                }
                else
                {
                    m_slowingLerpTime = 0;
                    m_animator.SetBool(ANIM_BOOL_RUN, false);
                }

                break;
            case PetState.HIT:
                m_trailRenderer.emitting = true;
                m_animator.SetBool(ANIM_BOOL_RUN, true);

                // The direction is recomputed every frame, so the pet homes in on the player until
                // OnTriggerEnter leaves HIT.
                Vector3 dir = m_playerTransform.position - transform.position;
                Vector3 normalDir = Vector3.Normalize(dir);

                transform.Translate(normalDir * HIT_SPEED * Time.deltaTime);

                break;
            case PetState.UPSET:
                m_animator.SetBool(ANIM_BOOL_RUN, false);
                m_animator.SetInteger(ANIM_INT_IDLE, 0);
                break;
        }


    }

    /// <summary>
    /// Moves the pet to its start x and y, 15 units behind the player on z, and sets HIT so that
    /// Update charges it at the player.
    /// </summary>
    public void HitPlayer()
    {
        m_petState = PetState.HIT;

        Vector3 newPos = m_startPos;
        newPos.z = m_playerTransform.position.z - 15f;
        transform.position = newPos;
    }

    private void SetStartingValues()
    {
        m_currentAcceleration = 0;
        m_velocity = 0;
        m_slowingLerpTime = 0;

        m_petState = PetState.IDLE;
    }

    private void GameplayEvents_GameStarted()
    {
        StartCoroutine(Turn());
    }
    private void GameplayEvents_PlayerReady()
    {
        m_petState = PetState.RUN;
    }

    /// <summary>
    /// Resetting both values lets WAIT ease down from the current velocity from the start of its
    /// lerp, and lets a later RUN build acceleration up again from zero.
    /// </summary>
    private void GameplayEvents_JetpackStarted()
    {
        m_slowingLerpTime = 0;
        m_currentAcceleration = 0;
        m_petState = PetState.WAIT;
    }

    private void GameplayEvents_RestartedGame()
    {
        SetStartingValues();

        m_trailRenderer.emitting = false;
        transform.position = m_startPos;
        transform.rotation = m_startRot;

        m_animator.SetBool(ANIM_BOOL_UPSET, false);
        m_animator.SetBool(ANIM_BOOL_RUN, false);

        // The old shuffle is stopped before a new one starts, so only one coroutine drives
        // IdleAnim.
        StopCoroutine(m_shuffleCoroutine);
        m_shuffleCoroutine = StartCoroutine(ShuffleIdleAnims());        
    }

    private void GameplayEvents_GameOver()
    {
        // Only a failed run makes the pet upset; otherwise it keeps its current state.
        if (m_playerCharacter.GetHasFailed())
        {
            m_petState = PetState.UPSET;
        }
    }

    /// <summary>
    /// Any trigger contact with the player's own GameObject counts as the kick, whatever the pet's
    /// state. It passes m_hitForce to the player, plays the effects and sounds, and leaves the pet
    /// in IDLE, where Update does nothing.
    /// </summary>
    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject == m_playerCharacter.gameObject)
        {
            m_animator.SetBool(ANIM_BOOL_RUN, false);
            m_impactParticles.Play();
            m_animator.SetTrigger(ANIM_TRIGGER_HIT);
            m_playerCharacter.PetKicked(m_hitForce);
            m_hitAudio.Play();
            KWCore.Utils.MonoSingleton<KWAudio.AudioManager>.Instance.Play(KWCore.Utils.MonoSingleton<KWAudio.AudioManager>.Instance.AudioSoundList.PetHit);
            m_petState = PetState.IDLE;
        }
    }

    float GetMaxSpeed()
    {
        return m_maxSpeed;
    }
    /// <summary>
    /// While the pet stays IDLE, waits 3 seconds, then sets IdleAnim to a random variant from 1 to
    /// 4, because the int overload of Random.Range excludes 5. It holds that variant for 2 to 6
    /// seconds and then sets it back to 0. The state is checked only between cycles, so if the
    /// state changes while the coroutine keeps running, the current cycle finishes first.
    /// </summary>
    IEnumerator ShuffleIdleAnims()
    {
        bool animFired = false;

        while (m_petState == PetState.IDLE)
        {
            if (!animFired)
            {
                animFired = true;

                yield return new WaitForSeconds(3);

                int randIdleNum = Random.Range(1, 5);
                m_animator.SetInteger(ANIM_INT_IDLE, randIdleNum);

                float randIdleTime = Random.Range(2f, 6f);

                yield return new WaitForSeconds(randIdleTime);

                m_animator.SetInteger(ANIM_INT_IDLE, 0);

                animFired = false;
            }
        }

        yield return null;
    }
}
