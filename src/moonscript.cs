/*
 * Spins the object about the z axis at one degree per second.
 */
using UnityEngine;

public class moonscript : MonoBehaviour {
      void Start () {
      }
      void Update () {
        transform.Rotate (Vector3.forward * Time.deltaTime);
       }
}
