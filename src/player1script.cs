/*
 * Lifts player one with the first microphone's level from MicInitializer and plays the thrust
 * particles while that level is above 0.05. It also handles the Escape and restart keys.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class player1script : MonoBehaviour {

    MicInitializer MicSystem;

    public ParticleSystem emitter;
    public float Power = 1.5f;
    

     void Start () {
        MicSystem = GameObject.FindWithTag("Mics").GetComponent<MicInitializer>();

        emitter.Stop();

    }
     


     void Update () {


        //pressing esc goes back to menu
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // LoadScene takes effect on the next frame, so the score resets below still run.
            SceneManager.LoadScene("Menu");
            score_globals.p1score = 0;
            score_globals.p2score = 0;
            score_globals.p3score = 0;
            score_globals.p4score = 0;
        }

        float vol = MicSystem.AveragedVolume(0);
         
        if (vol > 0.05f) { 
            // The upward force is level times Power; a level of 20 with Power 1.5 gives 30.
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
          // After game over, R reloads the current scene and clears the flag and all four scores,
          // which are static and survive the reload.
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
