/*
 * Runs debug commands typed as text lines. Rigiste scans an object's methods by reflection for the
 * Comond attribute and files each one under its name. Execute splits a line, finds the entry,
 * checks that the argument count matches, converts each word with Parse and invokes the method.
 * Usage builds the signature text that both the warnings and Help print. One shared instance is
 * reached through Self.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Commonder
{
    /// <summary>
    /// The debug console: holds the [Comond] methods of registered ICmd objects and runs one by
    /// its name from a typed line ("Name arg1 arg2 ..."), each argument converted to the type of
    /// its parameter. "help" lists the commands that are not hidden.
    /// </summary>
    public class Cmd
    {
        /// <summary>
        /// Keeps the object the method was found on, so instance methods have a target at Invoke
        /// time.
        /// </summary>
        private class Entry
        {
            public Comond info;
            public MethodInfo method;
            public object target;
        }

        private static Cmd self;

        /// <summary>
        /// Made on first read, then the same instance is returned to every caller.
        /// </summary>
        public static Cmd Self
        {
            get
            {
                if (self == null)
                {
                    self = new Cmd();
                }
                return self;
            }
        }

        /// <summary>
        /// Names compare ignoring case, so typing "spawn" finds a command registered as "Spawn".
        /// </summary>
        private readonly Dictionary<string, Entry> commands = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Adds every [Comond] method of the object, public or not; a later one takes the name of
        /// an earlier one.
        /// </summary>
        public void Rigiste(ICmd target)
        {
            // Private methods declared on base classes are not returned by GetMethods, so only the
            // object's own type contributes non-public commands.
            MethodInfo[] methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (MethodInfo method in methods)
            {
                Comond info = (Comond)Attribute.GetCustomAttribute(method, typeof(Comond));
                if (info != null)
                {
                    // The target is stored for static methods too; Execute passes null in that
                    // case.
                    commands[info.Name] = new Entry { info = info, method = method, target = target };
                }
            }
        }

        public void ClearAll()
        {
            commands.Clear();
        }

        /// <summary>
        /// Runs a typed line. Returns false (and logs why) when the command is unknown, the
        /// arguments don't fit, or the command throws.
        /// </summary>
        public bool Execute(string line)
        {
            // Runs of spaces and tabs collapse, so "  give   3 " gives ["give", "3"]; there is no
            // quoting, so no single argument can hold a space.
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return false;
            }
            // Checked before the table, so a registered command named "help" can never run.
            if (words[0].Equals("help", StringComparison.OrdinalIgnoreCase))
            {
                Debug.Log(Help());
                return true;
            }
            Entry entry;
            if (!commands.TryGetValue(words[0], out entry))
            {
                Debug.LogWarning("unknown command: " + words[0]);
                return false;
            }
            ParameterInfo[] pars = entry.method.GetParameters();
            // Counts must match exactly, with no optional parameters: a method (int a, string b)
            // needs exactly two words after its name.
            if (pars.Length != words.Length - 1)
            {
                Debug.LogWarning(Usage(entry));
                return false;
            }
            object[] args = new object[pars.Length];
            for (int i = 0; i < pars.Length; i++)
            {
                // The first word that fails to convert ends the run; the partly filled args are
                // thrown away.
                if (!Parse(words[i + 1], pars[i].ParameterType, out args[i]))
                {
                    Debug.LogWarning(Usage(entry));
                    return false;
                }
            }
            try
            {
                // A command's own exception arrives wrapped in TargetInvocationException;
                // exceptions raised by Invoke itself are not caught here and reach the caller.
                entry.method.Invoke(entry.method.IsStatic ? null : entry.target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(entry.info.Name + " failed: " + e.InnerException);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Strings pass through unchanged, and bools accept "1"/"0" or true/false in any case.
        /// Enums match by name ignoring case, and other types go through Convert.ChangeType with
        /// the invariant culture, so "1.5" reads as 1.5 whatever the locale. Any exception becomes
        /// false.
        /// </summary>
        private static bool Parse(string word, Type type, out object value)
        {
            value = null;
            if (type == typeof(string))
            {
                value = word;
                return true;
            }
            if (type == typeof(bool))
            {
                bool b;
                if (word == "1" || word == "0")
                {
                    value = word == "1";
                    return true;
                }
                if (bool.TryParse(word, out b))
                {
                    value = b;
                    return true;
                }
                return false;
            }
            try
            {
                // A parameter type that Convert.ChangeType cannot produce throws, so it always
                // lands in the catch, and such a command can never be filled from text.
                value = type.IsEnum ? Enum.Parse(type, word, true) : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Usage(Entry entry)
        {
            // Example output: "usage: Give count:Int32 name:String", using CLR type names.
            StringBuilder sb = new StringBuilder("usage: ").Append(entry.info.Name);
            foreach (ParameterInfo par in entry.method.GetParameters())
            {
                sb.Append(' ').Append(par.Name).Append(':').Append(par.ParameterType.Name);
            }
            return sb.ToString();
        }

        private string Help()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Entry entry in commands.Values)
            {
                if (!entry.info.Hide)
                {
                    // Substring(7) strips the seven characters of "usage: ". A line looks like
                    // "[Group] Give count:Int32  desc". Entries come in the dictionary's
                    // enumeration order, not sorted.
                    sb.Append('[').Append(entry.info.Group).Append("] ").Append(Usage(entry).Substring(7)).Append("  ").Append(entry.info.Desc).Append('\n');
                }
            }
            return sb.ToString();
        }
    }
}
