// Stand-in of XR Plug-in Management: the XR settings and their running loader.
namespace UnityEngine.XR.Management;

public class XRManagerSettings
{
    public bool isInitializationComplete { get; private set; } = true;
    public void DeinitializeLoader() => isInitializationComplete = false;
}

public class XRGeneralSettings
{
    public static XRGeneralSettings Instance { get; set; }
    public XRManagerSettings Manager { get; } = new();
}
