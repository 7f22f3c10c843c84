// The engine's part of loading the game: the scene the engine would load, built in code.
using System.Collections.Generic;
using KWAudio;
using KWCore;
using KWCore.UI;
using KWGameplay;
using KWMarket.UI;
using KWRating.Interface;
using KWRating.UI;
using UI;
using UnityEngine;
using UnityEngine.UI;
using ScreenID = GameScreenManager.ScreenID;

/// <summary>
/// Builds the scene, its prefabs and its screens as the engine would load them: every object is
/// made inactive, its serialized fields are set by name, then the scene is activated (Awake runs)
/// and the start screen shown.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The path the RatingPopUp prefab is registered under in BuildPopUps; it is public so the same
    /// string can be used outside this class.
    /// </summary>
    public const string RATING_POPUP_PATH = "Prefabs/Popups/RatingPopUp";

    /// <summary>
    /// The JumpLine's z, 20 units ahead of the player's start at z 0; Program prints it so the
    /// player knows where the first tap is judged.
    /// </summary>
    public const float LINE_Z = 20f;
    /// <summary>
    /// One ring is made for each entry, in this order, so JumpRings meets them by increasing z;
    /// adding a value adds a ring named Ring3.
    /// </summary>
    public static readonly float[] RING_Z = { 32f, 44f };

    /// <summary>
    /// World is made without a parent, so it stays inactive while everything below it is built; no
    /// Awake runs until world.SetActive(true) near the end, and only after that does ReplaceScreen
    /// show the start screen.
    /// </summary>
    public static void Build()
    {
        GameObject world = Make("World");
        Add<Umbrella>(Make("Umbrella", world));
        Add<AudioManager>(Make("AudioManager", world));

        GameObject floor = Make("Floor", world);
        floor.tag = "Floor";
        // The floor is centred at z 5000 and is 10020 deep, so it spans z -10 to 10010; at y -0.5
        // and 1 high, its top is at y 0.
        floor.transform.position = new Vector3(0f, -0.5f, 5000f);
        Add<BoxCollider>(floor).size = new Vector3(20f, 1f, 10020f);

        GameObject line = Make("JumpLine", world);
        line.transform.position = new Vector3(0f, 0f, LINE_Z);
        Add<JumpLine>(line);

        GameObject rings = Make("JumpRings", world);
        Transform[] ringTransforms = new Transform[RING_Z.Length];
        for (int i = 0; i < RING_Z.Length; i++)
        {
            // Ring names start at 1: the entries at z 32 and 44 become Ring1 and Ring2.
            ringTransforms[i] = Make("Ring" + (i + 1), rings).transform;
            ringTransforms[i].position = new Vector3(0f, 0f, RING_Z[i]);
        }
        // The same JumpRings instance is kept so that BuildPlayer can hand it to the
        // PlayerCharacter.
        JumpRings jumpRings = Add<JumpRings>(rings, ("m_rings", ringTransforms));

        GameObject camera = Make("Camera", world);
        camera.transform.position = new Vector3(0f, 5f, -10f);
        // The camera is placed at m_startOffset from the origin; CameraTracker's Start measures
        // its first offset from the player at (0, 0.5, 0), which gives (0, 4.5, -10).
        Add<CameraTracker>(camera, ("m_panOutOffset", new Vector3(0f, 8f, -15f)), ("m_startOffset", new Vector3(0f, 5f, -10f)), ("m_chaseOffset", new Vector3(0f, 6f, -12f)));
        Add<DistanceMarker>(Make("DistanceMarker", world));

        BuildPlayer(world, jumpRings);
        BuildChestAndPet(world);
        BuildScreens(world);
        BuildPopUps(world);

        world.SetActive(true);
        // Screens have no transitions, so animate is false.
        GameScreenManager.ReplaceScreen(ScreenID.START_SCREEN, false);
    }

    private static void BuildPlayer(GameObject world, JumpRings jumpRings)
    {
        GameObject player = Make("Player", world);
        // With the default 1-unit box collider, y 0.5 puts the player's base at y 0, on top of the
        // floor.
        player.transform.position = new Vector3(0f, 0.5f, 0f);
        // Facing the camera until the run's turn
        player.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        Add<Rigidbody>(player);
        Add<BoxCollider>(player);

        // PlayerFloor has no parent, so it stays inactive outside the world; it is registered as a
        // prefab under "Prefabs/PlayerFloor" and handed to the player as m_playerFloor.
        GameObject playerFloor = Prefab(null, Make("PlayerFloor"));
        playerFloor.tag = "Floor";
        playerFloor.transform.position = new Vector3(0f, -0.5f, 0f);
        // A 20 by 20 floor centred at y -0.5, so its top is at y 0, like the world floor.
        Add<BoxCollider>(playerFloor).size = new Vector3(20f, 1f, 20f);

        // Each name is matched against a serialized field of PlayerCharacter, so it must be
        // spelled as the field is, m_perfectMultipler included; the objects are made inline so
        // that each one is a child of the player.
        Add<PlayerCharacter>(player,
            ("m_animator", Add<Animator>(Make("Character", player))),
            ("m_jumpRings", jumpRings),
            ("m_perfectMultipler", 1.5f), ("m_goodMultipler", 1.2f), ("m_okayMultipler", 1f),
            ("m_trailRenderer", Add<TrailRenderer>(player)),
            ("m_jumpDust", Add<ParticleSystem>(Make("JumpDust", player))),
            ("m_playerFloor", playerFloor),
            ("m_impulse", Add<ParticleSystem>(Make("Impulse", player))),
            ("m_goldImpulse", Add<ParticleSystem>(Make("GoldImpulse", player))),
            ("m_defaultJetpack", Animated("Jetpack", player)),
            ("m_goldJetpack", Animated("GoldJetpack", player)),
            ("m_leftFootstepAudioSource", Add<AudioSource>(Make("LeftFootstep", player))),
            ("m_rightFootstepAudioSource", Add<AudioSource>(Make("RightFootstep", player))),
            ("m_thrustSFX", Add<AudioSource>(Make("Thrust", player))),
            ("m_perfectJumpSFX", Add<AudioSource>(Make("PerfectJump", player))),
            ("m_perfectJumpPitches", new[] { 1f, 1.1f, 1.2f }),
            ("m_particles", new List<ParticleSystem> { Add<ParticleSystem>(Make("Flame", player)) }),
            ("m_goldParticles", new List<ParticleSystem> { Add<ParticleSystem>(Make("GoldFlame", player)) }));
    }

    private static void BuildChestAndPet(GameObject world)
    {
        // With a null parent, the chest stays inactive; its Animator sits on the root, where
        // Chest.Open's GetComponentInChildren looks first, and ChestManager spawns copies of this
        // prefab.
        GameObject chest = Prefab(null, Animated("Chest", null));
        chest.tag = "Chest";
        Add<BoxCollider>(chest).size = new Vector3(4f, 2f, 2f);
        Add<Chest>(chest);
        Add<ChestManager>(Make("ChestManager", world), ("m_chestPrefab", chest));

        // The pet prefab is registered as "Prefabs/Pet" and reaches PetManager only through the
        // PetInventoryItem below.
        GameObject pet = Prefab(null, Make("Pet"));
        Add<TrailRenderer>(pet);
        Animated("PetSprite", pet);
        Add<BoxCollider>(pet).isTrigger = true;
        Add<PetSidekick>(pet,
            ("m_hitAudio", Add<AudioSource>(Make("HitAudio", pet))),
            ("m_startAudio", Add<AudioSource>(Make("StartAudio", pet))),
            ("m_impactParticles", Add<ParticleSystem>(Make("Impact", pet))));

        // The pet's inventory item is made in code rather than loaded, and holds the pet prefab
        // together with its tuning values.
        PetInventoryItem item = ScriptableObject.CreateInstance<PetInventoryItem>();
        item.clientID = "pet_dog";
        item.petGO = pet;
        item.petAccelertionRate = 5f;
        item.petHitForce = 20f;

        // Beside the player and facing the camera, as the player does before its turn
        GameObject petStart = Make("PetStart", world);
        // Two units along x and three behind the player's start at (0, 0.5, 0).
        petStart.transform.position = new Vector3(2f, 0.5f, -3f);
        petStart.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        Add<PetManager>(Make("PetManager", world), ("m_pets", new List<PetInventoryItem> { item }), ("m_petStartPoint", petStart.transform));
    }

    private static void BuildScreens(GameObject world)
    {
        GameObject start = Prefab(null, Make("StartScreen"));
        Label(start, "Title", "Tap play to run");
        // The NoAdsButton component goes on the label's own object, which Label returns through
        // its Text.
        Add<NoAdsButton>(Label(start, "NoAdsButton", "No ads").gameObject, ("m_analyticLocation", "start_screen"));

        GameObject game = Prefab(null, Make("GameScreen"));
        GameObject gauge = Make("FuelGauge", game);
        GameObject vipGauge = Make("VipFuelGauge", game);
        // The screen shows the gauge of the player's jetpack only in free fall
        gauge.SetActive(false);
        vipGauge.SetActive(false);
        // UIAnimated gives an object with both an Animator and a UIAnimator, so NewBest can drive
        // the one passed as m_anim, and Describe can list its state.
        UIAnimator newBest = UIAnimated("NewBest", game);
        Add<NewBest>(newBest.gameObject, ("m_anim", newBest));
        UIAnimator feedback = UIAnimated("Feedback", game);
        Add<FeedbackManager>(feedback.gameObject, ("m_anim", feedback));

        GameObject gameOver = Prefab(null, Make("GameOverScreen"));

        // Each screen is an inactive prefab registered under "Prefabs/" plus its name; its
        // m_screenID is the id ReplaceScreen is asked for, so a wrong id would show a different
        // screen.
        Add<ScreenManager>(Make("ScreenManager", world), ("m_screenPrefabs", new List<UI.Screen>
        {
            Add<StartScreen>(start, ("m_screenID", ScreenID.START_SCREEN)),
            Add<GameScreen>(game, ("m_screenID", ScreenID.GAME_SCREEN),
                ("m_fuelGauge", Add<Image>(gauge)), ("m_fuelGaugeParentObj", gauge),
                ("m_outOfFuel", Label(gauge, "OutOfFuel", "Out of fuel").gameObject),
                ("m_vipFuelGauge", Add<Image>(vipGauge)), ("m_vipFuelGaugeParentObj", vipGauge),
                ("m_vipOutOfFuel", Label(vipGauge, "VipOutOfFuel", "Out of fuel").gameObject),
                ("m_ftue", Label(game, "Tutorial", "Tutorial", false).gameObject)),
            Add<GameOverScreen>(gameOver, ("m_screenID", ScreenID.GAME_OVER_SCREEN), ("m_earnings", Label(gameOver, "Earnings", ""))),
            Add<LevelCompleteScreen>(Prefab(null, Make("LevelCompleteScreen")), ("m_screenID", ScreenID.LEVEL_COMPLETE_SCREEN)),
        }));
    }

    private static void BuildPopUps(GameObject world)
    {
        // Each popup here is registered under an explicit path rather than the "Prefabs/" plus
        // name default.
        GameObject info = Prefab("Prefabs/PopUps/PopUpInfo", Make("PopUpInfo"));
        Label(info, "Text", "No connection");
        Add<PopUpInfo>(info);

        GameObject ftue = Prefab("Prefabs/PopUps/FTUE", Make("FTUE"));
        Add<FTUE>(ftue,
            ("m_runTutorial", Label(ftue, "Run", "Tap at the line and at each ring to jump").gameObject),
            ("m_boostTutorial", Label(ftue, "Boost", "Hold to fly with the jetpack").gameObject));

        GameObject pause = Prefab("Prefabs/Popups/PopupPausedAfterSoftReset", Make("PausePopUp"));
        Label(pause, "Text", "Paused: tap to go on");
        Add<PausePopUp>(pause);

        GameObject results = Prefab("Prefabs/Popups/PopupResults", Make("PopUpResults"));
        Add<PopUpResults>(results,
            ("m_preJumpToolTip", Label(results, "PreJumpTip", "Tap when you reach the line", false).gameObject),
            ("m_jumpToolTip", Label(results, "JumpTip", "Tap at each ring", false).gameObject),
            ("m_coinsText", Label(results, "Coins", "")),
            ("m_bestDistanceText", Label(results, "Best", "", false)),
            ("m_collectButton", Label(results, "Collect", "Collect", false).gameObject));

        // The rating popup prefab is built without a parent and registered further down, through
        // Prefab(null, rate), as "Prefabs/RatePopUp".
        GameObject rate = Make("RatePopUp");
        Animator[] stars = new Animator[5];
        for (int i = 0; i < stars.Length; i++)
        {
            // Animated returns the object rather than its Animator, so the Animator just added is
            // fetched back; this gives Star1 to Star5.
            stars[i] = Animated("Star" + (i + 1), rate).GetComponent<Animator>();
        }
        // Shown only while the store opens
        GameObject lockInputLayer = Make("LockInputLayer", rate);
        lockInputLayer.SetActive(false);
        Add<RatePopUp>(rate,
            ("m_stars", stars),
            ("m_title", Label(rate, "Title", "")),
            ("m_content", Label(rate, "Content", "")),
            ("m_buttonText", Label(rate, "ButtonText", "")),
            ("m_button", Add<Button>(Make("Button", rate))),
            ("m_closeButton", Add<Button>(Make("CloseButton", rate))),
            ("m_lockInputLayer", lockInputLayer));
        // Prefab returns its argument, so the object registered and the one passed as
        // m_prefabRatingPopUp are the same.
        Add<RatingInterface>(Make("RatingInterface", world), ("m_prefabRatingPopUp", Prefab(null, rate)));

        GameObject rating = Prefab(RATING_POPUP_PATH, Make("RatingPopUp"));
        Label(rating, "Text", "Enjoying the game? Rate it");
        Add<RatingPopUp>(rating);

        GameObject offer = Prefab(SpecialOfferPopup.PREFAB_NAME, Make("SpecialOfferPopup"));
        Add<SpecialOfferPopup>(offer,
            ("m_titleText", Label(offer, "Title", "")),
            ("m_subtitleText", Label(offer, "Subtitle", "")),
            ("m_bodyText", Label(offer, "Body", "")),
            ("m_offerText", Label(offer, "OldPrice", "")),
            ("m_offerDescriptorText", Label(offer, "OldPriceDescriptor", "")),
            ("m_cbaButtonText", Label(offer, "Button", "Buy")),
            ("m_mainImage", Add<RawImage>(Make("Image", offer))));
    }

    /// <summary>
    /// An inactive object; a child is made active, so it shows once its root is.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null)
    {
        // A new GameObject starts active, so it is turned off at once; a component added to an
        // inactive object does not get its Awake until the object becomes active in the hierarchy.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
            // A child is set active, but it stays inactive in the hierarchy while any ancestor is
            // inactive, so it comes alive together with its root.
            go.SetActive(true);
        }
        return go;
    }

    private static T Add<T>(GameObject go, params (string name, object value)[] fields) where T : Component
    {
        // Because the object is inactive in the hierarchy, the fields are set below before Awake
        // can run, as the engine would have them from a saved scene.
        T component = go.AddComponent<T>();
        foreach ((string name, object value) field in fields)
        {
            // Fields are set in the order given; a value is looked up by the field's name rather
            // than by a typed member.
            EngineHost.SetField(component, field.name, field.value);
        }
        return component;
    }

    private static GameObject Prefab(string path, GameObject go)
    {
        // The ?? binds looser than +, so a null path becomes "Prefabs/" plus the name; for
        // example, Make("Chest") is registered as "Prefabs/Chest".
        EngineHost.RegisterPrefab(path ?? "Prefabs/" + go.name, go);
        return go;
    }

    private static Text Label(GameObject parent, string name, string text, bool active = true)
    {
        GameObject go = Make(name, parent);
        // Make has already set the child active, so this line only matters when active is false,
        // hiding the label.
        go.SetActive(active);
        Text label = Add<Text>(go);
        label.text = text;
        return label;
    }

    private static GameObject Animated(string name, GameObject parent)
    {
        GameObject go = Make(name, parent);
        Add<Animator>(go);
        return go;
    }

    private static UIAnimator UIAnimated(string name, GameObject parent)
    {
        GameObject go = Animated(name, parent);
        // The UIAnimator gets the Animator on its own object, which Animated has just added.
        return Add<UIAnimator>(go, ("m_animator", go.GetComponent<Animator>()));
    }
}
