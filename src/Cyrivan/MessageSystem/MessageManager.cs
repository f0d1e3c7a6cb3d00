using System;
using System.Collections.Generic;

namespace Cyrivan.MessageSystem
{
    /// <summary>
    /// Named messages between parts that do not know each other. IMME reaches the subscribers at
    /// once; TIMER reaches them after the given seconds of real time (so a screen that pauses the
    /// game still gets what it timed); MANUAL waits, for the given seconds or
    /// (with 0) until taken, for a receiver to pull it with PullsMM.
    /// </summary>
    public class MessageManager : Singleton<MessageManager>
    {
        private class Message
        {
            public string name;
            public object[] args;
            public TaskRunner.TaskObj task;
        }

        private Dictionary<string, Action<object[]>> handlers = new Dictionary<string, Action<object[]>>();
        private List<Message> manuals = new List<Message>();
        private List<Message> timers = new List<Message>();

        public void Subscribe(string name, Action<object[]> handler)
        {
            Action<object[]> current;
            handlers.TryGetValue(name, out current);
            handlers[name] = current + handler;
        }

        public void Unsubscribe(string name, Action<object[]> handler)
        {
            Action<object[]> current;
            if (handlers.TryGetValue(name, out current))
            {
                current -= handler;
                if (current == null)
                    handlers.Remove(name);
                else
                    handlers[name] = current;
            }
        }

        public void Dispatch(string name, object[] args = null, DispatchType type = DispatchType.IMME, float time = 0f)
        {
            Message msg = new Message { name = name, args = args };
            switch (type)
            {
                case DispatchType.IMME:
                    Send(name, args);
                    break;
                case DispatchType.TIMER:
                    timers.Add(msg);
                    msg.task = Singleton<TaskRunner>.Instance.RunDelayTask(time, true, () =>
                    {
                        timers.Remove(msg);
                        Send(name, args);
                    });
                    break;
                case DispatchType.MANUAL:
                    manuals.Add(msg);
                    if (time > 0f)
                    {
                        msg.task = Singleton<TaskRunner>.Instance.RunDelayTask(time, false, () => manuals.Remove(msg));
                    }
                    break;
            }
        }

        /// <summary>
        /// Hands the oldest waiting MANUAL message of that name to callback as (true, args), or
        /// calls it with (false, null) when there is none. remove takes the message away.
        /// </summary>
        public void PullsMM(string name, Action<bool, object[]> callback, bool remove)
        {
            Message msg = manuals.Find(m => m.name == name);
            if (msg == null)
            {
                callback(false, null);
                return;
            }
            if (remove)
            {
                manuals.Remove(msg);
                Cancel(msg);
            }
            callback(true, msg.args);
        }

        public void ClearAll()
        {
            handlers.Clear();
            manuals.ForEach(Cancel);
            manuals.Clear();
            timers.ForEach(Cancel);
            timers.Clear();
        }

        private void Send(string name, object[] args)
        {
            Action<object[]> handler;
            if (handlers.TryGetValue(name, out handler))
            {
                handler(args);
            }
        }

        private void Cancel(Message msg)
        {
            if (msg.task != null)
                Singleton<TaskRunner>.Instance.CancelTask(msg.task);
        }
    }
}
