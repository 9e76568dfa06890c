/*
 * Builds a CoolaEvent that describes an error: its name is the game code followed by "_error", its
 * category is "Performance", and its props hold the type, place, description, a trimmed stack
 * trace and optional JSON data. All four constructors go through Construct, and the Exception
 * overloads use the exception's ToString as the description.
 */
using System;
using System.Collections.Generic;
using Fabric.Crashlytics;
using UnityEngine;

public class ErrorEvent : CoolaEvent
{
    public ErrorEvent(ErrorType type, string place, string desc)
    {
        Construct(type, place, desc, null);
    }

    public ErrorEvent(ErrorType type, string place, string desc, object data)
    {
        Construct(type, place, desc, data);
    }

    public ErrorEvent(ErrorType type, string place, Exception excep, object data)
    {
        Construct(type, place, excep.ToString(), data);
    }

    public ErrorEvent(ErrorType type, string place, Exception excep)
    {
        Construct(type, place, excep.ToString(), null);
    }

    /// <summary>
    /// Removes the first three lines of the captured trace. With fewer lines, RemoveAt throws once
    /// they run out, and the result keeps whatever is left; for example, a two-line trace becomes
    /// an empty string.
    /// </summary>
    private string CleanStack(string stack)
    {
        var lines = stack.Split('\n');
        var result = new List<string>(lines);
        try
        {
            result.RemoveAt(0);
            result.RemoveAt(0);
            result.RemoveAt(0);
        }
        catch (Exception)
        {
            // No issues - stack is simply of a suitable form
        }
        return string.Join("\n", result.ToArray());
    }

    private void Construct(ErrorType type, string place, string desc, object data)
    {
        eventName = GlobalConfig.game + "_error";
        eventCateg = "Performance";
        props = new Dictionary<string, object>();
        props.Add("error_type", type);
        props.Add("error_place", place);
        props.Add("error_desc", desc);
        // The stack is captured here, where the event is built, not where any exception was
        // thrown; an exception's own trace is in desc through ToString.
        var stack = CleanStack(System.Environment.StackTrace);
        props.Add("error_stack", stack);
        if (data != null)
        {
            // Data is stored as a JSON string made by Utils.ToJson, so any object shape can be
            // attached.
            props.Add("error_data", Utils.ToJson(data));
        }
        // Runs only after the event is actually sent, so a skipped error (offline, or a tester's)
        // never reaches Crashlytics.
        onTrack = p =>
        {
            Crashlytics.RecordCustomException(place, desc, stack);
        };
    }
}
