// Stand-in of the Unity engine's events (UnityEngine.Events), as the XR Interaction Toolkit's events use them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events;

public delegate void UnityAction<T>(T arg);

public class UnityEvent<T>
{
    readonly List<UnityAction<T>> listeners = new();
    public void AddListener(UnityAction<T> call) => listeners.Add(call);
    public void RemoveListener(UnityAction<T> call) => listeners.Remove(call);
    public void Invoke(T arg) { foreach (var l in listeners.ToList()) l(arg); }
}
