/*
 * While enabled, installs itself as the Unity logger's handler. It drops exceptions whose text
 * starts with the Netcode "only the server can reparent" message and forwards everything else as
 * one preformatted string to the handler it replaced.
 */
using UnityEngine;

public class SuppressNetcodeReparentError : MonoBehaviour, ILogHandler
{
    /// <summary>
    /// Holds the handler captured in OnEnable, which receives every log that isn't filtered out.
    /// </summary>
    ILogHandler defaultHandler;

    void OnEnable()
    {
        // Put back in OnDisable, so a disabled or destroyed object stops filtering.
        defaultHandler = Debug.unityLogger.logHandler;
        Debug.unityLogger.logHandler = this;
    }

    void OnDisable()
    {
        Debug.unityLogger.logHandler = defaultHandler;
    }

    /// <summary>
    /// Formats the message up front so HandleLog can match the final text, and the context object
    /// is not passed on.
    /// </summary>
    public void LogFormat(LogType type, Object context, string format, params object[] args) =>
        HandleLog(string.Format(format, args), null, type);

    /// <summary>
    /// Rebuilds the text as "TypeName: Message", the shape the filter's prefix expects.
    /// </summary>
    public void LogException(System.Exception exception, Object context) =>
        HandleLog(exception.GetType().Name + ": " + exception.Message, null, LogType.Exception);

    void HandleLog(string condition, string stackTrace, LogType type)
    {
        // Only exceptions are filtered, so the same text logged at another level still goes
        // through.
        if (type == LogType.Exception &&
            condition.StartsWith("NotServerException: Only the server can reparent NetworkObjects"))
        {
            // swallow it
            return;
        }

        // let everything else through
        defaultHandler.LogFormat(type, null, "{0}", condition);
    }
}
