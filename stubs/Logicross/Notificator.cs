// Stand-in for the Logicross notificator: subscribers register an action per event kind and receive
// every argument notified for that kind.
using System;
using System.Collections.Generic;

namespace Logicross.Control
{
    public partial class Notificator<TEvent, TArg>
    {
        private readonly Dictionary<TEvent, List<Action<TArg>>> _subscribers = new Dictionary<TEvent, List<Action<TArg>>>();
        private readonly object _lock = new object();

        private Notificator()
        {
        }

        public static Notificator<TEvent, TArg> Create()
        {
            return new Notificator<TEvent, TArg>();
        }

        public void Subscribe(TEvent eventType, Action<TArg> action)
        {
            lock (_lock)
            {
                if (!_subscribers.TryGetValue(eventType, out var actions))
                {
                    actions = new List<Action<TArg>>();
                    _subscribers.Add(eventType, actions);
                }
                actions.Add(action);
            }
        }

        public void Notify(TEvent eventType, TArg arg)
        {
            Action<TArg>[] actions;
            lock (_lock)
            {
                if (!_subscribers.TryGetValue(eventType, out var list))
                {
                    return;
                }
                actions = list.ToArray();
            }
            foreach (var action in actions)
            {
                action(arg);
            }
        }
    }
}
