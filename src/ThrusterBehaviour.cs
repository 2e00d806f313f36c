/*
 * Applies thrust to the Rigidbody2D on this object along its own up axis and plays the engine
 * sound while thrusting. AddForce multiplies the given amount by 100, and DontAddForce applies no
 * force, only stopping the sound.
 */
using UnityEngine;

public class ThrusterBehaviour : MonoBehaviour
{
    Rigidbody2D body;
    Renderer thrusterRenderer;
    AudioSource thrusterSound;

    void Start()
    {
        body = GetComponent<Rigidbody2D>();
        thrusterRenderer = GetComponent<Renderer>();
        thrusterSound = GetComponent<AudioSource>();
    }

    public void AddForce(float force)
    {
        if (thrusterSound.isPlaying == false)
        {
            thrusterSound.Play();
        }

        Vector3 up = body.transform.up;
        body.AddForce(up * force * 100);
    }

    public void DontAddForce()
    {
        if (thrusterSound.isPlaying == true)
        {
            thrusterSound.Stop();
        }
    }

    void Update()
    {
        
    }
}
