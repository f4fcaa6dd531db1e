// Stand-in for AOT.MonoPInvokeCallbackAttribute (plain headless engine; not Unity's code).
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
