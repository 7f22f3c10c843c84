// The start: does the engine's part (the scene, its frames, the player's input) and prints what
// the screen shows after each typed command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using KWCore;
using KWCore.UI;
using KWCore.Utils;
using UnityEngine;
using UnityEngine.UI;
using Application = UnityEngine.Application;

public static class Program
{
    /// <summary>
    /// Returned in place of the description for any unknown command or malformed argument.
    /// </summary>
    public const string HELP = "commands: tap | hold N (frames) | wait S (seconds) | press Type.Method [int] | offline | online | pause | resume | back";

    public static void Main()
    {
        // One frame runs before the first description, so the scene is described after it has been
        // updated once, not straight after Build.
        GameScene.Build();
        EngineHost.Frame();
        Console.WriteLine("The jump line is at z " + GameScene.LINE_Z + ", the rings at z " + string.Join(" and ", GameScene.RING_Z) + ".");
        Console.WriteLine(HELP);
        Console.WriteLine(Describe());
        string line;
        // ReadLine returns null when the input ends, which ends the program.
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines are neither echoed nor run.
            if (line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line);
                // Run returns null on success, so the new state is printed; otherwise its message
                // is printed and the state is not.
                Console.WriteLine(Run(line) ?? Describe());
            }
        }
    }

    /// <summary>
    /// Runs one typed command; returns what is wrong with it, or null.
    /// </summary>
    public static string Run(string command)
    {
        // Whitespace-only input leaves words empty, and words[0] then throws
        // IndexOutOfRangeException, which the catch turns into HELP.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "tap":
                    Hold(1);
                    break;
                case "hold":
                    Hold(int.Parse(words[1]));
                    break;
                case "wait":
                    // Seconds become the nearest whole number of frames; InvariantCulture makes
                    // "0.5" parse with a dot in any locale.
                    Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / EngineHost.FRAME_TIME));
                    break;
                case "press":
                    // A third word, when given, must be an int and becomes the method's one
                    // argument; any further words are ignored.
                    return Press(words[1], words.Length > 2 ? new object[] { int.Parse(words[2]) } : new object[0]);
                case "offline":
                    Application.internetReachability = NetworkReachability.NotReachable;
                    break;
                case "online":
                    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "pause":
                case "resume":
                    // pause and resume share a case, and the word itself picks the value sent.
                    EngineHost.SendApplicationPause(words[0] == "pause");
                    // One frame runs so that the response to the event shows in the next
                    // description.
                    Frames(1);
                    break;
                case "back":
                    EngineHost.PressBack();
                    Frames(1);
                    break;
                default:
                    return HELP;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            return HELP;
        }
        return null;
    }

    /// <summary>
    /// Clicks a visible button: calls the public method on the active object of that type.
    /// </summary>
    private static string Press(string typeAndMethod, object[] arguments)
    {
        string[] names = typeAndMethod.Split('.');
        // The first component whose class name matches is taken; Find gives null when none does.
        Component target = EngineHost.FindAll<Component>().Find(c => c.GetType().Name == names[0]);
        // The name must split into exactly two parts, so "PlayerCharacter.Jump" works, while a
        // bare type name or an extra dot gives "nothing to press".
        MethodInfo method = target == null || names.Length != 2 ? null : target.GetType().GetMethod(names[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
        if (method == null)
        {
            return "nothing to press: " + typeAndMethod;
        }
        method.Invoke(target, arguments);
        // One frame runs so that the press has taken effect by the time the screen is described.
        Frames(1);
        return null;
    }

    private static void Hold(int frames)
    {
        // The button stays down for the given number of frames; tap is the case of one frame.
        EngineHost.SetMouseButton(true);
        Frames(frames);
        EngineHost.SetMouseButton(false);
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Frame();
        }
    }

    /// <summary>
    /// What the screen shows: the screen and the open popups with their texts, the player, the
    /// fuel gauge, the animations playing, the chest and the pet.
    /// </summary>
    public static string Describe()
    {
        UI.Screen screen = MonoSingleton<UI.ScreenManager>.Instance.GetCurrentScreen();
        // The Unity object's bool test prints "none" when there is no current screen.
        string text = "screen: " + (screen ? screen.GetType().Name + Texts(screen.gameObject) : "none");
        foreach (PopUpBase popup in EngineHost.FindAll<PopUpBase>())
        {
            text += "\npopup: " + popup.GetType().Name + Texts(popup.gameObject);
        }

        PlayerCharacter player = UnityEngine.Object.FindObjectOfType<PlayerCharacter>();
        text += string.Format(CultureInfo.InvariantCulture, "\nplayer: {0} z {1:0.0} height {2:0.0} fuel {3} distance {4} coins {5}{6}",
            player.GetCharacterState(), player.transform.position.z, player.GetPosY(), player.GetCurrentFuel(),
            MonoSingleton<DistanceManager>.Instance.GetDistanceMarker().GetDistance(),
            Umbrella.Instance.Core.GetInt("COINS"), Time.timeScale == 0f ? " (time stopped)" : "");

        foreach (Image gauge in EngineHost.FindAll<Image>())
        {
            text += string.Format(CultureInfo.InvariantCulture, "\n{0}: {1:0.00}", gauge.name, gauge.fillAmount);
        }
        foreach (UIAnimator animator in EngineHost.FindAll<UIAnimator>())
        {
            // An animator with no current state adds no line.
            string state = animator.GetComponent<Animator>().CurrentState;
            text += state == null ? "" : "\n" + animator.name + ": " + state;
        }
        if (ChestManager.Instance.ChestActive())
        {
            text += "\nchest: " + ChestManager.Instance.GetCurrentChestType();
        }
        if (PetManager.Instance.IsVIPAndHasPet())
        {
            text += string.Format(CultureInfo.InvariantCulture, "\npet: z {0:0.0}", PetManager.Instance.GetActivePet().transform.position.z);
        }
        return text;
    }

    private static string Texts(GameObject root)
    {
        List<string> texts = new List<string>();
        foreach (Text label in EngineHost.FindAll<Text>())
        {
            Transform top = label.transform;
            // A label belongs to the root reached by climbing its parents, however deep it sits;
            // labels with empty text are skipped.
            while (top.parent != null)
            {
                top = top.parent;
            }
            if (top.gameObject == root && label.text.Length > 0)
            {
                texts.Add("[" + label.text + "]");
            }
        }
        return texts.Count == 0 ? "" : " " + string.Join(" ", texts);
    }
}
