/*
 * Goal trigger that starts hidden, and when an object tagged Player enters, reports completion to
 * the LevelManager and hides itself again.
 */
using UnityEngine;

public class LevelComplete : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Trigger entered");
        if (other.gameObject.tag == "Player")
        {
            Debug.Log("Level Complete YAY!");

            LevelManager.Instance.LevelComplete();

            gameObject.SetActive(false);
        }
    }
}
