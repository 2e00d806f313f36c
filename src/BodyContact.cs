using UnityEngine;

public class BodyContact : MonoBehaviour
{
    ShuttleLanding s_SL;
    int m_contacts;
    // Start is called before the first frame update
    void Start()
    {
        s_SL = FindObjectOfType<ShuttleLanding>();
    }

    /// <summary>
    /// Any contact with the body flags a crash in ShuttleLanding.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {
        m_contacts++;
        s_SL.m_Bodyhit = true;
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        // Leaving the last contact clears the flag.
        m_contacts--;
        if (m_contacts == 0) { s_SL.m_Bodyhit = false; }
    }
}
