/*
 * Exposes a method that ends the application through Application.Quit.
 */
using UnityEngine;

public class Quit : MonoBehaviour
{

    public void QuitGame()
    {
        Application.Quit();
    }
}
