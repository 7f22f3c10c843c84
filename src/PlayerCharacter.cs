/*
 * Drives the player through one run as a state machine in Update. The run goes through a
 * 180-degree turn, a crouch and a run, then a tap on the jump line and up to two taps through the
 * jump rings. A timed jetpack boost follows, then a free fall with held thrust that burns fuel,
 * and a floor crash that ends in a slide and the results popup. Gameplay events start, end and
 * reset a run, and market events swap between the default and gold jetpack models and effect
 * lists. Coroutines carry the timed steps and hand control back by setting m_state, so
 * StopAllCoroutines on restart cancels any step still running. Update skips the state machine
 * whenever a popup is open, which is how the tutorial and pause popups hold the run.
 */
using KWUtils;
using KWGameSettings.GameSettings;
using KWAudio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KWCore;
using KWCore.UI;
using KWCore.Utils;
using KWGameplay;
using KWMarket.Events;

/// <summary>
/// Physics act on the Rigidbody on this object, fetched in Start, and the root transform turns and
/// tilts. The visible sprite is m_animator's transform, whose height GetPosY reports and whose
/// local offset restart restores.
/// </summary>
public class PlayerCharacter : MonoBehaviour
{
    /// <summary>
    /// Lowest coin amount the results screen pays. It is public static, so other code can read or
    /// change it at runtime.
    /// </summary>
    public static int MIN_COINS_GIVEN = 10;

    // Animator for the sprite
    [SerializeField]
    private Animator m_animator;
    // The second multipler to add extra force
    [SerializeField]
    private float m_secondJumpMultiplier = 1.2f;
    // The object with the rings to bounce on
    [SerializeField]
    JumpRings m_jumpRings;
    // The multipler for perfect jumps
    [SerializeField]
    private float m_perfectMultipler;
    // The multipler for good jumps
    [SerializeField]
    private float m_goodMultipler;
    // The multipler for okay jumps
    [SerializeField]
    private float m_okayMultipler;
    // Trail to easily see if the player is falling fast enough to crash
    [SerializeField]
    private TrailRenderer m_trailRenderer;
    // Particle system for dust when player launched into the air
    [SerializeField]
    private ParticleSystem m_jumpDust;
    // Floor that goes beneath the player when the ground disappears under the chest
    [SerializeField]
    private GameObject m_playerFloor;

    /// <summary>
    /// Assigned by EquipJetPack from the Animator on whichever jetpack object matches the variant,
    /// so it is set from Awake onward.
    /// </summary>
    [Header("Jetpack")]
    private Animator m_jetpackAnimator;
    [SerializeField]
    private ParticleSystem m_impulse;
    [SerializeField]
    private ParticleSystem m_goldImpulse;
    [SerializeField]
    private GameObject m_defaultJetpack;
    [SerializeField]
    private GameObject m_goldJetpack;

    [Header("SFX")]
    [SerializeField]
    private AudioSource m_leftFootstepAudioSource;
    [SerializeField]
    private AudioSource m_rightFootstepAudioSource;
    [SerializeField]
    private AudioSource m_thrustSFX;
    [SerializeField]
    private AudioSource m_perfectJumpSFX;
    [SerializeField]
    private float[] m_perfectJumpPitches = new float[3];

    [Header("VFX")]
    [SerializeField]
    private List<ParticleSystem> m_particles;
    [SerializeField]
    private List<ParticleSystem> m_goldParticles;

    // Anim param ref for if the sprite is static
    private const string PARAM_STATIC = "Static_b";
    // Anim param ref for if the sprite is jumping
    private const string PARAM_JUMP = "Jump_b";
    // Anim param ref for what speed the sprite is moved at
    private const string PARAM_SPEED = "Speed_f";
    // Anim param ref for the int value of which anim to play
    private const string PARAM_ANIM_INT = "Animation_int";
    // Anim param ref for if the sprite has landed on the floor
    private const string PARAM_GROUNDED = "Grounded";
    // Anim param ref for if the sprite is crouched on the floor
    private const string PARAM_CROUCH = "Crouch_b";
    // Anim param ref for player death
    private const string PARAM_DEATH = "Death_b";

    // Anim name for the jetpack unfolding
    private const string ANIM_JETPACK_UNFOLD = "Jetpackunfold";
    // Anim name for the folded jetpack
    private const string ANIM_JETPACK_IDLE = "JetpackIdle";

    // Anim name for the idle sprite
    private const string ANIM_IDLE = "Idle";
    // Anim name for the walk sprite
    private const string ANIM_WALK = "Walk";
    // Anim name for the run sprite
    private const string ANIM_RUN = "Run";
    // Anim name for the static walk sprite
    private const string ANIM_WALK_STATIC = "Walk_Static";
    // Anim name for the static run sprite
    private const string ANIM_RUN_STATIC = "Run_Static";
    // Anim name for the grenade throw
    private const string ANIM_GRENADETHROW = "GrenadeThrow";

    // Index to first start the idle random animations
    private const int IDLE_ANIM_START_INDEX = 1;
    // Index to end the idle random animations at
    private const int IDLE_ANIM_END_INDEX = 10;
    // Animation layer to pick the random animation
    private const int IDLE_ANIM_LAYER = 2;

    // Time it takes for the player to turn to face the launch angle
    private const float TURN_TIME = 1f;
    // Amount of time the sprite delays for when the chest is hit
    private const float CHEST_OPENING_DELAY = 5f;
    // Amount of forward force added to the sprite when it lands on the ground
    private const float BOUNCING_FORWARD_FORCE = 15f;
    // Amount of time after reaching the ground to show the game over screen
    private const float GAME_OVER_TIME = 1f;
    // Multipler to the y velocity to create the value for the bounce
    private const float BOUNCING_IMPULSE_MULTIPLIER = 0.3f;
    // Amount of haptics to trigger on initial jetpack boost
    private const int BURST_HAPTICS_AMOUNT = 100;
    // Time to wait between haptics for jetpack boost
    private const float BOOST_TIMER = 0.1f;
    // Amount of forward force added to the player at all times
    private const float RUN_FORCE = 17f;
    // How much force to move the player by when they win
    private const float DEATH_FORCE_WIN = 7f;
    // How much force to move the player by when they lose
    private const float DEATH_FORCE_FAIL = 3f;
    // How much force to move the player by when the chest spawns
    private const float DEATH_FORCE_SPAWN_CHEST = 12f;
    // How much force to move the player back by when chest spawns to try and keep them on the screen
    private const float DEATH_CHEST_BACKWARDS_FORCE = -5f;
    // Max height the player can get from the beginning, limited via code not colidier
    private const float MAX_HEIGHT = 425f;
    // The min amount of time that has to pass between jumps, stop them jumping too quickly
    private const float MIN_NO_BOUNCE_TIME = 0.2f;
    // Delay to activate the trail after killing a boost from hit the floor
    private const float TRAIL_DELAY = 0.05f;
    // Distance to maintain from sprite and chest to turn the trail off
    private const float TRAIL_KILL_DIST = 7.7f;
    // Time gap between each footstep sound
    private const float TIME_BETWEEN_FOOTSTEPS = 0.1f;
    // Minimum pitch for footstep
    private const float FOOTSTEP_MIN_PITCH = 0.8f;
    // Maximum pitch for footstep
    private const float FOOTSTEP_MAX_PITCH = 1.2f;

    // Start index for gold jetpack iap
    private const string GOLD_JETPACK_1 = "jetpackjump_gold_jetpack_1";
    // End index for gold jetpack iap
    private const string GOLD_JETPACK_2 = "jetpackjump_gold_jetpack_2";

    /// <summary>
    /// Run phases, roughly in the order Update walks through them. IDLE comes before a game, TURN
    /// and CROUCH at the start, then RUN, JUMP_1 after the jump-line tap and JUMP_2 after the first
    /// ring tap. BOOST lasts one frame to launch the Boost coroutine, FREE_FALL lasts while thrust
    /// is allowed, and DEATH follows game over. WAIT parks the machine while a coroutine works.
    /// RUN_FTUE, BOOST_FTUE and PET_KICK do nothing in Update and are left through popup callbacks
    /// or PetKicked.
    /// </summary>
    public enum State
    {
        IDLE,
        WAIT,
        TURN,
        CROUCH,
        RUN_FTUE,
        RUN,
        JUMP_1,
        JUMP_2,
        BOOST,
        BOOST_FTUE,
        FREE_FALL,
        PET_KICK,
        DEATH
    }

    /// <summary>
    /// Chooses which jetpack object, impulse particle and effect list is used.
    /// </summary>
    public enum JetPackVariant
    {
        DEFAULT,
        GOLD
    }

    /// <summary>
    /// Animator speed parameter while running, taken from the rings' quality at game start.
    /// </summary>
    private float m_playerSpeed;
    /// <summary>
    /// Allows one chest spawn attempt per run. It is cleared on the first try and set again in
    /// HandleGameStarted.
    /// </summary>
    private bool trySpawnChest = true;
    /// <summary>
    /// Thrust budget. FREE_FALL spends one unit per frame the button is held, so 120 fuel lasts 120
    /// frames.
    /// </summary>
    private float m_fuel;
    /// <summary>
    /// Speed Boost uses for upward velocity, and, scaled by the upgrade multiplier, for forward
    /// velocity.
    /// </summary>
    private float m_boostForce;
    private CameraTracker m_camera;
    private JumpLine m_jumpLine;
    private Rigidbody m_body;
    /// <summary>
    /// Current phase, read every Update and in collision handling. Update, coroutines, event
    /// handlers and popup callbacks all write it.
    /// </summary>
    private State m_state;
    private bool m_gameOver;
    /// <summary>
    /// False until the first floor hit in FREE_FALL, after which a floor hit ends the run. Only
    /// HandleRestartedGame clears it.
    /// </summary>
    private bool m_bounced;
    /// <summary>
    /// Spawn pose captured in Start and restored on restart. Its y is also the height every jump
    /// starts from.
    /// </summary>
    private Vector3 m_startPos;
    private Quaternion m_startRot;
    /// <summary>
    /// Countdown between medium haptic pulses while thrusting.
    /// </summary>
    private float m_boostTime;
    /// <summary>
    /// Countdown between footstep sounds while running.
    /// </summary>
    private float m_footStepTimer;
    private float m_thrustForce;
    private float m_maxHeight;
    /// <summary>
    /// Last random idle animation index, so the same one is not picked twice in a row.
    /// </summary>
    private int m_previousAnimNum;
    /// <summary>
    /// Which foot sound plays next; it toggles after each step.
    /// </summary>
    private bool m_leftFootSFX = true;
    /// <summary>
    /// True from game start until the third tap starts the jetpack. It decides the slide force, the
    /// results content and what GetHasFailed returns.
    /// </summary>
    private bool m_hasFailedThisRun = true;
    /// <summary>
    /// Perfect jumps so far this run, used as the index into m_perfectJumpPitches. Reset at game
    /// start.
    /// </summary>
    private int m_perfectJumpCount;
    /// <summary>
    /// Set once a pet has kicked the player, so the next crash goes to the chest and game-over
    /// branch instead of another kick.
    /// </summary>
    private bool m_petHit;
    private JetPackVariant m_jetpackVariant;
    /// <summary>
    /// Cleared for MIN_NO_BOUNCE_TIME after the first bounce, so the same landing cannot also count
    /// as the crash.
    /// </summary>
    private bool m_canBounce = true;
    /// <summary>
    /// Sprite's local position captured in Start and put back on restart.
    /// </summary>
    private Vector3 m_startCharacterOffset;

    public State GetCharacterState()
    {
        return m_state;
    }

    public float GetCurrentFuel()
    {
        return m_fuel;
    }

    /// <summary>
    /// Height of the animated sprite transform, not of the Rigidbody root.
    /// </summary>
    public float GetPosY()
    {
        return m_animator.transform.position.y;
    }

    void Awake()
    {
        // The variant is chosen before Start, so the right jetpack object and animator are in
        // place before any restart or jump plays on them.
        m_jetpackVariant = GetJetpackVariant();
        EquipJetPack();
        DeactivateBoostEffects();
        // Each subscription here is removed in OnDestroy. One market handler serves both purchase
        // and fetch events, so the model is rechecked whenever ownership may have changed.
        GameplayEvents.GameStarted += HandleGameStarted;
        GameplayEvents.GameOver += HandleGameOver;
        GameplayEvents.RestartedGame += HandleRestartedGame;
        MarketEvents.ProductPurchased += MarketEvents_ProductEvents;
        MarketEvents.ProductsFetched += MarketEvents_ProductEvents;
    }

    private void OnDestroy()
    {
        GameplayEvents.GameStarted -= HandleGameStarted;
        GameplayEvents.GameOver -= HandleGameOver;
        GameplayEvents.RestartedGame -= HandleRestartedGame;
        MarketEvents.ProductPurchased -= MarketEvents_ProductEvents;
        MarketEvents.ProductsFetched -= MarketEvents_ProductEvents;
    }

    void Start()
    {
        // References cached once and used for the rest of the object's life. CameraTracker and
        // JumpLine are found in the scene.
        m_body = GetComponent<Rigidbody>();
        m_camera = FindObjectOfType<CameraTracker>();
        m_jumpLine = FindObjectOfType<JumpLine>();
        m_startPos = transform.position;
        m_startRot = transform.rotation;
        m_startCharacterOffset = m_animator.transform.localPosition;
        m_jumpLine.SetCamera(m_camera);
        m_jumpRings.SetCamera(m_camera);
        // Spawns a copy of the floor prefab; this script keeps no reference to it.
        Instantiate(m_playerFloor);
    }

    private void HandleGameStarted()
    {
        // Run animation speed uses the rings' quality at this moment, through the same multipliers
        // as the jumps.
        m_playerSpeed = GetJumpForce(false);
        m_fuel = GetFuel();
        m_boostForce = MonoSingleton<UpgradeManager>.Instance.GetJetpackBoostUpForce();
        m_jumpRings.gameObject.SetActive(true);

        m_boostTime = BOOST_TIMER;
        m_footStepTimer = TIME_BETWEEN_FOOTSTEPS;
        m_thrustForce = GetJetpackThrustForce();
        // Sets again the per-run values that the previous run used up.
        trySpawnChest = true;

        // Lock x rotation to stop player flipping wildly
        m_body.constraints |= RigidbodyConstraints.FreezeRotationX;
        // Restarts the pitch sequence, so the first perfect jump of the run uses the first pitch.
        m_perfectJumpCount = 0;
        m_animator.speed = 1f;

        m_camera.PanOut();
        // Turn ends by setting CROUCH, which Update then handles.
        StartCoroutine(Turn());
        m_hasFailedThisRun = true;
    }

    private void HandleGameOver()
    {
        // DEATH makes Update wait for the slide to stop before showing results.
        m_state = State.DEATH;
        // Freezes X rotation again after the third tap freed it, so the slide stays upright.
        m_body.constraints |= RigidbodyConstraints.FreezeRotationX;
        PlayerDeathSlide();
    }

    private void HandleRestartedGame()
    {
        // Folds the jetpack back for the next run.
        m_jetpackAnimator.Play(ANIM_JETPACK_IDLE);
        m_state = State.IDLE;
        m_bounced = false;
        m_petHit = false;
        transform.position = m_startPos;
        transform.rotation = m_startRot;
        // Cancels any turn, boost, bounce delay, chest or results coroutine still running on this
        // object, so none of them rewrites m_state after the reset.
        StopAllCoroutines();
        m_animator.SetBool(PARAM_JUMP, false);
        m_animator.SetBool(PARAM_DEATH, false);
        m_animator.SetBool(PARAM_CROUCH, false);
        m_animator.SetBool(PARAM_GROUNDED, true);
        m_animator.SetFloat(PARAM_SPEED, 0f);
        m_animator.transform.localPosition = m_startCharacterOffset;
        // Clears the crash trail drawn during the last slide.
        m_trailRenderer.Clear();
        m_trailRenderer.enabled = false;
        DeactivateBoostEffects();
    }

    /// <summary>
    /// Rotates 180 degrees about world up over TURN_TIME, then hands over to CROUCH.
    /// </summary>
    IEnumerator Turn()
    {
        // Sets the speed parameter to 0.3, the value of the bounce multiplier constant, while
        // turning.
        m_animator.SetFloat(PARAM_SPEED, BOUNCING_IMPULSE_MULTIPLIER);
        m_animator.SetInteger(PARAM_ANIM_INT, 0);
        float timer = 0;
        float delta = 0;
        Quaternion start = this.transform.rotation;
        Quaternion end = start * Quaternion.AngleAxis(-180, Vector3.up);
        m_state = State.TURN;
        while (timer < TURN_TIME)
        {
            timer += Time.deltaTime;
            // delta can pass 1 on the last frame. Quaternion.Lerp clamps it, and the snap after
            // the loop lands exactly on the end rotation.
            delta = timer / TURN_TIME;
            this.transform.rotation = Quaternion.Lerp(start, end, delta);
            yield return null;
        }
        this.transform.rotation = end;
        m_state = State.CROUCH;
    }

    /// <summary>
    /// After a ring tap, clears the jump flag after 0.2 s and the grounded flag 0.2 s after that.
    /// </summary>
    IEnumerator NotGrounded()
    {
        yield return new WaitForSeconds(MIN_NO_BOUNCE_TIME);
        m_animator.SetBool(PARAM_JUMP, false);
        yield return new WaitForSeconds(MIN_NO_BOUNCE_TIME);
        m_animator.SetBool(PARAM_GROUNDED, false);
    }

    /// <summary>
    /// Clears the jump flag 0.2 s after the first jump; the grounded flag was already cleared at
    /// the tap.
    /// </summary>
    IEnumerator KillJump()
    {
        yield return new WaitForSeconds(MIN_NO_BOUNCE_TIME);
        m_animator.SetBool(PARAM_JUMP, false);
    }

    /// <summary>
    /// Used once the tutorial is done. It holds the crouch for TURN_TIME, stands up, then after one
    /// footstep interval signals readiness and starts running. FtueRunClosed does the same steps
    /// without the waits.
    /// </summary>
    IEnumerator StartRunning()
    {
        yield return new WaitForSeconds(TURN_TIME);
        m_animator.SetBool(PARAM_CROUCH, false);
        m_animator.SetFloat(PARAM_SPEED, 1);
        yield return new WaitForSeconds(TIME_BETWEEN_FOOTSTEPS);
        GameplayEvents.SendPlayerReady();
        m_state = State.RUN;
        m_camera.StartCam();
    }

    /// <summary>
    /// Launches the jetpack. For the configured boost time it overwrites velocity every frame, then
    /// hands control to FREE_FALL or the boost tutorial.
    /// </summary>
    IEnumerator Boost()
    {
        // Halt player movement before we boost, this is to standardize player behaviour.
        m_body.velocity = Vector3.zero;

        // Start sound FX
        MonoSingleton<AudioManager>.Instance.Play(MonoSingleton<AudioManager>.Instance.AudioSoundList.JetPackStart, 2);
        m_thrustSFX.Play();

        // In seconds, converted from milliseconds in settings.
        float boostTime = GetJetpackBoostTime();
        SimpleHaptics.Trigger(SimpleHaptics.Type.BURST, BURST_HAPTICS_AMOUNT, boostTime / 100);

        float timer = 0;
        while (timer < boostTime)
        {
            timer += Time.deltaTime;
            // Set fresh every frame, so gravity and collisions cannot build up during the boost.
            // Example: boost force 20 and multiplier 0.5 give a velocity of (0, 20, 10).
            Vector3 vel = Vector3.up * m_boostForce + Vector3.forward * m_boostForce * MonoSingleton<UpgradeManager>.Instance.GetJetpackBoostUpForceMultiplier();
            m_body.velocity = vel;
            // Crossing with -right turns the velocity 90 degrees in the Y-Z plane. Using that as
            // forward with world up leaves transform.up along the velocity, so the body tilts
            // along its path. Thrust in FREE_FALL pushes along transform.up, so this tilt sets the
            // starting thrust direction.
            transform.rotation = Quaternion.LookRotation(Vector3.Cross(vel.normalized, -Vector3.right));
            ActivateBoostEffects();
            yield return null;
        }

        // Add a burst of torque for dramatic effect
        m_body.AddTorque((Random.value - 0.5f) * GetJetpackTorqueBoost(), 0f, 0f);

        // The tutorial flag decides whether control returns at once or waits for the boost
        // tutorial popup. That popup's close callback restores time and sets FREE_FALL.
        if (Umbrella.Instance.Core.GetBool("COMPLETED_FTUE"))
        {
            m_state = State.FREE_FALL;
        }
        else
        {
            // Pause the game while the tutorial is showing
            Time.timeScale = 0f;
            PopUpBase.ShowPopup<FTUE>("Prefabs/PopUps/FTUE", FtueBoostClosed).Initialise(FTUE.FtueType.BOOST);
            m_state = State.BOOST_FTUE;
        }

        // Stop sound FX
        m_thrustSFX.Stop();
    }

    /// <summary>
    /// Shows results GAME_OVER_TIME after the player stops, with the coin amount and one of three
    /// follow-ups.
    /// </summary>
    IEnumerator ShowGameOverScreen()
    {
        yield return new WaitForSeconds(GAME_OVER_TIME);

        PopUpResults.TryShowIntersitial();
        PopUpResults results = PopUpBase.ShowPopup<PopUpResults>("Prefabs/Popups/PopupResults");

        DistanceMarker distanceMarker = MonoSingleton<DistanceManager>.Instance.GetDistanceMarker();
        int distance = distanceMarker.GetDistance();        
        // Coins equal the distance marker's value, raised to MIN_COINS_GIVEN. Distance 4 pays 10,
        // and distance 250 pays 250.
        int amountToGive = distanceMarker.GetDistance();

        // Some event on the play works on 0 coins, force give 10 coins
        if(amountToGive < MIN_COINS_GIVEN)
        {
            amountToGive = MIN_COINS_GIVEN;
        }

        Umbrella.Instance.Core.GetUseStats().RecordANewPlay();
        results.Configure(amountToGive);

        // A run that reached the jetpack shows the distance. Otherwise a tip points at the first
        // stage that failed, checking the jump line before the rings. If neither reports a
        // failure, no tip is shown.
        if (!m_hasFailedThisRun)
        {
            results.ShowBestDistance(distanceMarker.GetDistance());
        }
        else if (m_jumpLine.DidFail())
        {
            results.ShowToolTip(PopUpEarnings.ToolTipType.PRE_JUMP, null);
        }
        else if (m_jumpRings.DidFail())
        {
            results.ShowToolTip(PopUpEarnings.ToolTipType.JUMP, null);
        }

        // Display x2 for if they want to watch ad
        results.DisplayCollectButton();
    }

    /// <summary>
    /// Returns the upgrade jump force times a quality multiplier, taken from the jump line when the
    /// argument is true and from the rings when it is false. Any quality other than OKAY, GOOD or
    /// PERFECT keeps the multiplier at 1. Example: force 10 with a GOOD multiplier of 1.5 gives 15.
    /// </summary>
    private float GetJumpForce(bool jumpLine)
    {
        float force = MonoSingleton<UpgradeManager>.Instance.GetJumpForce();
        float multipler = 1f;

        JumpLine.Quality quality;
        if (jumpLine)
        {
            quality = m_jumpLine.GetJumpQuality();
        }
        else
        {
            quality = m_jumpRings.GetJumpQuality();
        }
        switch (quality)
        {
            case JumpLine.Quality.OKAY:
                multipler = m_okayMultipler;
                break;
            case JumpLine.Quality.GOOD:
                multipler = m_goodMultipler;
                break;
            case JumpLine.Quality.PERFECT:
                multipler = m_perfectMultipler;
                break;
        }
        return force * multipler;
    }

    private float GetFuel()
    {
        float fuel = MonoSingleton<UpgradeManager>.Instance.GetFuel();
        return fuel;
    }

    /// <summary>
    /// Counts the timer down each frame and plays a step once it reaches zero or below, then
    /// restarts it, so at 60 fps a step comes about every six frames. Steps alternate feet, and
    /// each gets a random pitch from 0.8 to 1.2, set right after Play so it applies to that sound.
    /// </summary>
    private void TryPlayFootStep()
    {
        if (m_footStepTimer > 0)
        {
            m_footStepTimer -= Time.deltaTime;
            return;
        }

        m_footStepTimer = TIME_BETWEEN_FOOTSTEPS;

        float pitch = UnityEngine.Random.Range(FOOTSTEP_MIN_PITCH, FOOTSTEP_MAX_PITCH);

        if (m_leftFootSFX)
        {
            // A missing audio source is skipped, but the foot still alternates.
            if (m_leftFootstepAudioSource)
            {
                m_leftFootstepAudioSource.Play();
                m_leftFootstepAudioSource.pitch = pitch;
            }
        }
        else
        {
            if (m_rightFootstepAudioSource)
            {
                m_rightFootstepAudioSource.Play();
                m_rightFootstepAudioSource.pitch = pitch;
            }
        }

        m_leftFootSFX = !m_leftFootSFX;
    }

    /// <summary>
    /// Close callback of the run tutorial. It ends the same way as StartRunning, without the
    /// delays.
    /// </summary>
    void FtueRunClosed()
    {
        m_animator.SetBool(PARAM_CROUCH, false);
        GameplayEvents.SendPlayerReady();
        m_state = State.RUN;
        m_camera.StartCam();
    }

    /// <summary>
    /// Close callback of the boost tutorial. It undoes the timeScale pause set in Boost and records
    /// the tutorial as done. The same flag gates the run tutorial, so that tutorial keeps appearing
    /// until a run reaches the boost.
    /// </summary>
    void FtueBoostClosed()
    {
        Time.timeScale = 1f;
        m_state = State.FREE_FALL;
        Umbrella.Instance.Core.SetBool("COMPLETED_FTUE", true);
        Umbrella.Instance.Analytics.SendEvent("tutorial_played");
    }

    /// <summary>
    /// Forward speed during the jumps equals the jump force for the same quality, so better jumps
    /// also carry the player further forward.
    /// </summary>
    private float GetRunSpeed(bool jumpLine)
    {
        float runSpeed = 0;

        runSpeed = GetJumpForce(jumpLine);

        return runSpeed;
    }

    /// <summary>
    /// Snaps the body back to the spawn height, so each jump impulse starts from the same y
    /// whatever happened before the tap.
    /// </summary>
    private void SetYPosBeforeJump()
    {
        Vector3 curPos = transform.position;
        curPos.y = m_startPos.y;
        transform.position = curPos;
    }

    /// <summary>
    /// LimitHeight runs every frame, even while a popup holds the state machine.
    /// </summary>
    void Update()
    {
        LimitHeight();

        if (!PausePopUp.Showing() && !PopUpBase.IsTherePopupActive())
        {
            switch (m_state)
            {
                case State.IDLE:
                    // OnCompleteIdleAnim keeps looping for as long as the state stays IDLE.
                    StartCoroutine(OnCompleteIdleAnim());
                    break;
                // State to play turn animation
                case State.CROUCH:
                    m_animator.SetBool(PARAM_CROUCH, true);
                    m_animator.SetBool(PARAM_STATIC, true);
                    m_animator.SetFloat(PARAM_SPEED, 0);
                    m_animator.SetInteger(PARAM_ANIM_INT, 0);
                    // Without the tutorial flag, the run tutorial popup appears and FtueRunClosed
                    // starts the run.
                    if (Umbrella.Instance.Core.GetBool("COMPLETED_FTUE"))
                    {
                        StartCoroutine(StartRunning());
                        m_state = State.WAIT;
                    }
                    else
                    {
                        PopUpBase.ShowPopup<FTUE>("Prefabs/PopUps/FTUE", FtueRunClosed).Initialise(FTUE.FtueType.RUN);
                        m_state = State.RUN_FTUE;
                    }
                    break;
                // Running state
                case State.RUN:
                    m_animator.SetFloat(PARAM_SPEED, m_playerSpeed);
                    // A steady forward move of RUN_FORCE units per second, applied to the
                    // transform rather than through physics.
                    transform.position += Vector3.forward * RUN_FORCE * Time.deltaTime;
                    TryPlayFootStep();

                    // First tap: an impulse scaled by the jump line's quality, then JUMP_1.
                    if (Input.GetMouseButtonDown(0))
                    {
                        SimpleHaptics.Trigger(SimpleHaptics.Type.MEDIUM, 15, 0.1f);
                        SetYPosBeforeJump();

                        m_animator.SetBool(PARAM_JUMP, true);
                        m_animator.SetBool(PARAM_GROUNDED, false);

                        // Halt any movements on player body that could interfere jump
                        m_body.velocity = Vector3.zero;

                        // Passing true selects the jump line's quality for this first impulse.
                        float jumpForce = GetJumpForce(true);
                        m_body.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);

                        m_state = State.JUMP_1;
                        PlayPlayerLaunchEffect();

                        // The jump line is told about the jump before its quality is read to
                        // choose the sound.
                        m_jumpLine.Jump();
                        JumpLine.Quality quality = m_jumpLine.GetJumpQuality();

                        if (quality == JumpLine.Quality.PERFECT)
                        {
                            PlayerGotPerfectJump();
                            m_perfectJumpSFX.Play();
                        }
                        else
                        {
                            MonoSingleton<AudioManager>.Instance.Play(MonoSingleton<AudioManager>.Instance.AudioSoundList.Jump, 2);
                        }

                        m_camera.ChaseCam();
                        StartCoroutine(KillJump());
                    }
                    break;
                case State.RUN_FTUE:
                    break;
                // Jump when between the first and second jump lines
                case State.JUMP_1:

                    // Forward speed keeps following the jump line's quality during the first jump.
                    transform.position += Vector3.forward * GetRunSpeed(true) * Time.deltaTime;

                    // The rings decide when a second tap counts, and taps outside that window are
                    // ignored.
                    if (Input.GetMouseButtonDown(0) && m_jumpRings.CanJump())
                    {
                        SetYPosBeforeJump();
                        PlayPlayerLaunchEffect();

                        m_animator.SetBool(PARAM_JUMP, true);
                        // Grounded is set true here and cleared by NotGrounded 0.4 s later.
                        m_animator.SetBool(PARAM_GROUNDED, true);

                        // Halt any movements on player body that could interfere jump
                        m_body.velocity = Vector3.zero;

                        // The second impulse is the rings' quality force times
                        // m_secondJumpMultiplier, for example 15 * 1.2 = 18.
                        float jumpForce = GetJumpForce(false) * m_secondJumpMultiplier;
                        m_body.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
                        m_state = State.JUMP_2;
                        m_jumpRings.Jump();

                        JumpLine.Quality quality = m_jumpRings.GetJumpQuality();

                        if (quality == JumpLine.Quality.PERFECT)
                        {
                            PlayerGotPerfectJump();
                            m_perfectJumpSFX.Play();
                        }
                        else
                        {
                            MonoSingleton<AudioManager>.Instance.Play(MonoSingleton<AudioManager>.Instance.AudioSoundList.Jump, 2);
                        }

                        m_camera.ChaseCam();
                        SimpleHaptics.Trigger(SimpleHaptics.Type.MEDIUM, 15, 0.1f);
                        StartCoroutine(NotGrounded());
                    }
                    break;
                // Jump into mid air
                case State.JUMP_2:

                    // Forward speed now follows the rings' quality.
                    transform.position += Vector3.forward * GetRunSpeed(false) * Time.deltaTime;

                    if (Input.GetMouseButtonDown(0) && m_jumpRings.CanJump())
                    {
                        SetYPosBeforeJump();
                        PlayPlayerLaunchEffect();

                        // The rings stay hidden for the rest of the run, and HandleGameStarted
                        // shows them again.
                        m_jumpRings.gameObject.SetActive(false);

                        // Free up the X axis constraint
                        m_body.constraints ^= RigidbodyConstraints.FreezeRotationX;

                        m_animator.SetBool(PARAM_JUMP, true);
                        m_animator.SetBool(PARAM_GROUNDED, true);
                        m_animator.SetFloat(PARAM_SPEED, m_playerSpeed);
                        m_jetpackAnimator.Play(ANIM_JETPACK_UNFOLD);

                        // Halt any movements on player body that could interfere jump
                        m_body.velocity = Vector3.zero;

                        // Update launches Boost on the next frame from this state.
                        m_state = State.BOOST;
                        GameplayEvents.SendJetpackStarted();
                        // Reaching the jetpack counts as success for the slide force and the
                        // results popup.
                        m_hasFailedThisRun = false;

                        m_jumpRings.Jump();
                        JumpLine.Quality quality = m_jumpRings.GetJumpQuality();

                        if (quality == JumpLine.Quality.PERFECT)
                        {
                            PlayerGotPerfectJump();
                            m_perfectJumpSFX.Play();
                        }
                        else
                        {
                            MonoSingleton<AudioManager>.Instance.Play(MonoSingleton<AudioManager>.Instance.AudioSoundList.Jump, 2);
                        }

                        m_camera.ChaseCam();
                        SimpleHaptics.Trigger(SimpleHaptics.Type.MEDIUM, 15, 0.1f);
                        StartCoroutine(NotGrounded());
                    }
                    break;
                // Boost the player upwards 
                case State.BOOST:
                    // The impulse particle played matches the equipped variant.
                    if (m_jetpackVariant == JetPackVariant.DEFAULT)
                    {
                        m_impulse.Play();
                    }
                    else if (m_jetpackVariant == JetPackVariant.GOLD)
                    {
                        m_goldImpulse.Play();
                    }
                    StartCoroutine(Boost());
                    // WAIT keeps Boost from being started again on the frames that follow.
                    m_state = State.WAIT;
                    break;
                // Do nothing for ftue
                case State.BOOST_FTUE:
                    break;
                // Free fall until ground is hit
                case State.FREE_FALL:
                    // While the button is held and fuel is left, each frame burns one unit, pushes
                    // along the body's current up and adds random X torque. The impulse burst
                    // plays only on the frame the press starts.
                    if (Input.GetMouseButton(0) && m_fuel > 0)
                    {
                        if (Input.GetMouseButtonDown(0)) // start sound at beginning of thrust
                        {
                            if (m_jetpackVariant == JetPackVariant.DEFAULT)
                            {
                                m_impulse.Play();
                            }
                            else if (m_jetpackVariant == JetPackVariant.GOLD)
                            {
                                m_goldImpulse.Play();
                            }
                        }
                        m_fuel--;
                        // Uses the default ForceMode.Force once per Update frame, so total thrust
                        // grows with the number of frames held, as fuel use does.
                        m_body.AddForce(transform.up * m_thrustForce);
                        TryBoostHaptic();
                        ActivateBoostEffects();
                        m_body.AddTorque((Random.value - 0.5f) * GetJetpackTorque(), 0f, 0f);

                        if (!m_thrustSFX.isPlaying)
                        {
                            m_thrustSFX.Play();
                        }
                    }
                    else
                    {
                        // Releasing the button or running dry stops the sound and effects on every
                        // frame until thrust resumes.
                        m_thrustSFX.Stop();
                        DeactivateBoostEffects();
                    }
                    break;
                case State.PET_KICK:
                    break;
                // Check if the player has stopped after hitting the ground 
                case State.DEATH:

                    // While a chest is on the field, this predicts the position after one more
                    // second at the current forward speed and stops the trail within
                    // TRAIL_KILL_DIST of it. Example: z 100 at speed 5 gives 105, and 100 >= 97.3,
                    // so the trail stops. In effect the trail stops once forward speed is 7.7 or
                    // less.
                    if (ChestManager.Instance.ChestActive())
                    {
                        float curZ = transform.position.z;
                        Vector3 vel = Vector3.forward * m_body.velocity.z;
                        float finalZ = TryCalcFinalPos(vel).z;
                        if (curZ >= finalZ - TRAIL_KILL_DIST)
                        {
                            m_trailRenderer.emitting = false;
                        }
                    }
                    // Once the body has settled with no chest pending, results show after
                    // GAME_OVER_TIME. With a chest pending, no results are shown from here. WAIT
                    // prevents repeats.
                    if (m_body.velocity.magnitude < .1f)
                    {
                        if (ChestManager.Instance.GetCurrentChestType() == Chest.ChestType.NONE)
                        {
                            StartCoroutine(ShowGameOverScreen());
                        }
                        m_state = State.WAIT;
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Torque strength for the burst at the end of Boost, read from game settings.
    /// </summary>
    private float GetJetpackTorqueBoost()
    {
        float boostAmount = 0;
        GameSettings gameSettings = Umbrella.Instance.GameSettings.GetGameSettings();
        boostAmount = gameSettings.gameplaySettings.torqueStrengthBoost;
        return boostAmount;
    }

    /// <summary>
    /// Torque strength for the random spin during held thrust.
    /// </summary>
    private float GetJetpackTorque()
    {
        float torqueAmount = 0;
        GameSettings gameSettings = Umbrella.Instance.GameSettings.GetGameSettings();
        torqueAmount = gameSettings.gameplaySettings.torqueStrengthJetpack;
        return torqueAmount;
    }

    /// <summary>
    /// Soft height cap. Above minHeight, vertical velocity is multiplied by a factor that falls
    /// linearly from 1 at minHeight to maxHeightFraction at maxHeight and stays there above it.
    /// Example: with min 50, max 100, fraction 0.9 and y 75, difHeight is 25, the relative height
    /// is 0.5 and the factor is 0.1*0.5+0.9 = 0.95 per 60 fps frame. Rising and falling speed are
    /// both scaled.
    /// </summary>
    void LimitHeight()
    {
        float posY = transform.position.y;
        GameSettings gameSettings = Umbrella.Instance.GameSettings.GetGameSettings();
        GameSettings.HeightCapSettings heightCapSettings = gameSettings.heightCapSettings;
        if (heightCapSettings != null)
        {
            Vector3 velocity = m_body.velocity;

            posY = Mathf.Min(heightCapSettings.maxHeight, posY);

            float heightRange = heightCapSettings.maxHeight - heightCapSettings.minHeight;
            float heightRangeFraction = 1f - heightCapSettings.maxHeightFraction;

            if (transform.position.y > heightCapSettings.minHeight)
            {
                float difHeight = posY - heightCapSettings.minHeight;
                float currentRelativeHeightFraction = 1f - difHeight / heightRange;
                float maxClampedFraction = heightRangeFraction * currentRelativeHeightFraction + heightCapSettings.maxHeightFraction;
                // Raising the factor to the power deltaTime/0.016 keeps the damping per second the
                // same at any frame rate: a 0.032 s frame applies 0.95 squared, about 0.9025. With
                // timeScale 0 the exponent is 0 and the factor is 1.
                double scale = System.Math.Pow(maxClampedFraction, Time.deltaTime / 0.016);

                velocity.y *= (float)scale;
                m_body.velocity = velocity;
            }
        }
    }

    /// <summary>
    /// Pulses a medium haptic every BOOST_TIMER seconds of held thrust, using the same countdown
    /// pattern as the footsteps.
    /// </summary>
    void TryBoostHaptic()
    {
        if (m_boostTime > 0)
        {
            m_boostTime -= Time.deltaTime;
            return;
        }
        m_boostTime = BOOST_TIMER;
        SimpleHaptics.Trigger(SimpleHaptics.Type.MEDIUM, 15, 0.1f);
    }

    /// <summary>
    /// Position after one second at constant velocity vel, ignoring gravity and friction. For
    /// example, z 40 with vel (0, 0, 12) gives z 52.
    /// </summary>
    Vector3 TryCalcFinalPos(Vector3 vel)
    {
        // Try calulations where the player may land when the chest is showing up
        Vector3 finalPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        finalPos += vel;
        return finalPos;
    }

    float GetJetpackThrustForce()
    {
        GameSettings gameSettings = Umbrella.Instance.GameSettings.GetGameSettings();
        float thrustForce = gameSettings.upgradeSettings.jetpack.thrustForce;
        return thrustForce;
    }

    /// <summary>
    /// jetpackBoostTime is stored in milliseconds, so 1500 becomes 1.5 s.
    /// </summary>
    float GetJetpackBoostTime()
    {
        float boostTime = 0;
        GameSettings gameSettings = Umbrella.Instance.GameSettings.GetGameSettings();
        boostTime = gameSettings.upgradeSettings.jetpack.jetpackBoostTime / 1000f;
        return boostTime;
    }

    IEnumerator Bounced()
    {
        yield return new WaitForSeconds(0.1f); // Animation hitting the ground reset time
        m_bounced = true;
    }

    /// <summary>
    /// Opens the chest, then sends the game-over event after CHEST_OPENING_DELAY seconds.
    /// </summary>
    IEnumerator ChestOpenDelay()
    {
        // Open the chest delay for effect
        ChestManager.Instance.OpenCurrentChest();
        yield return new WaitForSeconds(CHEST_OPENING_DELAY);
        GameplayEvents.SendGameOverEvent();
    }

    // Check we are floating down and hit the floor, otherwise hitting the floor on the downbeat of the jump will trigger the chest to spawn
    private void OnCollisionEnter(Collision collision)
    {
        // Hitting the chest stops the trail, pushes the player slightly back and stops the
        // distance marker following before the opening sequence.
        if (collision.gameObject.CompareTag("Chest"))
        {
            SimpleHaptics.Trigger(SimpleHaptics.Type.MEDIUM, 15, 0.1f);
            m_trailRenderer.emitting = false;
            m_body.velocity = new Vector3(0f, 0f, DEATH_CHEST_BACKWARDS_FORCE);
            DistanceMarker marker = MonoSingleton<DistanceManager>.Instance.GetDistanceMarker();
            marker.StopMarkerFollowing();
            StartCoroutine(ChestOpenDelay());
        }

        if (collision.gameObject.tag == "Floor")
        {
            // Only FREE_FALL landings count, and not within 0.2 s of the first bounce.
            if (m_state == State.FREE_FALL && m_canBounce)
            {
                SimpleHaptics.Trigger(SimpleHaptics.Type.MEDIUM, 15, 0.1f);
                MonoSingleton<AudioManager>.Instance.Play(MonoSingleton<AudioManager>.Instance.AudioSoundList.HitFloor, 2);

                // First landing: the player bounces forward, with height taken from the impact. An
                // impulse of 40 gives y 12, 10 gives 3, which is raised to 7, and 80 gives 24,
                // which is capped at 16. Spin is multiplied by the impulse size.
                if (!m_bounced)
                {
                    StartCoroutine(BounceDelay());
                    m_bounced = true;
                    m_body.velocity = Vector3.zero;
                    m_body.angularVelocity *= collision.impulse.magnitude;

                    Vector3 forceVec = Vector3.forward * BOUNCING_FORWARD_FORCE;
                    forceVec.y = collision.impulse.magnitude * BOUNCING_IMPULSE_MULTIPLIER;

                    forceVec.y = Mathf.Clamp(forceVec.y, 7f, 16); // Cap the velocity to avoid crazy jumps
                    m_body.AddForce(forceVec, ForceMode.Impulse);
                }
                else
                {
                    // Second landing: the run ends, and the chest is aimed 12 units ahead of the
                    // current position.
                    Vector3 finalVel = Vector3.forward * DEATH_FORCE_SPAWN_CHEST;

                    // A VIP with a pet gets one kick back into the air before the run ends, and
                    // m_petHit makes the next landing skip this branch.
                    if (MonoSingleton<PetManager>.Instance.IsVIPAndHasPet() && !m_petHit)
                    {
                        PrePetKick();
                    }
                    else
                    {
                        // Try spawn the chest
                        if (trySpawnChest)
                        {
                            trySpawnChest = false;
                            ChestManager.Instance.TrySpawnChest(TryCalcFinalPos(finalVel));
                        }
                        // The chest spawns at most once per run, but this landing sends the
                        // game-over event either way.
                        GameplayEvents.SendGameOverEvent();
                    }
                }
            }

            // Landings during the first two jumps.
            if (m_state == State.JUMP_1 || m_state == State.JUMP_2)
            {
                // Trigger haptics
                SimpleHaptics.Trigger(SimpleHaptics.Type.HEAVU, 15, 0.1f);

                // Inside the rings' tap window, the landing is absorbed so the next tap starts
                // from a still, upright body.
                if (m_jumpRings.CanJump())
                {
                    // Reset rotation to face upwards
                    transform.up = Vector3.up;

                    // If the player is using the jump line jumps, block all y movement from landing on the floor
                    Vector3 vel = m_body.velocity;
                    vel.y = 0f;
                    m_body.angularVelocity = Vector3.zero;
                    m_body.velocity = vel;
                }
            }
        }
    }
    /// <summary>
    /// Plays random idle variations while IDLE. It waits until the clip on layer 2 is 90% through,
    /// then picks an index from 1 to 9, since integer Random.Range excludes 10. The pick is set
    /// unless it repeats the last one, in which case the loop just waits for the next check.
    /// </summary>
    IEnumerator OnCompleteIdleAnim()
    {
        // Slows the whole animator; HandleGameStarted sets it back to 1.
        m_animator.speed = 0.85f;
        while (m_state == State.IDLE)
        {
            while (m_animator.GetCurrentAnimatorStateInfo(IDLE_ANIM_LAYER).normalizedTime < 0.9f)
            {
                yield return null;
            }
            int newRandAnim = Random.Range(IDLE_ANIM_START_INDEX, IDLE_ANIM_END_INDEX);
            if (newRandAnim != m_previousAnimNum && m_state == State.IDLE)
            {
                m_previousAnimNum = newRandAnim;
                m_animator.SetInteger(PARAM_ANIM_INT, newRandAnim);
            }
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Turns the crash trail on TRAIL_DELAY seconds after the slide starts.
    /// </summary>
    IEnumerator ActivateCrashTrail()
    {
        yield return new WaitForSeconds(TRAIL_DELAY);
        m_trailRenderer.emitting = true;
        m_trailRenderer.enabled = true;
    }

    /// <summary>
    /// Enables emission on the current variant's particle list, skipping null entries. It is called
    /// every frame of boosting and thrust.
    /// </summary>
    void ActivateBoostEffects()
    {
        switch (m_jetpackVariant)
        {
            case (JetPackVariant.DEFAULT):
                foreach (ParticleSystem particle in m_particles)
                {
                    if (particle != null)
                    {
                        var emission = particle.emission;
                        emission.enabled = true;
                    }
                }
                break;
            case (JetPackVariant.GOLD):
                foreach (ParticleSystem particle in m_goldParticles)
                {
                    if (particle != null)
                    {
                        var emission = particle.emission;
                        emission.enabled = true;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Only the current variant's list is switched off, so callers that change the variant call
    /// this after the change.
    /// </summary>
    void DeactivateBoostEffects()
    {
        switch (m_jetpackVariant)
        {
            case (JetPackVariant.DEFAULT):
                foreach (ParticleSystem particle in m_particles)
                {
                    if (particle != null)
                    {
                        var emission = particle.emission;
                        emission.enabled = false;
                    }
                }
                break;
            case (JetPackVariant.GOLD):
                foreach (ParticleSystem particle in m_goldParticles)
                {
                    if (particle != null)
                    {
                        var emission = particle.emission;
                        emission.enabled = false;
                    }
                }
                break;
        }
    }

    void PlayPlayerLaunchEffect()
    {
        m_jumpDust.Play();
    }

    /// <summary>
    /// Steps the perfect-jump pitch up within a run: the first perfect jump uses pitches[0], the
    /// second pitches[1].
    /// </summary>
    void PlayerGotPerfectJump()
    {
        float pitch = m_perfectJumpPitches[m_perfectJumpCount];
        m_perfectJumpSFX.pitch = pitch;
        m_perfectJumpCount++;
    }

    /// <summary>
    /// On returning from the background mid-run, shows a pause popup. While it shows, Update skips
    /// the state machine, so the run holds.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause == false && !PausePopUp.Showing() && m_state != State.IDLE && m_state != State.WAIT)
        {
            // Show a popup that shows that the player has been ready after they went onto another app
            PausePopUp pausePopup = PopUpBase.ShowPopup<PausePopUp>("Prefabs/Popups/PopupPausedAfterSoftReset");
        }
    }

    public bool GetHasFailed()
    {
        return m_hasFailedThisRun;
    }

    /// <summary>
    /// Starts the pet sequence: PET_KICK parks Update, X rotation is frozen, the active pet is told
    /// to hit the player, and the player slides as on death.
    /// </summary>
    void PrePetKick()
    {
        m_state = State.PET_KICK;
        m_body.constraints |= RigidbodyConstraints.FreezeRotationX;
        MonoSingleton<PetManager>.Instance.GetActivePet().HitPlayer();
        PlayerDeathSlide();
    }

    /// <summary>
    /// Grounds the body and slides it forward. Vertical speed and spin are cleared, height is
    /// snapped to 0, z speed is set to 7 after a jetpack run or 3 otherwise, and an impulse of the
    /// same size is added. With mass 1 that ends at 14 or 6. Only the failed case plays the
    /// floor-hit sound.
    /// </summary>
    void PlayerDeathSlide()
    {
        transform.up = Vector3.up;
        Vector3 vel = m_body.velocity;
        vel.y = 0f;

        float zForce = 0f;
        if (!m_hasFailedThisRun)
        {
            zForce = DEATH_FORCE_WIN;
        }
        else
        {
            zForce = DEATH_FORCE_FAIL;
            MonoSingleton<AudioManager>.Instance.Play(MonoSingleton<AudioManager>.Instance.AudioSoundList.HitFloor, 2);
        }

        vel.z = zForce;
        m_body.angularVelocity = Vector3.zero;
        m_body.velocity = vel;
        Vector3 pos = m_body.position;
        pos.y = 0;
        m_body.position = pos;
        m_animator.SetBool(PARAM_DEATH, true);
        m_animator.SetBool(PARAM_GROUNDED, true);
        Vector3 forceVec = Vector3.forward * zForce;
        m_body.AddForce(forceVec, ForceMode.Impulse);

        StartCoroutine(ActivateCrashTrail());
        DeactivateBoostEffects();
    }

    /// <summary>
    /// Relaunches the player after a pet kick. It applies a forward impulse of force, a 75-degree
    /// tilt about X and an upward impulse clamped to 7..16, so force 20 gives 16 and force 5 gives
    /// 7. Fuel drops to 0, so FREE_FALL allows no thrust, and because m_bounced is still set the
    /// next floor hit ends the run.
    /// </summary>
    public void PetKicked(float force)
    {
        SimpleHaptics.Trigger(SimpleHaptics.Type.MEDIUM, 15, 0.1f);
        m_body.velocity = Vector3.zero;
        m_fuel = 0;
        m_body.AddForce(Vector3.forward * force, ForceMode.Impulse);
        transform.eulerAngles = new Vector3(75, 0, 0);
        m_animator.SetBool(PARAM_DEATH, false);
        m_animator.SetBool(PARAM_GROUNDED, false);

        // Add more height
        Vector3 vel = Vector3.up * force;
        vel.y = Mathf.Clamp(vel.y, 7f, 16);
        m_body.AddForce(vel, ForceMode.Impulse);
        m_petHit = true;

        // Kill trail effect
        m_trailRenderer.emitting = false;

        // Keep player interactable
        m_state = State.FREE_FALL;
    }

    public bool HasBeenHitByPet()
    {
        return m_petHit;
    }

    /// <summary>
    /// Blocks floor handling for MIN_NO_BOUNCE_TIME after the first bounce.
    /// </summary>
    IEnumerator BounceDelay()
    {
        m_canBounce = false;
        yield return new WaitForSeconds(MIN_NO_BOUNCE_TIME);
        m_canBounce = true;
    }

    /// <summary>
    /// Returns GOLD if either gold product client ID was purchased or a subscription is active, and
    /// DEFAULT otherwise.
    /// </summary>
    private JetPackVariant GetJetpackVariant()
    {
        Umbrella.MarketAccess market = Umbrella.Instance.Market;
        bool hasBoughtJetPack = market.HasPurchasedProductWithClientID(GOLD_JETPACK_1) || market.HasPurchasedProductWithClientID(GOLD_JETPACK_2);
        bool subbed = market.GetSubscribed();
        if (hasBoughtJetPack || subbed)
        {
            return JetPackVariant.GOLD;
        }
        else
        {
            return JetPackVariant.DEFAULT;
        }
    }

    /// <summary>
    /// Shows only the matching jetpack object and takes its Animator, which restart and the third
    /// tap play animations on.
    /// </summary>
    private void EquipJetPack()
    {
        switch (m_jetpackVariant)
        {
            case JetPackVariant.DEFAULT:
                m_jetpackAnimator = m_defaultJetpack.GetComponent<Animator>();
                m_defaultJetpack.SetActive(true);
                m_goldJetpack.SetActive(false);
                break;
            case JetPackVariant.GOLD:
                m_defaultJetpack.SetActive(false);
                m_goldJetpack.SetActive(true);
                m_jetpackAnimator = m_goldJetpack.GetComponent<Animator>();
                break;
        }
    }

    /// <summary>
    /// Checks ownership again after purchases or product fetches and swaps the jetpack, then
    /// switches off the effects of the newly chosen list.
    /// </summary>
    private void MarketEvents_ProductEvents()
    {
        m_jetpackVariant = GetJetpackVariant();
        EquipJetPack();
        DeactivateBoostEffects();
    }
}
