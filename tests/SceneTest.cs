using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its scene in static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets the example's scene, with the console caught in Log, and unloads it after.
/// </summary>
public abstract class SceneTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();

    protected SceneTest()
    {
        Console.SetOut(Log);
        Program.BuildScene();
    }

    public void Dispose()
    {
        Scene.Unload();
        Console.SetOut(_console);
    }

    protected static void Frames(int count)
    {
        for (var i = 0; i < count; i++)
            Scene.RunFrame();
    }

    protected static void Click(string label)
    {
        Scene.Click(label);
        Scene.RunFrame();
    }

    protected static List<GameObject> Children(string holder)
    {
        return GameObject.Find(holder).transform.Cast<Transform>().Select(t => t.gameObject).ToList();
    }
}
