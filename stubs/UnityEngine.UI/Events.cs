// Stand-in for UnityEngine.Events (UnityAction delegates and UnityEvent listener lists).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>Zero-argument callback.</summary>
    public delegate void UnityAction();
    /// <summary>One-argument callback.</summary>
    public delegate void UnityAction<T0>(T0 arg0);
    /// <summary>Two-argument callback.</summary>
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>One-argument event: listeners run in the order they were added.</summary>
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0); }
    }
}
