using UnityEngine;

public class LevelGizmos : MonoBehaviour
{
    void OnDrawGizmosSelected()
    {
        Transform[] children = GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; i++)
        {
            //Skip the transform of the script itself
            if (children[i] == this.transform)
            {
                continue;
            }

            //Start transform
            if (i == 1)
            {
                // GetComponentsInChildren lists this transform first at index 0, then descendants
                // depth-first, so index 1 is the start and the last entry is the end.
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(children[i].position, 1);
            }
            else if (i == children.Length - 1) //End transform
            {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(children[i].position, 1);
            }

            //Draw Line to Next Start location to End Transform location
            if (i < children.Length - 1)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawLine(children[i].position, children[i + 1].position);
            }
        }
    }
}
