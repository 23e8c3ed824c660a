// Stand-in for the third-party "Reporter" in-game log viewer (global namespace): a MonoBehaviour that
// collects every Debug message line (through Application.logMessageReceived) while it exists, and
// whose OnGUIDraw lists the lines it has not shown yet by printing them, one a line.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    private readonly object m_lock = new object();

    /// <summary>Every collected line, "Type: message", oldest first.</summary>
    [NotCopied] public readonly List<string> Lines = new List<string>();

    [NotCopied] private int m_shown;

    private void Awake()
    {
        Application.logMessageReceived += OnLogMessage;
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= OnLogMessage;
    }

    private void OnLogMessage(string condition, string stackTrace, LogType type)
    {
        lock (m_lock) Lines.Add(type + ": " + condition);
    }

    /// <summary>Draws the viewer: prints each line collected since the last draw as "[Reporter] line".</summary>
    public void OnGUIDraw()
    {
        string[] fresh;
        lock (m_lock)
        {
            fresh = Lines.GetRange(m_shown, Lines.Count - m_shown).ToArray();
            m_shown = Lines.Count;
        }
        foreach (string line in fresh) StdOut.Line("[Reporter] " + line);
    }
}
