/*
 * Checks three startup behaviours: XR shutting down only under the server role, a log filter that
 * hides one netcode exception, and a dropdown sample writing its selection or an error.
 */
using TMPro;
using Unity.Multiplayer;
using UnityEngine;
using UnityEngine.XR.Management;
using Xunit;

public class StartupTests : Scene
{
    [Fact]
    public void XRIsSwitchedOffOnlyOnADedicatedServer()
    {
        RecordLogs();
        // The first server-role manager runs before any XRGeneralSettings instance exists, and the
        // expected logs still hold one message although two server-role managers are made.
        MultiplayerRolesManager.ActiveMultiplayerRoleMask = MultiplayerRoleFlags.Server;
        Make<XRManager>();
        XRGeneralSettings.Instance = new XRGeneralSettings();
        // Under the combined client-and-server role, initialization is left complete.
        MultiplayerRolesManager.ActiveMultiplayerRoleMask = MultiplayerRoleFlags.ClientAndServer;
        Make<XRManager>();
        Assert.True(XRGeneralSettings.Instance.Manager.isInitializationComplete);
        MultiplayerRolesManager.ActiveMultiplayerRoleMask = MultiplayerRoleFlags.Server;
        Make<XRManager>();
        Assert.False(XRGeneralSettings.Instance.Manager.isInitializationComplete);
        Assert.Equal(new[] { "Log Disabling XR for Dedicated Server..." }, logs);
    }

    class NotServerException(string message) : System.Exception(message);
    class Thrower : MonoBehaviour { void Update() => throw new NotServerException(name); }

    [Fact]
    public void LogFilterDropsOnlyTheReparentExceptionWhileEnabled()
    {
        RecordLogs();
        var filter = Make<SuppressNetcodeReparentError>();
        // Only this message is filtered, and the spawn message below must still reach the
        // recorder.
        Make<Thrower>().name = "Only the server can reparent NetworkObjects";
        Make<Thrower>().name = "Only the server can spawn";
        Debug.LogError("oops");
        Host.Frame();
        // Destroying the filter has to leave the recorder as the active handler.
        Object.Destroy(filter.gameObject);
        Assert.Same(this, Debug.unityLogger.logHandler);
        Assert.Equal(new[] { "Error oops", "Exception NotServerException: Only the server can spawn" }, logs);
    }

    [Fact]
    public void DropdownSampleShowsTheSelectionOrAnError()
    {
        var sample = Make<DropdownSample>();
        var (text, plain, placeholder) = (Make<TextMeshProUGUI>(), Make<TMP_Dropdown>(), Make<TMP_Dropdown>());
        Host.Set(sample, "text", text);
        Host.Set(sample, "dropdownWithoutPlaceholder", plain);
        Host.Set(sample, "dropdownWithPlaceholder", placeholder);
        (plain.value, placeholder.value) = (2, 1);
        sample.OnButtonClick();
        var selected = text.text;
        // A value of -1 on the placeholder dropdown counts as no selection.
        placeholder.value = -1;
        sample.OnButtonClick();
        Assert.Equal(("Selected values:\n2 - 1", "Error: Please make a selection"), (selected, text.text));
    }
}
