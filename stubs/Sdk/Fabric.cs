// Stand-in for Fabric Answers and Crashlytics: analytics and crash reports go nowhere; each call is kept in a public static Recorded list.
using System.Collections.Generic;

namespace Fabric.Answers
{
    public static class Answers
    {
        // Every call, e.g. "LogLogin phone True {channel=standin}".
        public static readonly List<string> Recorded = new List<string>();

        public static void LogLogin(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Record("LogLogin " + method + " " + success + " " + Describe(customAttributes));
        }

        public static void LogSignUp(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Record("LogSignUp " + method + " " + success + " " + Describe(customAttributes));
        }

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Record("LogCustom " + eventName + " " + Describe(customAttributes));
        }

        static void Record(string entry)
        {
            lock (Recorded)
            {
                Recorded.Add(entry);
            }
        }

        static string Describe(Dictionary<string, object> attributes)
        {
            if (attributes == null)
            {
                return "{}";
            }
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> p in attributes)
            {
                parts.Add(p.Key + "=" + p.Value);
            }
            return "{" + string.Join(", ", parts) + "}";
        }
    }
}

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        // Every report as "<name>: <reason>" (called from any thread by the log hook).
        public static readonly List<string> Recorded = new List<string>();

        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            lock (Recorded)
            {
                Recorded.Add(name + ": " + reason);
            }
        }
    }
}
