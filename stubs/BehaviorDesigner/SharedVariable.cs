// Stand-in for Behavior Designer's shared variables and GlobalVariables (BehaviorDesigner.Runtime):
// named values that a tree, or every tree, reads.
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime
{
    /// <summary>
    /// This base class is concrete here and stores its own value, so SharedVariables.Set can create
    /// an untyped one; in Behavior Designer it is abstract.
    /// </summary>
    [System.Serializable]
    public class SharedVariable
    {
        public string Name;
        private object value;

        public virtual object GetValue()
        {
            return value;
        }

        public virtual void SetValue(object value)
        {
            this.value = value;
        }
    }

    [System.Serializable]
    public class SharedVariable<T> : SharedVariable
    {
        public T Value;

        public override object GetValue()
        {
            return Value;
        }

        public override void SetValue(object value)
        {
            Value = (T)value;
        }
    }

    public class SharedInt : SharedVariable<int>
    {
    }

    public class SharedFloat : SharedVariable<float>
    {
    }

    public class SharedString : SharedVariable<string>
    {
    }

    public class SharedBool : SharedVariable<bool>
    {
    }

    public class GlobalVariables
    {
        private static GlobalVariables instance;
        private readonly SharedVariables variables = new SharedVariables();

        public static GlobalVariables Instance
        {
            get { return instance ?? (instance = new GlobalVariables()); }
        }

        public void SetVariableValue(string name, object value)
        {
            variables.Set(name, value);
        }
    }

    /// <summary>
    /// Variables by name; setting one that is not declared declares it.
    /// </summary>
    internal class SharedVariables
    {
        private readonly Dictionary<string, SharedVariable> byName = new Dictionary<string, SharedVariable>();

        public void AddRange(IEnumerable<SharedVariable> variables)
        {
            foreach (var variable in variables)
                byName[variable.Name] = variable;
        }

        public SharedVariable Get(string name)
        {
            SharedVariable variable;
            return byName.TryGetValue(name, out variable) ? variable : null;
        }

        public void Set(string name, object value)
        {
            var variable = Get(name);
            if (variable == null)
                byName[name] = variable = new SharedVariable { Name = name };
            variable.SetValue(value);
        }
    }
}
