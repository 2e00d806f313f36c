using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenScene : MonoBehaviour
{
    /// <summary>
    /// The scene must be in the build settings for LoadScene to find it by name.
    /// </summary>
    public string LevelName = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        // Lists the available microphones in the log at startup.
        foreach (var device in Microphone.devices)
        {
            print(device);
        }
    }

    public void LoadLevel()
    {
        SceneManager.LoadScene(LevelName);
    }

    public void Quit()
    {
        Application.Quit();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
