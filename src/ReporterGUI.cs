/*
 * Forwards each OnGUI call to the Reporter on the same GameObject, fetched once in Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
    private Reporter reporter = null;

    private void Awake()
    {
        this.reporter = this.gameObject.GetComponent<Reporter>();
    }

    private void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
