// Stand-in for Unity's UnityEngine.Events: runtime listeners only, invoked in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> mCalls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            mCalls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            mCalls.RemoveAll(c => c == call);
        }

        public void Invoke()
        {
            foreach (var call in mCalls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            mCalls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            mCalls.RemoveAll(c => c == call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in mCalls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
