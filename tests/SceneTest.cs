using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene, built as the start builds it, and plays it with the start's
/// typed commands; what the stand-ins print is kept in m_output.
/// </summary>
public abstract class SceneTest
{
    protected readonly StringWriter m_output = new StringWriter();

    protected SceneTest()
    {
        EngineHost.Reset();
        Console.SetOut(m_output);
        GameScene.Build();
        EngineHost.Frame();
    }

    protected static PlayerCharacter Player
    {
        get { return UnityEngine.Object.FindObjectOfType<PlayerCharacter>(); }
    }

    /// <summary>
    /// Types the commands, then returns what the screen shows.
    /// </summary>
    protected static string Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.Null(Program.Run(command));
        }
        return Program.Describe();
    }

    /// <summary>
    /// Runs frames until the condition holds, failing after a minute of play.
    /// </summary>
    protected static void Until(Func<bool> condition)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < 3600, "waited a minute of play");
            EngineHost.Frame();
        }
    }

    /// <summary>
    /// Waits until the player reaches z, then taps.
    /// </summary>
    protected static void TapAt(float z)
    {
        Until(() => Player.transform.position.z >= z);
        Play("tap");
    }

    /// <summary>
    /// Presses play and, on a first run, closes the run tutorial, until the player runs.
    /// </summary>
    protected static void StartRun()
    {
        Play("press StartScreen.OnPlayPressed");
        Until(() => Player.GetCharacterState() == PlayerCharacter.State.RUN || Player.GetCharacterState() == PlayerCharacter.State.RUN_FTUE);
        if (Player.GetCharacterState() == PlayerCharacter.State.RUN_FTUE)
        {
            Play("tap");
        }
    }

    /// <summary>
    /// Taps perfectly at the line and both rings, and closes the boost tutorial if it shows,
    /// until the player falls freely.
    /// </summary>
    protected static void JumpToFreeFall()
    {
        TapAt(GameScene.LINE_Z);
        TapAt(GameScene.RING_Z[0]);
        TapAt(GameScene.RING_Z[1]);
        Until(() => Player.GetCharacterState() == PlayerCharacter.State.FREE_FALL || Player.GetCharacterState() == PlayerCharacter.State.BOOST_FTUE);
        if (Player.GetCharacterState() == PlayerCharacter.State.BOOST_FTUE)
        {
            Play("tap");
        }
    }
}
