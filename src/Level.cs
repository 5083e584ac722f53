/*
 * Serializable per-level data: object, start and end transforms, progress flags and reward.
 */
using UnityEngine;

[System.Serializable]
public class Level
{
    public GameObject level;
    public Transform start;
    public Transform end;
    public bool levelUnlocked;
    public bool isComplete;
    public float levelReward = 10000;
}
