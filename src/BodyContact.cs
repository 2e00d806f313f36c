using UnityEngine;

public class BodyContact : MonoBehaviour
{
    ShuttleLanding s_SL;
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
        s_SL.m_Bodyhit = true;
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        // Any exit clears the flag, even while another contact continues.
        s_SL.m_Bodyhit = false;
    }
}
