// Stand-in for InControl's player actions (PlayerActionSet, PlayerAction, one- and two-axis
// actions, key, mouse and gamepad bindings): actions keep their bindings, listen for a new one,
// save and load them as text; an action is pressed while a key, mouse button, gamepad button or
// stick side bound to it is down (InputManager.SetKey/SetMouse/SetButton/SetLeftStick), and its
// value is then 1 (a stick side's push for the stick). While an action of a set listens, the next
// key or mouse button that goes down becomes its binding, in place of those it had.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace InControl
{
    /// <summary>
    /// Only this short list of keys exists here, whereas InControl's Key covers the whole keyboard;
    /// a saved name outside this list fails to parse.
    /// </summary>
    public enum Key
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9, Key0,
        Escape, Space, Return, Tab, Backspace, LeftShift, LeftControl, LeftAlt,
        UpArrow, DownArrow, LeftArrow, RightArrow, F1, F5,
    }

    public enum Mouse
    {
        None,
        LeftButton,
        RightButton,
        MiddleButton,
        PositiveScrollWheel,
        NegativeScrollWheel,
    }

    /// <summary>
    /// Holds a single key here; InControl's key binding holds a KeyCombo of several keys.
    /// </summary>
    public class KeyBindingSource : BindingSource
    {
        public readonly Key Control;

        public KeyBindingSource(Key key)
        {
            Control = key;
        }

        public override string Name
        {
            get { return Control.ToString(); }
        }

        internal override string Id
        {
            get { return "Key." + Control; }
        }
    }

    public class MouseBindingSource : BindingSource
    {
        public readonly Mouse Control;

        public MouseBindingSource(Mouse mouse)
        {
            Control = mouse;
        }

        internal override string Id
        {
            get { return "Mouse." + Control; }
        }

        /// <summary>
        /// The button's name as InControl shows it ("Left Mouse Button").
        /// </summary>
        public override string Name
        {
            get
            {
                switch (Control)
                {
                    case Mouse.LeftButton: return "Left Mouse Button";
                    case Mouse.RightButton: return "Right Mouse Button";
                    case Mouse.MiddleButton: return "Middle Mouse Button";
                    case Mouse.PositiveScrollWheel: return "Scroll Up";
                    case Mouse.NegativeScrollWheel: return "Scroll Down";
                    default: return "None";
                }
            }
        }
    }

    public class DeviceBindingSource : BindingSource
    {
        public readonly InputControlType Control;

        public DeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        public override string Name
        {
            get { return Control.ToString(); }
        }

        internal override string Id
        {
            get { return Control.ToString(); }
        }
    }

    internal class KeyBindingSourceListener : BindingSourceListener
    {
        public void Reset()
        {
        }

        /// <summary>
        /// Both arguments are ignored here, so keys are always listened for; InControl's listener
        /// returns nothing when the options leave keys out.
        /// </summary>
        public BindingSource Listen(BindingListenOptions listenOptions, InputDevice device)
        {
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                if (InputManager.Changed("Key." + key, true))
                {
                    return new KeyBindingSource(key);
                }
            }
            return null;
        }
    }

    internal class MouseBindingSourceListener : BindingSourceListener
    {
        public void Reset()
        {
        }

        public BindingSource Listen(BindingListenOptions listenOptions, InputDevice device)
        {
            foreach (Mouse mouse in Enum.GetValues(typeof(Mouse)))
            {
                if (InputManager.Changed("Mouse." + mouse, true))
                {
                    return new MouseBindingSource(mouse);
                }
            }
            return null;
        }
    }

    public abstract partial class BindingSource
    {
        public virtual string Name
        {
            get { return ""; }
        }

        // The key or button as InputManager keeps its state ("Key.W", "Mouse.LeftButton").
        internal virtual string Id
        {
            get { return ""; }
        }

        /// <summary>
        /// A binding from its name as Save writes it (a key, a mouse button's name or a gamepad
        /// control), or null.
        /// </summary>
        public static BindingSource Parse(string name)
        {
            Key key;
            if (Enum.TryParse(name, out key))
            {
                return new KeyBindingSource(key);
            }
            InputControlType control;
            if (Enum.TryParse(name, out control))
            {
                return new DeviceBindingSource(control);
            }
            foreach (Mouse mouse in Enum.GetValues(typeof(Mouse)))
            {
                if (new MouseBindingSource(mouse).Name == name)
                {
                    return new MouseBindingSource(mouse);
                }
            }
            return null;
        }
    }

    public class PlayerAction
    {
        private readonly List<BindingSource> defaults = new List<BindingSource>();
        private readonly List<BindingSource> bindings = new List<BindingSource>();

        public PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            Owner = owner;
            owner.Add(this);
        }

        public string Name { get; private set; }
        public PlayerActionSet Owner { get; private set; }

        public bool IsPressed { get { return bindings.Exists(b => InputManager.IsDown(b.Id)); } }
        public bool WasPressed { get { return bindings.Exists(b => InputManager.Changed(b.Id, true)); } }
        public bool WasReleased { get { return bindings.Exists(b => InputManager.Changed(b.Id, false)) && !IsPressed; } }
        public float Value
        {
            get
            {
                float value = 0f;
                foreach (BindingSource binding in bindings)
                {
                    value = Math.Max(value, InputManager.Value(binding.Id));
                }
                return value;
            }
        }

        public bool IsListeningForBinding
        {
            get { return Owner.listenWithAction == this; }
        }

        public ReadOnlyCollection<BindingSource> Bindings
        {
            get { return bindings.AsReadOnly(); }
        }

        public void AddDefaultBinding(Key key)
        {
            AddDefaultBinding(new KeyBindingSource(key));
        }

        public void AddDefaultBinding(Mouse mouse)
        {
            AddDefaultBinding(new MouseBindingSource(mouse));
        }

        public void AddDefaultBinding(InputControlType control)
        {
            AddDefaultBinding(new DeviceBindingSource(control));
        }

        private void AddDefaultBinding(BindingSource binding)
        {
            defaults.Add(binding);
            bindings.Add(binding);
        }

        public void ClearBindings()
        {
            bindings.Clear();
        }

        public void AddBinding(BindingSource binding)
        {
            bindings.Add(binding);
        }

        public void ResetBindings()
        {
            bindings.Clear();
            bindings.AddRange(defaults);
        }

        /// <summary>
        /// Waits for the next key or mouse button to become this action's binding; another action
        /// of the set that was listening stops.
        /// </summary>
        public void ListenForBinding()
        {
            Owner.listenWithAction = this;
        }

        public void StopListeningForBinding()
        {
            if (IsListeningForBinding)
            {
                Owner.listenWithAction = null;
            }
        }
    }

    public class PlayerOneAxisAction
    {
        public PlayerOneAxisAction(PlayerAction negative, PlayerAction positive)
        {
            Negative = negative;
            Positive = positive;
        }

        public PlayerAction Negative { get; private set; }
        public PlayerAction Positive { get; private set; }
        public float Value { get { return Positive.Value - Negative.Value; } }
    }

    public class PlayerTwoAxisAction
    {
        private readonly PlayerOneAxisAction x;
        private readonly PlayerOneAxisAction y;

        public PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            x = new PlayerOneAxisAction(negativeX, positiveX);
            y = new PlayerOneAxisAction(negativeY, positiveY);
        }

        public float X { get { return x.Value; } }
        public float Y { get { return y.Value; } }
    }

    public abstract class PlayerActionSet
    {
        private readonly List<PlayerAction> actions = new List<PlayerAction>();
        private readonly BindingSourceListener[] listeners = { new KeyBindingSourceListener(), new MouseBindingSourceListener() };
        private readonly BindingListenOptions listenOptions = new BindingListenOptions();

        internal PlayerAction listenWithAction;

        protected PlayerActionSet()
        {
            InputManager.AttachPlayerActionSet(this);
        }

        public bool Enabled { get; set; } = true;

        public ReadOnlyCollection<PlayerAction> Actions
        {
            get { return actions.AsReadOnly(); }
        }

        internal void Add(PlayerAction action)
        {
            actions.Add(action);
        }

        protected PlayerAction CreatePlayerAction(string name)
        {
            return new PlayerAction(name, this);
        }

        protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negative, PlayerAction positive)
        {
            return new PlayerOneAxisAction(negative, positive);
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            return new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
        }

        public PlayerAction GetPlayerActionByName(string name)
        {
            return actions.Find(a => a.Name == name);
        }

        public void Reset()
        {
            foreach (PlayerAction action in actions)
            {
                action.ResetBindings();
            }
        }

        public void Destroy()
        {
            Enabled = false;
            InputManager.DetachPlayerActionSet(this);
        }

        /// <summary>
        /// Each frame: the listening action takes the key or mouse button that went down.
        /// </summary>
        internal void Update()
        {
            if (listenWithAction == null)
            {
                return;
            }
            foreach (BindingSourceListener listener in listeners)
            {
                BindingSource binding = listener.Listen(listenOptions, InputManager.ActiveDevice);
                if (binding != null)
                {
                    // The new binding replaces all of the action's bindings; InControl by default
                    // adds it to the bindings the action already has.
                    listenWithAction.ClearBindings();
                    listenWithAction.AddBinding(binding);
                    listenWithAction = null;
                    return;
                }
            }
        }

        /// <summary>
        /// The bindings as text: a line "action=binding,binding" per action.
        /// </summary>
        public string Save()
        {
            // InControl's Save returns base64-encoded binary data instead, so neither can load
            // text saved by the other.
            StringBuilder text = new StringBuilder();
            foreach (PlayerAction action in actions)
            {
                text.Append(action.Name).Append('=');
                for (int i = 0; i < action.Bindings.Count; i++)
                {
                    text.Append(i == 0 ? "" : ",").Append(action.Bindings[i].Name);
                }
                text.Append('\n');
            }
            return text.ToString();
        }

        /// <summary>
        /// Puts back the bindings Save wrote; actions it does not name keep theirs.
        /// </summary>
        public void Load(string data)
        {
            foreach (string line in data.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = line.IndexOf('=');
                PlayerAction action = eq < 0 ? null : GetPlayerActionByName(line.Substring(0, eq));
                if (action == null)
                {
                    continue;
                }
                action.ClearBindings();
                foreach (string name in line.Substring(eq + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    BindingSource binding = BindingSource.Parse(name);
                    if (binding != null)
                    {
                        action.AddBinding(binding);
                    }
                }
            }
        }
    }
}
