/*
 * Drives three ThrusterBehaviour components from the first three microphones, read through the
 * MicInitializer on the "Mics" object, each with a matching particle effect. Every frame each
 * mic's level is scaled by sensitivity. A positive value pushes that thruster and plays its
 * particles, and a zero level stops both. A separate single-mic path, SetupMics with
 * AddForceSimple, pushes the Rigidbody2D straight up from raw samples.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MicrophoneReader : MonoBehaviour
{
    float sensitivity = 0.5f;
    public float sensitivitySimple = 10000.0f;
    
    ParticleSystem[] Thrusters;
    ParticleSystem left;
    ParticleSystem right;
    ParticleSystem middle;
    

    MicInitializer MicSystem;

    public ThrusterBehaviour thrusterYPos;
    public ThrusterBehaviour thrusterXPos;
    public ThrusterBehaviour thrusterXNeg;

    public float loudnessYPos;
    public float loudnessXPos;
    public float loudnessXNeg;
    Rigidbody2D body;
    AudioSource[] playerMic;

    /// <summary>
    /// Only GetAveragedVolumeSimple reads this array.
    /// </summary>
    public void SetupMics(AudioSource[] chosenMics)
    {
        playerMic = chosenMics;
    }

    void Start()
    {
        // Requires an object tagged "Mics" that carries MicInitializer.
        MicSystem = GameObject.FindWithTag("Mics").GetComponent<MicInitializer>();
        Thrusters = GetComponentsInChildren<ParticleSystem>();

        // Child particle systems are assigned by tag; if two share a tag, the later one wins.
        for (int i = 0; i < Thrusters.Length; i++)
        {
            if (Thrusters[i].tag == "Middle")
            {
                middle = Thrusters[i];
            }
            if (Thrusters[i].tag == "Left")
            {
                left = Thrusters[i];
            }
            if (Thrusters[i].tag == "Right")
            {
                right = Thrusters[i];
            }
        }

        body = GetComponent<Rigidbody2D>();

        
        if (Microphone.devices.Length <= 0){ return; }
    }

    void Update()
    {
        //Add force to each axis control
        loudnessYPos = MicSystem.AveragedVolume(0) * sensitivity;

        // Mic 0 drives upward thrust, mic 1 drives thrusterXPos with the "Left" particles and mic
        // 2 drives thrusterXNeg with the "Right" particles. Example: level 20 times 0.5 gives 10,
        // which ThrusterBehaviour turns into a force of 1000.
        loudnessXPos = MicSystem.AveragedVolume(1) * sensitivity;
        loudnessXNeg = MicSystem.AveragedVolume(2) * sensitivity;

        if (loudnessYPos > 0.0f)
        {
            thrusterYPos.AddForce(loudnessYPos);

            if (middle.isPlaying == false)
            {
                middle.Play();
            }
            
        }
        // AveragedVolume is never negative, so this branch means silence.
        if (loudnessYPos <= 0.0f)
        {
            thrusterYPos.DontAddForce();
            if (middle.isStopped == false)
            {
                middle.Stop();
            }
            
        }

        if (loudnessXPos > 0.0f)
        {
            thrusterXPos.AddForce(loudnessXPos);

            if (left.isPlaying == false)
            {
                left.Play();
            }
        }
        if (loudnessXPos <= 0.0f)
        {
            thrusterXPos.DontAddForce();
            if (left.isStopped == false)
            {
                left.Stop();
            }
        }

        if (loudnessXNeg > 0.0f)
        {
            thrusterXNeg.AddForce(loudnessXNeg);

            if (right.isPlaying == false)
            {
                right.Play();
            }
        }
        if (loudnessXNeg <= 0.0f)
        {
            thrusterXNeg.DontAddForce();
            if (right.isStopped == false)
            {
                right.Stop();
            }
        }
    }

    void AddForceSimple()
    {
        // The raw sample sum times sensitivitySimple is applied upward in world space, with no
        // calibration.
        Vector2 force = new Vector2(0, GetAveragedVolumeSimple() * sensitivitySimple);
        body.AddForce(force);
    }

    float GetAveragedVolumeSimple()
    {
        if (playerMic.Length <= 0) { return 0.0f; }
        float[] data = new float[64];
        float a = 0;

        if (playerMic[0] != null)
        {
            playerMic[0].GetOutputData(data, 0);
        }
        foreach (float s in data)
        {
            a += Mathf.Abs(s);
        }

        return a;
    }
}
