// Stand-in for GoogleAnalytics (events): no analytics service here, it prints each event and keeps them.
using System;
using System.Collections.Generic;

public class GoogleAnalytics
{
    public static List<string> events = new List<string>();

    public static void recordEvent(string inEvent)
    {
        events.Add(inEvent);
        Console.WriteLine("[Analytics] " + inEvent);
    }
}
