/*
 * Drives one level-select button: it is set up with a level index, sprite and lock state, and on
 * click asks the LevelManager singleton to open that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public int level;
    public Text levelText;
    public Image image;
    public Color unlockedColor = new Color(1, 0.75f, 0); //gold
    Button button;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    public void OpenLevel()
    {
        Debug.Log("Starting Level " + level);
        LevelManager.Instance.GoToLevel(level);
    }

    public void SetLevelButton(int levelIndex, Sprite sprite, bool interactable)
    {
        level = levelIndex;
        image.sprite = sprite;
        image.color = interactable ? unlockedColor : Color.white;
        // The shown number is one-based, so index 0 displays 1.
        levelText.text = (level + 1).ToString();
        levelText.gameObject.SetActive(interactable);
        button.interactable = interactable;
    }
}
