// Stand-in for Fabric Answers and Crashlytics: analytics and crash reports go nowhere.
using System.Collections.Generic;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogLogin(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
        }

        public static void LogSignUp(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
        }

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
        }
    }
}

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
        }
    }
}
