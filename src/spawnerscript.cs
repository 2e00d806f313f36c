/*
 * Orbits the spawner around spawnertarget at 100 degrees per second. After a first delay of 2 to 4
 * seconds, it spawns a collectable every 0.1 seconds at x = 12 and the spawner's current height.
 */
using UnityEngine;

public class spawnerscript : MonoBehaviour {
     public GameObject collectible;
     public GameObject spawnertarget;

     private float rotatespeed = 100f;

     private Vector2 direction;
     // Use this for initialization
     void Start () {
        Invoke ("SpawnCollectible", Random.Range (2f, 4f));
        Invoke ("ChangeDirection", Random.Range (2f, 4f));
     }
     
     // Update is called once per frame
     void Update () {
          transform.RotateAround(spawnertarget.transform.position, Vector3.forward, rotatespeed * Time.deltaTime);
     }

     void SpawnCollectible () {
        if(score_globals.endgameflag == 0)
        {
          float spawnspeed = 0.1f;
          Vector2 position = new Vector3(12, transform.position.y);
          Instantiate (collectible, position, transform.rotation);
          // The method reschedules itself only while the game runs; after game over the chain ends
          // until the scene is reloaded.
          Invoke ("SpawnCollectible", spawnspeed);
        }
     }
}
