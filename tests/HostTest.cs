using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the console host does (Scene.cs, then frames), in a save folder of its own.
/// </summary>
public abstract class HostTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected Program host;

    protected CanvasUI ui => host.scene.canvasUI;

    /// <summary>Starts the game; with unlocked levels, as a player who has cleared those below.</summary>
    protected void Start(int unlocked = 0)
    {
        if (unlocked > 0)
        {
            Directory.CreateDirectory(folder);
            using var writer = new BinaryWriter(File.Create(Path.Combine(folder, "gm.bin")));
            writer.Write(unlocked);
            writer.Write(unlocked - 1);
        }
        host = new Program(folder);
    }

    protected string Run(params string[] commands) => string.Join("", commands.Select(host.Run));

    protected (int maxLevel, int okLevel) Saved()
    {
        using var reader = new BinaryReader(File.OpenRead(Path.Combine(folder, "gm.bin")));
        return (reader.ReadInt32(), reader.ReadInt32());
    }

    protected object Get(string field) => Field(field).GetValue(ui);

    protected void Set(string field, object value) => Field(field).SetValue(ui, value);

    static FieldInfo Field(string name) => typeof(CanvasUI).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static);

    protected static T[] Alive<T>() where T : BaseWarrior => UnityEngine.Object.FindObjectsOfType<T>().Where(w => w.energy > 0).ToArray();

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    protected bool WaitUntil(Func<bool> condition, double seconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < seconds)
        {
            host.Wait(0.1);
        }
        return condition();
    }

    protected static bool Playing(AudioSource source, AudioClip clip) => source.clip == clip && source.isPlaying;

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }
}
