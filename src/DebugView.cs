/*
 * Sends game log messages to the Unity console with a colored tag, filtered by the Level set on
 * the scene instance. The static log, warning and error methods read that instance, which Awake
 * records, so a DebugView must have awoken (edit mode counts too) before they run. d, w and e
 * ignore the filter, and assert is always compiled.
 */
using System.Diagnostics;
using UnityEngine;

[ExecuteInEditMode]
public class DebugView : MonoBehaviour {

    public enum LogLevel {
        none = 0,
        all,
        log,
        warning,
        error,
        checkschema,
        Home,
    }

    /// <summary>
    /// none silences log, warning and error, and all passes every message. Any other value passes
    /// only messages whose lvl equals it exactly, so with Level = warning, log("x") is dropped and
    /// warning("x") is shown.
    /// </summary>
    public LogLevel Level = LogLevel.all;
    static DebugView s_instance;

    void Awake () {
        s_instance = this;
    }

    /// <summary>
    /// Calls are removed at compile time unless ENABLE_LOG or UNITY_EDITOR is defined, so in other
    /// builds their arguments are not even evaluated.
    /// </summary>
    [Conditional ("ENABLE_LOG")]
    [Conditional ("UNITY_EDITOR")]
    public static void log (string content, LogLevel lvl = LogLevel.log) {
        if (s_instance.Level == LogLevel.none) {
            return;
        }

        if (s_instance.Level != LogLevel.all && s_instance.Level != lvl) {
            return;
        }

        UnityEngine.Debug.Log ("<color=#0000ee>[Match3Log-" + lvl + "]: </color>" + content);
    }

    [Conditional ("ENABLE_LOG")]
    [Conditional ("UNITY_EDITOR")]
    public static void warning (string content, LogLevel lvl = LogLevel.warning) {
        if (s_instance.Level == LogLevel.none) {
            return;
        }

        if (s_instance.Level != LogLevel.all && s_instance.Level != lvl) {
            return;
        }
        UnityEngine.Debug.LogWarning ("<color=#00ee00>[Match3Log-" + lvl + "]: </color>" + content);
    }

    [Conditional ("ENABLE_LOG")]
    [Conditional ("UNITY_EDITOR")]
    public static void error (string content, LogLevel lvl = LogLevel.error) {
        if (s_instance.Level == LogLevel.none) {
            return;
        }

        if (s_instance.Level != LogLevel.all && s_instance.Level != lvl) {
            return;
        }
        UnityEngine.Debug.LogError ("<color=#ee0000>[Match3Log-" + lvl + "]: </color>" + content);
    }

    /// <summary>
    /// Compiled only with DEBUG_VIEW, and Level is never consulted.
    /// </summary>
    [Conditional ("DEBUG_VIEW")]
    public static void d (string content) {
        UnityEngine.Debug.Log ("<color=#0000ff>[Match3Log-" + "d" + "]: </color>" + content);
    }

    [Conditional ("DEBUG_VIEW")]
    public static void w (string content) {
        UnityEngine.Debug.LogWarning ("<color=#00ff00>[Match3Log-" + "w" + "]: </color>" + content);
    }

    [Conditional ("DEBUG_VIEW")]
    public static void e (string content) {
        UnityEngine.Debug.LogError ("<color=#ff0000>[Match3Log-" + "e" + "]: </color>" + content);
    }

    public static void assert (string content) {
        UnityEngine.Debug.LogError ("<color=#ffff00>[Match3Log-" + "assert" + "]: </color>" + content);
    }
}
