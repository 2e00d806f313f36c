/*
 * Opens one looping microphone recording per input device, up to maxMics, and turns each into a
 * loudness reading that other scripts poll through AveragedVolume(index), where index is the
 * device's position in the device list. Until SaveMicSettings is called, Update runs a calibration
 * pass. It labels each mic on the canvas with its current and peak level and stores the peak per
 * mic in MicsAndMax. Saving sets areMicsChosen, which ends that pass and makes AveragedVolume
 * divide by the stored peak. The object is then parented under a root kept across scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class MicInitializer : MonoBehaviour
{
    public int maxMics = 4;
    public Sprite MicSprite;
    float delta;
    int previousIndex = -1;
    List<int> chosenMics;
    /// <summary>
    /// Peak reading per mic index, in the same scaled units AveragedVolume returns during
    /// calibration.
    /// </summary>
    Dictionary<int, float> MicsAndMax;
    List<AudioSource> playerMic;
    List<GameObject> MicObjects;
    bool areMicsChosen;
    GameObject root;

    void Start()
    {
        playerMic = new List<AudioSource>();
        MicObjects = new List<GameObject>();
        chosenMics = new List<int>();
        MicsAndMax = new Dictionary<int, float>();

        if (Microphone.devices.Length <= 0){ return; }
        for (int i = 0; i < Microphone.devices.Length; i++)
        {
            // Later devices are ignored, so indices run from 0 to maxMics - 1 and line up position
            // by position with playerMic and MicObjects.
            if (i >= maxMics) { break; }
            
            string name = Microphone.devices[i];
            AudioSource playerMicSource = gameObject.AddComponent<AudioSource>();
            DontDestroyOnLoad(playerMicSource);
            // Each clip is one second long at 44100 Hz and recorded in a loop, so the buffer is
            // overwritten every second.
            playerMicSource.clip = Microphone.Start(name, true, 1, 44100);
            playerMicSource.loop = true;
            playerMicSource.volume = 0.001f;
            while (Microphone.IsRecording(name) && !(Microphone.GetPosition(name) > 0));
            playerMicSource.Play();
            playerMic.Add(playerMicSource);
            // Label objects are stacked half a unit apart, going down from this object's position.
            CreateMicObject(transform.position + new Vector3(0, -i * 0.5f), name);
        }

        DontDestroyOnLoad(gameObject);
    }

    public void SaveMicSettings()
    {
        root = new GameObject();
        DontDestroyOnLoad(root);
        // Once settings are saved, this root is what OnLevelWasLoaded destroys when a duplicate
        // "Mics" object appears.
        transform.SetParent(root.transform);

        // Stops the calibration display in Update and switches AveragedVolume to peak-normalised
        // output.
        areMicsChosen = true;     
    }

    void OnLevelWasLoaded()
    {
        // When more than one object tagged "Mics" exists after a load, the kept one goes: the root
        // made by SaveMicSettings, or this object itself before settings were saved. The new scene's
        // own initializer hasn't started yet, so it stays.
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Mics");
        if(gos.Length > 1 && playerMic != null) { Destroy(root != null ? root : gameObject); }
    }

    void Destroy()
    {
        // Destroys the root made by SaveMicSettings, and this object with it as its child.
        Destroy(root);
    }

    GameObject CreateMicObject(Vector2 position, string micname)
    {
        GameObject micobject = new GameObject();
        micobject.name = micname;
        SpriteRenderer spriteRend = micobject.AddComponent<SpriteRenderer>();
        Text text = micobject.AddComponent<Text>();
        text.text = micname;
        text.font = Font.CreateDynamicFontFromOSFont("Arial", 12);
        text.horizontalOverflow = HorizontalWrapMode.Overflow;
        text.verticalOverflow = VerticalWrapMode.Overflow;
        text.rectTransform.localScale = new Vector3(0.02f,0.02f,0.02f);
        micobject.transform.position = position;
        micobject.transform.localScale = new Vector3(0.02f, 0.02f,0.02f);

        MicObjects.Add(micobject);
        // The label becomes a child of whichever object carries the "Canvas" tag.
        GameObject canvasObject = GameObject.FindGameObjectWithTag("Canvas");
        micobject.transform.SetParent(canvasObject.transform);
        return micobject;
    }

    void DisplayMicVol()
    {
          // delta accumulates frame time so labels refresh about every 0.1 s rather than every
          // frame.
          delta += Time.deltaTime;
          float currentVolume = 0.0f;
          
          for (int i = 0; i < MicObjects.Count; i++) {
            currentVolume = AveragedVolume(i);

            float mic_current_max_vol = 0;
            if (MicsAndMax.ContainsKey(i))
            {
                // Remove followed by Add replaces the stored peak only when the new reading is
                // higher.
                if(MicsAndMax.TryGetValue(i, out mic_current_max_vol))
                {
                    if (mic_current_max_vol < currentVolume)
                    {
                        MicsAndMax.Remove(i);
                        MicsAndMax.Add(i, currentVolume);
                    }
                }
            }
            else
            {
                // A mic enters the peak table only once its scaled reading is at least 0.01.
                if (currentVolume >= 0.01f)
                {
                    if (MicsAndMax.Count < maxMics)
                    {
                        previousIndex = i;
                        MicsAndMax.Add(i, currentVolume);
                    }
                    else
                    {
                        // With the table full, one entry is evicted: start at Count - 1, skip the
                        // most recently added index, then step down until a removal succeeds.
                        // Example: Count 4 and previousIndex 3 give 2, so entry 2 is dropped for
                        // the new mic.
                        int compareIndex = MicsAndMax.Count - 1;
                        if (compareIndex == previousIndex) { compareIndex = compareIndex - 1; }
                        while (!MicsAndMax.Remove(compareIndex)) { compareIndex = compareIndex - 1; }
                        MicsAndMax.Add(i, currentVolume);
                        previousIndex = i;
                    }

                }
            }

            if (delta > 0.1f) {
                // The label shows the name, the rounded-up current level in brackets and the peak
                // in parentheses; the peak is 0 for a mic not yet in the table.
                int show = Mathf.CeilToInt(currentVolume);

                float mic_max = 0;
                if (MicsAndMax.ContainsKey(i))
                {
                    mic_max = MicsAndMax[i];
                }

                MicObjects[i].GetComponent<Text>().text = MicObjects[i].GetComponent<Text>().name + " [" + show+ "] (" + mic_max + ")";
                  // delta resets only after the last label, so all labels refresh in the same
                  // frame.
                  if(i == MicObjects.Count-1) {delta = 0;}
              }
          }

    }
    
    public float AveragedVolume( int index)
    {
        // Returns 0 for any index that has no recording source.
        if (MicsAndMax.ContainsKey(index) == false && playerMic.Count <= 0) { return 0.0f; }
        if(index >= playerMic.Count) { return 0.0f; }
        float[] data = new float[64];
        float a = 0;

        if (playerMic[index] != null)
        {
            // Reads the latest 64 output samples of that mic's source; their magnitudes are summed
            // below.
            playerMic[index].GetOutputData(data, 0);
        }
        foreach (float s in data)
        {
            a += Mathf.Abs(s);
        }
        
        // Sums under 0.001 count as silence, and sums just above it are raised to 0.005, so a
        // sounding mic reports at least 5 after the final scaling.
        if(a < 0.001 ) { a = 0.0f; }
        if(a > 0.001 && a < 0.005f) { a = 0.005f; }
        // After calibration the sum is divided by the stored peak, clamped to 0..0.01 and
        // multiplied by 12, capping the result at 120. Example: a sum of 0.02 with a peak of 20
        // gives 0.001, then 0.012, then 12.
        if(areMicsChosen == true && MicsAndMax.ContainsKey(index))
        {
            a /= MicsAndMax[index];
            a = Mathf.Clamp(a, 0.0f, 0.01f);
            a *= 12.0f;
        }
        
        // Scaled by 1000, so during calibration a sum of 0.02 returns 20.
        return a * 1000f;
    }

    void Update()
    {
        if (areMicsChosen == false)
            DisplayMicVol();
    }

}
