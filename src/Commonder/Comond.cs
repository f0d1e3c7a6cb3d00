using System;

namespace Commonder
{
    /// <summary>
    /// Tags a method of an ICmd object as a console command: its group, the name it is typed by,
    /// a description for the list, and whether the list hides it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class Comond : Attribute
    {
        public readonly string Group;
        public readonly string Name;
        public readonly string Desc;
        public readonly bool Hide;

        public Comond(string group, string name, string desc, bool hide)
        {
            Group = group;
            Name = name;
            Desc = desc;
            Hide = hide;
        }
    }
}
