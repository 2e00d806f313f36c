using UnityEngine;

/// <summary>
/// Only lists the available microphones in the log at startup.
/// </summary>
public class volumecolorchanger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        //Tietokoneen mikrofonien listaus.
        foreach (var device in Microphone.devices)
        {
            Debug.Log("Name: " + device);
        }
    }
}
