// Stand-in of the XR Interaction Toolkit; XRInteractionManager plays the hands (grab, let go, trigger).
namespace UnityEngine.XR.Interaction.Toolkit
{
    public class SelectEnterEventArgs { }
    public class SelectExitEventArgs { }
    public class ActivateEventArgs { }

    public static class XRInteractionManager
    {
        public static void SelectEnter(Interactables.XRGrabInteractable interactable) => interactable.OnSelectEntered(new());
        public static void SelectExit(Interactables.XRGrabInteractable interactable) => interactable.OnSelectExited(new());
        /// <summary>
        /// This fires even when nothing holds the object; in the toolkit only a selecting
        /// interactor activates an interactable.
        /// </summary>
        public static void Activate(Interactables.XRGrabInteractable interactable) => interactable.activated.Invoke(new());
    }
}

namespace UnityEngine.XR.Interaction.Toolkit.Interactables
{
    public class XRGrabInteractable : MonoBehaviour
    {
        public bool throwOnDetach = true;
        public UnityEvent<SelectEnterEventArgs> selectEntered { get; } = new();
        public UnityEvent<SelectExitEventArgs> selectExited { get; } = new();
        public UnityEvent<ActivateEventArgs> activated { get; } = new();

        protected virtual void Awake() { }
        protected internal virtual void OnSelectEntered(SelectEnterEventArgs args) => selectEntered.Invoke(args);
        protected internal virtual void OnSelectExited(SelectExitEventArgs args) => selectExited.Invoke(args);
    }
}
