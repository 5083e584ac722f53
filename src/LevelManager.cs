/*
 * Runs level progression for a driving game: it loads saved progress and coins from PlayerPrefs,
 * builds one selection button per level, places the player car at a level's start, tracks health
 * from collisions and decides what unlocks when a level ends. levelsCompleted is the highest
 * unlocked level index and currentLevel the one being played, and most methods read or change
 * both. After they change, UpdateLevelData brings the buttons and active level objects back in
 * line. Instance is only set once Start has run, and progress reaches PlayerPrefs through a
 * repeating invoke rather than on each change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour {

    [HideInInspector]
    public static LevelManager Instance;

    [Header("Level info")]
    public Level[] levels;
    public int currentLevel;
    [SerializeField]
    private int levelsCompleted;

    [Header("LevelButtons")]
    public LevelButton levelButtonPrefab;
    public Transform levelButtonParent;
    public Sprite locked, unLocked;
    [Header("GUI")]
    public Text levelText;
    public Text coinText;
    public Text rewardText;
    public Image healthFill;
    public GameObject levelFailGUI, rewardGUI, gamePlayGUI, levelSelectGUI, levelUnlockedGUI, stageCompleteGUI;

    private LevelButton[] levelButtons;
    private Vector3[] levelPoints;
    private Transform player;
    private float stageCoins;
    private RCC_CarControllerV3 playerController;
    private bool canDamage;

    public float maxDamage = 25;
    public float hearts = 100f;

    // Use this for initialization
    void Start() {



        Instance = this;
        LoadLevelProgress();
        UpdateCoinText(stageCoins.ToString());
        // Sized here so that CreateLevelData can fill one button per level.
        levelButtons = new LevelButton[levels.Length];
        levelSelectGUI.SetActive(true);
        gamePlayGUI.SetActive(false);

        if (levels != null)
        {
            // The car is found through the RCC_Camera in the scene, and it stays uncontrollable
            // until a level is entered through GoToLevel.
            player = FindObjectOfType<RCC_Camera>().playerCar;
            playerController = player.GetComponent<RCC_CarControllerV3>();
            PlayerControls(false);
            CreateLevelData();
        }

        // Writes levelsCompleted and stageCoins every five seconds, starting five seconds after
        // Start.
        InvokeRepeating("SaveLevelProgress", 5, 5);

    }

    /// <summary>
    /// Result 0 is a finished ad and advances or unlocks a level, 1 and 2 only show a message, and
    /// any other value just opens rewardGUI.
    /// </summary>
    public void RewardPlayer(int result)
    {

        rewardGUI.SetActive(true);

        if(result == 0)
        {
            // When replaying an earlier level, moves up one level; otherwise unlocks the next
            // level, capped at the last level.
            if(currentLevel < levelsCompleted)
            {
                currentLevel++;
            }else {
                // Example: with 10 levels and levelsCompleted at 9, Clamp(10, 9, 9) keeps it at 9,
                // so the last level is never passed.
                levelsCompleted = Mathf.Clamp(levelsCompleted + 1, levelsCompleted, levels.Length - 1);
                currentLevel = levelsCompleted;
            }

            // Indices are zero-based, so the text shows index 4 as LEVEL 5.
            rewardText.text = "LEVEL " + (currentLevel + 1) + " UNLOCKED!" ;
            rewardText.color = Color.green;
        } else if (result == 1)
        {
            rewardText.text = "AD WAS SKIPPED!";
            rewardText.color = Color.magenta;
        }else if(result == 2)
        {
            rewardText.text = "AD FAILED TO LOAD!";
            rewardText.color = Color.blue * 0.5f;
        }

    }

    /// <summary>
    /// Input 1 switches to a manual clutch with clutchInput 1, and any other value restores the
    /// automatic clutch without touching clutchInput.
    /// </summary>
    public void Clutch(int input)
    {
        if (input == 1)
        {
            playerController.automaticClutch = false;
            playerController.clutchInput = input;
        }
        else
        {
            playerController.automaticClutch = true;
        }
    }

    // Creates the <LevelData>
    void CreateLevelData()
    {

        // Instantiates new buttons, so it runs once; later refreshes go through UpdateLevelData,
        // which reuses them. Level 0 is unlocked whatever the saved progress.
        for (int index = 0; index < levels.Length; index++)
        {

            if (index != 0)
            {
                levels[index].levelUnlocked = index <= levelsCompleted;
            }
            else
            {
                levels[index].levelUnlocked = true;
            }

            levels[index].level.SetActive(index == currentLevel);

            Sprite sprite = levels[index].levelUnlocked ? unLocked : locked;
            bool clickable = levels[index].levelUnlocked;

            levelButtons[index] = Instantiate(levelButtonPrefab, levelButtonParent);
            levelButtons[index].SetLevelButton(index, sprite, clickable);
        }
    }

    //Updates the <LevelData>
    void UpdateLevelData()
    {

        // Level 0 has no special case here and stays unlocked as long as levelsCompleted is not
        // negative.
        for (int index = 0; index < levels.Length; index++)
        {

            levels[index].levelUnlocked = index <= levelsCompleted;
            levels[index].level.SetActive(index == currentLevel);

            Sprite sprite = levels[index].levelUnlocked ? unLocked : locked;
            bool clickable = levels[index].levelUnlocked;

            levelButtons[index].SetLevelButton(index, sprite, clickable);

        }
    }

    void SetPlayerPosition()
    {
        // Moves the car to the level's start transform, then gives control back and restarts time
        // through Settings.Resume.
        player.position = levels[currentLevel].start.position;
        player.rotation = levels[currentLevel].start.rotation;
        PlayerControls(true);
        Settings.Instance.Resume();
    }

    public void PlayerControls(bool canControl)
    {
        playerController.canControl = canControl;
    }

    public void UpdateLevelText()
    {

        if (levelText != null)
        {
            levelText.text = "L " + (currentLevel + 1);
        }
    }

    public void UpdateCoinText(string coins)
    {
        if (coinText != null)
        {
            coinText.text = coins;
        }
    }

    void ReverseArray(Vector3[] array)
    {
        Debug.Log("Array: " + array);
        // Swaps in place from both ends toward the middle, so for length 5 it swaps 0 with 4 and 1
        // with 3 and leaves index 2 alone.
        for (int i = 0; i < (array.Length / 2); i++)
        {
            Vector3 temp = array[i];
            array[i] = array[array.Length - (i + 1)];
            array[array.Length - (i + 1)] = temp;
        }
        Debug.Log("Reversed: " + array);
    }

    void GetLevelPoints(Transform[] pts)
    {

        // Initialize new positions
        levelPoints = new Vector3[pts.Length - 1];

        // Store the positions
        for (int i = 1; i < pts.Length; i++)
        {
            // pts[0] is skipped, so 4 transforms give 3 positions.
            levelPoints[i - 1] = pts[i].position;
        }
    }

    public float CoinsCollected()
    {
        // Scales the level's reward by remaining health, so a reward of 200 with 60 hearts gives
        // 120.
        return levels[currentLevel].levelReward * (hearts / 100f);
    }

    public void LevelComplete()
    {

        canDamage = false;

        // Coins are only earned when the newest unlocked level is cleared and it is not the last
        // one.
        if (currentLevel == levelsCompleted)
        {
			Debug.Log("Complete01");
            if(levelsCompleted < (levels.Length - 1))
            {
				Debug.Log("Complete02");
                stageCoins += CoinsCollected();
                // The display rounds to the nearest hundred, so 1249 coins show as 1200, while
                // stageCoins keeps the exact value.
                UpdateCoinText((Mathf.Round(stageCoins / 100) * 100).ToString());
                levels[currentLevel].isComplete = true;
                // levelsCompleted goes up by one and play moves on to the newly unlocked level.
                levelsCompleted++;
                currentLevel = levelsCompleted;
                UpdateLevelData();
                levelUnlockedGUI.SetActive(true);
                PlayerControls(false);
            } else
            {
                // The final level adds no coins and leaves levelsCompleted on the last index.
                levelsCompleted = (levels.Length - 1);
                levelUnlockedGUI.SetActive(true);
                PlayerControls(false);
            }
        } else
        {
            // Clearing an earlier level jumps currentLevel to the highest unlocked level, not to
            // the next one, and adds no coins.
            currentLevel = levelsCompleted;
            levelUnlockedGUI.SetActive(true);
            PlayerControls(false);
        }

    }

    public void LevelFail()
    {
        canDamage = false;
        AudioManager.Instance.Play("Crash");
        // Time stops half a second later through Settings.Pause, not at once.
        Settings.Instance.Invoke("Pause", 0.5f);
        gamePlayGUI.SetActive(false);
        levelFailGUI.SetActive(true);
        PlayerControls(false);
    }

    void LevelUp()
    {
        GoToLevel(currentLevel);
    }

    public void GoToLevel(int index)
    {

        // Each entry, including a restart, refills health to 100 and turns damage back on.
        canDamage = true;
        hearts = 100;
        UpdateHealthUI();

        currentLevel = index;
        UpdateLevelText(); // Show the new current level
        levelSelectGUI.SetActive(false); // Set level selection GUI
        gamePlayGUI.SetActive(true); // Set the gameplay GUI


        for (int i = 0; i < levels.Length; i++)
        {
            // Only the selected level's object and its end marker stay active.
            levels[i].level.SetActive(i == currentLevel);
            levels[i].end.gameObject.SetActive(i == currentLevel);
            levels[currentLevel].isComplete = false;
        }
        SetPlayerPosition();
    }

    public void RestartLevel()
    {
        GoToLevel(currentLevel);
    }


    public void TakeDamage(float damage)
    {

        if (!canDamage)
        {
            return;
        }

            Debug.Log(damage.ToString());
            // A single hit takes off between 0 and maxDamage; the level fails once health is gone.
            hearts -= Mathf.Clamp(damage, 0, maxDamage);
            UpdateHealthUI();

        // Hearts can go below zero, and any value at or under 0 fails the level.
        if (hearts <= 0)
        {
            LevelFail();
        }
    }

    void UpdateHealthUI()
    {
        if (healthFill)
        {
            healthFill.fillAmount = hearts / 100f;
            // Multiplying a Color also scales alpha, so at 50 hearts the bar is halfway between
            // red and green at 0.8 of every channel, and only below 20 hearts does the factor rise
            // toward 1.
            healthFill.color = Color.Lerp(Color.red, Color.green, (hearts/100f)) * Mathf.Clamp(1 - (hearts /100), 0.8f, 1);
        }
    }

    void LoadLevelProgress()
    {
        // With no saved data both values start at 0, which leaves only level 0 unlocked.
        levelsCompleted = PlayerPrefs.GetInt("LevelProgress01", 0);
        stageCoins = PlayerPrefs.GetFloat("Coins01", 0);
    }

    void SaveLevelProgress()
    {
        PlayerPrefs.SetInt("LevelProgress01", levelsCompleted);
        PlayerPrefs.SetFloat("Coins01", stageCoins);
    }
}
