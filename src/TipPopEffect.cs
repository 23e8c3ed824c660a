/*
 * Shows "+val" at a world position and plays the fly animation on Root. It destroys its own
 * GameObject once 0.5 s of fixed-step time has passed since Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipPopEffect : MonoBehaviour {
    public Text Txt;
    public Animation Root;

    private bool m_isAnim = false;

    const float ANIM_TIME = 0.5f;
    private float m_Timer;

    void Start () {

    }

    private void FixedUpdate () {
        if (m_isAnim) {
            // Counting fixedDeltaTime ties the lifetime to physics steps rather than frame rate.
            m_Timer += Time.fixedDeltaTime;
            if (m_Timer >= ANIM_TIME) {

                m_isAnim = false;
                Destroy ();
            }
        }
    }

    public void Refresh (Vector3 pos, string val) {
        Txt.text = "+" + val;
        Root.transform.position = pos;

        m_isAnim = true;
        m_Timer = 0;
        Root.Play ("Anim_Text_flyeffect");
    }

    private void Destroy () {
        GameObject.Destroy (gameObject);
    }

    private void OnDestroy () {
    }
}
