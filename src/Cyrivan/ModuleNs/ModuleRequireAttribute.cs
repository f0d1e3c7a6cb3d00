using System;

namespace Cyrivan.ModuleNs
{
    /// <summary>
    /// Names the modules a module needs registered, and loaded, before it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleRequireAttribute : Attribute
    {
        public readonly Type[] requires;

        public ModuleRequireAttribute(params Type[] requires)
        {
            this.requires = requires;
        }
    }
}
