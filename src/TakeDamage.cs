using UnityEngine;

public class TakeDamage : MonoBehaviour
{

    [Range(0f, 25f)]
    public float damageFactor = 15f;

    void OnCollisionEnter(Collision other)
    {

        // Any hit that isn't tagged Ground deals damageFactor.
        if(other.gameObject.tag != "Ground")
        {
            LevelManager.Instance.TakeDamage(damageFactor);
        }
    }

}
