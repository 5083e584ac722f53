/*
 * Toggles a gate's TollOpen animator flag every interval seconds, but only while at least one
 * child renderer is visible to some camera. A collision during an animator transition forces the
 * gate open.
 */
using UnityEngine;


[RequireComponent(typeof(Animator))]
public class OpenCloseGate : MonoBehaviour {
    Animator anim;
    Renderer[] meshes;
    bool meshVisible;
    public float interval = 5;

    void Start()
    {
        anim = GetComponent<Animator>();
        meshes = transform.GetComponentsInChildren<Renderer>();
        InvokeRepeating("TollOpenClose", interval, interval);
    }

    void TollOpenClose()
    {
        MeshVisibility();
        if (meshVisible)
        {
            anim.SetBool("TollOpen", !anim.GetBool("TollOpen"));
        }
    }

    void MeshVisibility()
    {
        if (meshes.Length > 0)
        {

            // It is reset before each scan, and with no renderers it keeps its previous value,
            // which starts false.
            meshVisible = false;

            for (int i = 0; i < meshes.Length; i++)
            {

                if (meshes[i].isVisible)
                {
                    meshVisible = true;
                    break;
                }
            }
        }
    }

    void OnCollisionEnter()
    {
        if (anim.IsInTransition(0))
        {
            anim.Play("TollOpen");
            anim.SetBool("TollOpen", true);
        }

    }
}
