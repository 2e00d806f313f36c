using UnityEngine;

public class LegContact : MonoBehaviour
{
    ShuttleLanding s_SL;
    BoxCollider2D m_leg;
    /// <summary>
    /// Makes each leg count at most once, so the shared count stays between 0 and 2 with two legs.
    /// </summary>
    bool m_Increased;
    int m_landingContacts;
    // Start is called before the first frame update
    void Start()
    {
        s_SL = FindObjectOfType<ShuttleLanding>();
        m_leg = GetComponent<BoxCollider2D>();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Only "Landing"-tagged colliders count, and a second landing contact is ignored while
        // this leg is already counted.
        if(other.gameObject.tag == "Landing") { m_landingContacts++; }
        if(other.gameObject.tag == "Landing" && m_Increased == false)
        {
            s_SL.m_numberOfLegsHit++;
            Debug.Log("Increased the leg hit count");
            m_Increased = true;
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        // Decrements only if this leg had counted and has left its last landing collider, so the
        // count never goes below what was added.
        if(other.gameObject.tag == "Landing") { m_landingContacts--; }
        if (other.gameObject.tag == "Landing" && m_Increased == true && m_landingContacts == 0)
        {
            s_SL.m_numberOfLegsHit--;
            Debug.Log("Decreased the leg hit count");
            m_Increased = false;
        }
    }
}
