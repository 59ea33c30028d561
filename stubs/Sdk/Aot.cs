// Stand-in for Unity's AOT.MonoPInvokeCallbackAttribute (marks managed methods called back from native code; .NET needs nothing more).
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
