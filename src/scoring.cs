/*
 * Shows each player's score against a 1500 target and runs the game-over screen. Any score above
 * 1500 calls endgame, which sets the shared flag and shows the dark overlay, win text, buttons and
 * the winner's screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public class scoring : MonoBehaviour {
     	public Text p1textscore;
     	public Text p2textscore;
     	public Text p3textscore;
     	public Text p4textscore;
      public GameObject blacker;
      public GameObject wintext;
      public GameObject winscreen1;
      public GameObject winscreen2;
      public GameObject winscreen3;
      public GameObject winscreen4;
      public GameObject buttongroup;

     void Start () {
         buttongroup.SetActive (false);
         // Clears a flag left over from a previous round, since statics survive reloads.
         score_globals.endgameflag = 0;
     }
     void Update () {
      p1textscore.text = ("P1: " + score_globals.p1score + " / 1500 ");
      p2textscore.text = ("P2: " + score_globals.p2score + " / 1500 ");
      p3textscore.text = ("P3: " + score_globals.p3score + " / 1500 ");
      p4textscore.text = ("P4: " + score_globals.p4score + " / 1500 ");

      // The check is strictly above 1500, so exactly 1500 does not end the game; several players
      // crossing in the same frame each get their win screen.
      if(score_globals.p1score > 1500)
      {
      	endgame(1);
      }
      if(score_globals.p2score > 1500)
      {
      	endgame(2);
      }
      if(score_globals.p3score > 1500)
      {
      	endgame(3);
      }
      if(score_globals.p4score > 1500)
      {
      	endgame(4);
      }

      // The overlay renderers are hidden every frame while the game runs, and left as endgame set
      // them once it ends.
      if(score_globals.endgameflag == 0)
      {
        blacker.GetComponent<Renderer>().enabled = false;
        wintext.GetComponent<Renderer>().enabled = false;
        winscreen1.GetComponent<Renderer>().enabled = false;
        winscreen2.GetComponent<Renderer>().enabled = false;
        winscreen3.GetComponent<Renderer>().enabled = false;
        winscreen4.GetComponent<Renderer>().enabled = false;
      }
      // Scores are zeroed every frame after game over, so the labels show 0 and endgame runs only
      // in the frame a score crosses 1500.
      if(score_globals.endgameflag == 1)
      {
        score_globals.p1score = 0;
        score_globals.p2score = 0;
        score_globals.p3score = 0;
        score_globals.p4score = 0;
      }

     }


     void endgame (int who) {
        score_globals.endgameflag = 1;

        blacker.GetComponent<Renderer>().enabled = true;
        wintext.GetComponent<Renderer>().enabled = true;

        buttongroup.SetActive (true);

        if(who == 1){
          winscreen1.GetComponent<Renderer>().enabled = true;
        }
        if(who == 2){
          winscreen2.GetComponent<Renderer>().enabled = true;
        }
        if(who == 3){
          winscreen3.GetComponent<Renderer>().enabled = true;
        }
        if(who == 4){
          winscreen4.GetComponent<Renderer>().enabled = true;
        }
     }
}
