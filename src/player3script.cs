/*
 * Lifts player three with the third microphone's level (index 2), with a force of level times
 * Power and particles while the level is above 0.05. It has no Escape handling.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class player3script : MonoBehaviour {

    MicInitializer MicSystem;

    public ParticleSystem emitter;
    public float Power = 1.5f;

    void Start () {
        MicSystem = GameObject.FindWithTag("Mics").GetComponent<MicInitializer>();

        emitter.Stop();
    }

    void Update () {


        float vol = MicSystem.AveragedVolume(2);

        if (vol > 0.05f)
        {
            GetComponent<Rigidbody2D>().AddForce( new Vector2(0, vol * Power));
            if(emitter.isPlaying == false)
            {
                emitter.Play();
            }
        }else if(vol <= 0.05f)
        {
            emitter.Stop();
        }

        //Restart after game is over
        if(score_globals.endgameflag == 1)
        {
          // Each player script repeats this R restart with the same resets; the statics must be
          // cleared because they outlive the scene reload.
          if(Input.GetKeyDown(KeyCode.R)){
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            score_globals.endgameflag = 0;
            score_globals.p1score = 0;
            score_globals.p2score = 0;
            score_globals.p3score = 0;
            score_globals.p4score = 0;
          }
        }
     }
}
