/*
 * Holds the global pause, audio, graphics quality, sharing and quit controls, reached through the
 * static Instance set in Awake. Pause and Resume switch Time.timeScale and AudioListener.pause
 * together and record the state in the static GameIsPaused. Update reads that flag so the Cancel
 * button steps from gameplay to the pause menu, then to the quit menu, then quits. The quality
 * level is read from PlayerPrefs in Start and written back each time it changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.Advertisements;

public class Settings : MonoBehaviour
{

    [Header("LevelManager")]
    public static Settings Instance = null;

    [Header("Menus")]
    public GameObject pauseMenu, gamePlayMenu, quitGameMenu;
    public static bool GameIsPaused = false;

    [Header("AudioManager")]
    public AudioManager audioManager;
    public AudioMixer master;
    public Sprite muteOn, muteOff;
    private bool isMute;


    [Header("Ad/Share")]
    public Text connectedInfoTxt;

    [Header("Quality Settings")]
    public Text qualityLabel;
    private string[] qualityNames;
    private int currentQualityLevel;

    public float pauseDuration = 0.3f;

    public string subject = "Matwana Madness";
    [TextArea]
    public string body = "What's up good people! Check out this awesome Matatu game. It's challenging but really fun. Download it here: https://play.google.com/store/apps/details?id=com.BeldeVio.MM2Parking";

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        InitializeGraphicsQuality();
    }

    void InitializeGraphicsQuality()
    {

     
      
        qualityNames = QualitySettings.names;
        // Without a saved value the first quality level is used, and passing true also applies the
        // expensive settings.
        currentQualityLevel = PlayerPrefs.GetInt("QualityLevel", 0);
        QualitySettings.SetQualityLevel(currentQualityLevel, true);
        qualityLabel.text = qualityNames[currentQualityLevel];
    }

    public void IncreaseQualityLevel()
    {
        if (currentQualityLevel > (qualityNames.Length - 1))
        {
            return;
        }
        else
        {

            // The level is read back from QualitySettings instead of being counted locally, so at
            // the highest level the index and label stay unchanged.
            QualitySettings.IncreaseLevel(false);
            currentQualityLevel = QualitySettings.GetQualityLevel();
            qualityLabel.text = qualityNames[currentQualityLevel];
            PlayerPrefs.SetInt("QualityLevel", currentQualityLevel);
        }
    }

    public void DecreaseQualityLevel()
    {

        // Level 0 is the floor, so the index never goes negative.
        if(currentQualityLevel <= 0)
        {
            return;
        } else
        {
            QualitySettings.DecreaseLevel(false);
            currentQualityLevel = QualitySettings.GetQualityLevel();
            qualityLabel.text = qualityNames[currentQualityLevel];
            PlayerPrefs.SetInt("QualityLevel", currentQualityLevel);

        }


    }

    void Update()
    {

        // The static flag decides what Cancel does: during play it opens the pause menu and stops
        // time.
        if (!GameIsPaused)
        {
            if (Input.GetButtonDown("Cancel"))
            {
                
             
                    pauseMenu.SetActive(true);
                    gamePlayMenu.SetActive(false);

                Pause();
            }
        }
        else
        {
            if (Input.GetButtonDown("Cancel"))
            {
                // A second Cancel while the quit menu is showing quits; otherwise the pause menu
                // is swapped for the quit menu.
                if (quitGameMenu.activeSelf)
                {
                    Quit();
                }
                else
                {
                    quitGameMenu.SetActive(true);
                    pauseMenu.SetActive(false);

                    Pause();
                }
            }
        }
    }

    public void Pause()
    {
        // A time scale of 0 stops physics and scaled time, which includes pending Invoke calls.
        Time.timeScale = 0;

        AudioListener.pause = true;

        GameIsPaused = true;
    }

    public void Resume()
    {
        Time.timeScale = 1;

        AudioListener.pause = false;

        GameIsPaused = false;
    }


    public void MuteAudio(Image muteImage)
    {
        // Each call flips the global listener volume between 0 and 1, and the setting is not
        // saved.
        isMute = !isMute;
        muteImage.sprite = isMute ? muteOn : muteOff;
        AudioListener.volume = isMute ? 0 : 1;
    }

    public void RestartLevel()
    {
        // GoToLevel already resumes through SetPlayerPosition, and time is resumed here a second
        // time.
        LevelManager.Instance.RestartLevel();
        Resume();
    }

    public void PlayAudio(string audioName)
    {
        audioManager.Play(audioName);
    }

    public void Share()
    {
        // Builds an Android ACTION_SEND intent carrying plain text subject and body and starts it
        // from the current Unity activity, so it needs the Android Java runtime.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    public void CheckInternetConn()
    {

        if (connectedInfoTxt != null)
        {
            // The label is shown only while some network is reachable.
            connectedInfoTxt.gameObject.SetActive(Application.internetReachability != NetworkReachability.NotReachable);
        }

    }

    public void Quit()
    {
        Debug.Log("QUITTING GAME!");
        Application.Quit();
    }
}
