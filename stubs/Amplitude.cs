// Stand-in for the Amplitude analytics client: it keeps each event and, with logging on, logs it
// with its properties. Nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
    static Amplitude instance;

    public static Amplitude Instance { get { return instance ?? (instance = new Amplitude()); } }

    public bool logging;
    public readonly List<string> events = new List<string>();

    public void init(string apiKey) { }

    public void logEvent(string eventName) { logEvent(eventName, null); }

    public void logEvent(string eventName, IDictionary<string, object> properties)
    {
        string line = eventName + (properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + ": " + p.Value)) + "}");
        events.Add(line);
        if (logging) Debug.Log("Amplitude: " + line);
    }
}
