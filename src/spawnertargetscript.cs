/*
 * Moves the target up or down at one unit per second, picking a new random direction every 1 to 2
 * seconds after a first delay of 2 to 4. direction starts at zero, so the target stands still
 * until then.
 */
using UnityEngine;

public class spawnertargetscript : MonoBehaviour {
     private Vector2 direction;
     // Use this for initialization
     void Start () {
        Invoke ("ChangeDirection", Random.Range (2f, 4f));
     }
	
	// Update is called once per frame
	void Update () {
		transform.Translate (direction * Time.deltaTime);

        Vector3 position = transform.position;

        // The target turns back once above 3 or below -2.5, overriding the random choice.
        if(position.y > 3){  
          direction = Vector2.down; 
        }
        if(transform.position.y < -2.5){ 
          direction = Vector2.up; 
        }
	}

    void ChangeDirection () {
      // The integer Random.Range excludes its upper bound, so it returns -1 or 0, giving up or
      // down with equal chance.
      if(Random.Range(-1,1) < 0){
        direction = Vector2.up;
      }else{
        direction = Vector2.down;
      }
        Invoke ("ChangeDirection", Random.Range (1f, 2f));
    }
}
