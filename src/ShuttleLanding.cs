/*
 * Decides the outcome of a shuttle landing each frame from flags other scripts set: LegContact
 * changes m_numberOfLegsHit and BodyContact sets m_Bodyhit. m_LogicController latches the first
 * final outcome, so an explosion and a win cannot both start. A body hit plays the explosion and
 * reloads "MoonLander" one second later. Both legs down start a timer that then turns the win
 * display on for good. Trigger contact with a "LandingArea" object separately drives the
 * animator's IsLanding flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class ShuttleLanding : MonoBehaviour
{

    public GameObject m_shuttle;
    public GameObject m_landing;
    GameObject m_legcontainer;
    public BoxCollider2D m_leg1;
    public BoxCollider2D m_leg2;
    public BoxCollider2D m_body;
    public float m_destroyTimer;


    Rigidbody2D m_shuttlerb;
    float m_nopeusDelta;
    public float m_LandingNopeus;

    public int m_numberOfLegsHit;
    public bool m_Bodyhit;


    protected bool m_winCondition;
    public float m_winConditionAffector = 1;
    private float m_winConditionTimer;

    bool m_LogicController;
    Animator m_shuttleAnim;
    bool m_hitLandingArea;

    RectTransform winCanvasRect;
    float explosionTime;
    float explosionPlayTime;
    Transform Liekit;
    Animator VictoryAnimation;
    AudioSource ExplosionSound;
    AudioSource VictorySound;
    // Start is called before the first frame update
    void Start()
    {
        GameObject l_liekki = GameObject.FindGameObjectWithTag("Explosion");
        GameObject l_canvWin = GameObject.FindGameObjectWithTag("Win");
        GameObject l_victoryAnimation = GameObject.FindGameObjectWithTag("WinAnimation");
        Liekit = l_liekki.GetComponent<Transform>();
        VictoryAnimation = l_victoryAnimation.GetComponent<Animator>();
        ExplosionSound = l_liekki.GetComponent<AudioSource>();
        VictorySound = l_canvWin.GetComponent<AudioSource>();
        winCanvasRect = l_canvWin.GetComponent<RectTransform>();
        m_shuttlerb = m_shuttle.GetComponent<Rigidbody2D>();
        // Replaces whatever collider was assigned in the Inspector with the shuttle's own.
        m_body = m_shuttle.GetComponent<BoxCollider2D>();
        m_shuttleAnim = GetComponent<Animator>();

    }

    // Update is called once per frame
    void Update()
    {
        //pressing esc goes back to menu
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("Menu");
        }
        // Speed for the crash check, whatever the direction of travel.
        m_nopeusDelta = m_shuttlerb.velocity.magnitude;

        /**Logic is split in three categories! if the body is hit(Sudden Stop is not optimal) Both legs hit the ground at the same time, win, **/
        #region LogicChoices
        if (m_Bodyhit && m_LogicController == false)
        {
            // Hides the shuttle by setting its colour to fully transparent black and schedules a
            // reload one second later.
            Debug.Log("SL_ BODYHIT!");
            explosionTime = Time.timeSinceLevelLoad + 1;
            Liekit.position = this.transform.position;
            Liekit.GetComponent<Animator>().SetTrigger("Explosion");
            ExplosionSound.Play();
            this.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0);
            m_LogicController = true;
        }
        else if (m_nopeusDelta > m_LandingNopeus && m_numberOfLegsHit == 1 && m_LogicController == false)
        {
            // This branch does not latch m_LogicController, so it logs every frame while one leg
            // is down at high speed, and a later two-leg contact can still win.
            Debug.Log("SL_ CRASH LANDING!");
        }
        else if (m_numberOfLegsHit == 2 && m_LogicController == false)
        {
            Debug.Log("SL_ Both legs hit the ground successfully");
            // The win is delayed by m_winConditionAffector seconds; with the default 1, legs down
            // at 10 s set the timer to 11.
            m_winConditionTimer = Time.timeSinceLevelLoad + m_winConditionAffector;
            m_LogicController = true;
        }
        #endregion

        // Zero means no timer was set; once set, the win flag is never cleared in this class.
        if(m_winConditionTimer != 0 && m_winConditionTimer < Time.timeSinceLevelLoad)
        {
            m_winCondition = true;
        }


        //Win situation
        /**LOGIC Split: Win does the win UI stuff and Landing does the environment stuff!**/
        if (m_winCondition)
        {
            // Runs every frame once won, keeping the win canvas 3 units above the shuttle and the
            // animation on it; the sound restarts only after it finishes.
            winCanvasRect.localPosition = this.transform.position + new Vector3(0, 3, 0);
            this.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0);
            if (VictorySound.isPlaying == false)
            {
                VictorySound.Play();
            }
            VictoryAnimation.SetTrigger("Win");
            VictoryAnimation.transform.position = this.transform.position;
            Debug.Log("YOU WON!");
        }
        // explosionTime stays 0 until a body hit, so this reload only follows an explosion.
        if (Time.timeSinceLevelLoad > explosionTime && explosionTime != 0)
        {
            SceneManager.LoadScene("MoonLander");
        }


        Landing();
    }

    void Landing()
    {
        if (m_hitLandingArea)
        {
            m_shuttleAnim.SetBool("IsLanding", true);
        }
        else if (!m_hitLandingArea)
        {
            m_shuttleAnim.SetBool("IsLanding", false);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Tags match by substring, so any tag containing "LandingArea" counts.
        if (other.gameObject.tag.Contains("LandingArea"))
        {
            m_hitLandingArea = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag.Contains("LandingArea"))
        {
            m_hitLandingArea = false;
        }
    }
}
