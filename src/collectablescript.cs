/*
 * Moves the collectable left at one world unit per second and scores the players it overlaps.
 */
using UnityEngine;

public class collectablescript : MonoBehaviour {
     // Use this for initialization
     void Start () {

     }
     
     // Update is called once per frame
     void Update () {
     	transform.Translate(-Time.deltaTime, 0, 0, Space.World);
     }
     private void OnTriggerStay2D(Collider2D other){
      	// OnTriggerStay2D runs on every physics step of overlap, so a player gains one point per
      	// step rather than one per pickup; the object named "destroyer" removes the collectable.
      	if(other.gameObject.name == "player1"){
            score_globals.p1score = score_globals.p1score+1;
      	}
      	if(other.gameObject.name == "player2"){
              score_globals.p2score = score_globals.p2score+1;
      	}
      	if(other.gameObject.name == "player3"){
              score_globals.p3score = score_globals.p3score+1;
      	}
      	if(other.gameObject.name == "player4"){
              score_globals.p4score = score_globals.p4score+1;
      	}
      	if(other.gameObject.name == "destroyer"){
      		Destroy(gameObject);
      	}
      	print(score_globals.p1score);
      }
}
