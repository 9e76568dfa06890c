// Runs the engine stand-in's frames for the in-process tests.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

public static class InProcess
{
    // Frames of 0.1 s until that much game time has passed.
    public static void Frames(float seconds)
    {
        for (float end = Time.time + seconds; Time.time < end;)
        {
            Engine.Frame(0.1f);
        }
    }

    // Frames that take no game time until the condition holds (at most 10 s): waits for an answer.
    public static void Until(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out");
            Engine.Frame(0f);
            Thread.Sleep(5);
        }
    }
}
