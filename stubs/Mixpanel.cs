// Stand-in for the Mixpanel analytics service, which cannot be reached here: every tracked
// event and its properties are written to standard output instead of being sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuasaRix
{
    public class Mixpanel
    {
        private static readonly Mixpanel instance = new Mixpanel();

        public static Mixpanel getInstance()
        {
            return instance;
        }

        public void track(string eventName, Dictionary<string, string> properties)
        {
            Console.WriteLine("Mixpanel: " + eventName + string.Concat(properties.Select(p => " " + p.Key + "=" + p.Value)));
        }
    }
}
