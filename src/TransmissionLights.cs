/*
 * Colors two gear lights from a gear value: below 0.5 lights drive, above 0.5 lights reverse, and
 * exactly 0.5 lights neither.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransmissionLights : MonoBehaviour {

    public Image drive, reverse;
    public Color colorOn = Color.green, colorOff = Color.black * 0.1f;


    void Start()
    {
        OnGearChange(0);
    }

    public void OnGearChange(float value)
    {

        drive.color = value < 0.5f ? colorOn : colorOff;
        reverse.color = value > 0.5f ? colorOn : colorOff;
    }
}
