using System;

namespace Desktop.Commands
{
    /// <summary>
    /// A marker on some of the page's calls. Nothing reads it: the page can call every public method of Commands.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class JsCallbackAttribute : Attribute
    {
    }
}
