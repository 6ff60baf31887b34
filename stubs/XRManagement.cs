// Stand-in of XR Plug-in Management (UnityEngine.XR.Management): the XR settings and their running loader.
namespace UnityEngine.XR.Management
{
    public class XRManagerSettings
    {
        public bool isInitializationComplete { get; private set; } = true;
        public void DeinitializeLoader() => isInitializationComplete = false;
    }

    public class XRGeneralSettings
    {
        // Null where the project has no XR settings; the host's part sets it.
        public static XRGeneralSettings Instance { get; set; }
        public XRManagerSettings Manager { get; } = new();
    }
}
