using UnityEngine;

public class SuppressNetcodeReparentError : MonoBehaviour
{
    void OnEnable()
    {
        // Unsubscribed in OnDisable, so a disabled or destroyed object stops getting log
        // callbacks.
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string condition, string stackTrace, LogType type)
    {
        // Only exceptions whose text starts with this exact prefix are matched; any change in
        // wording lets them through.
        if (type == LogType.Exception &&
            condition.StartsWith("NotServerException: Only the server can reparent NetworkObjects"))
        {
            // swallow it
            return;
        }

        // let everything else through
        Debug.unityLogger.logHandler.LogFormat(type, null, "{0}", condition);
    }
}
