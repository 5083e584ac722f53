using UnityEngine;

public class TakeDamage : MonoBehaviour
{

    [Range(0f, 25f)]
    public float damageFactor = 15f;

    void OnCollisionEnter(Collision other)
    {

        // Any hit that isn't tagged Ground deals a fixed 34; damageFactor is not used.
        if(other.gameObject.tag != "Ground")
        {
            LevelManager.Instance.TakeDamage(34);
        }
    }

}
