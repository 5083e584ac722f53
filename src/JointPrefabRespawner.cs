using UnityEngine;

[RequireComponent(typeof(Joint))]
public class JointPrefabRespawner : MonoBehaviour
{
    public float wait = 10f;
    //prefab to spawn index
    public int index;
    //prefab list to spawn from
    public JointPrefabRespawnerParent parent;
    //joining component
    private Joint joint;
    //starting position to be given to respawned object
    private Vector3 jointPos;
    //starting rotation to be given to respawned object
    private Quaternion jointRot;
    // Use this for initialization
    void Start()
    {
        joint = GetComponent<Joint>();
        // The pose is captured before any break, so the replacement appears where the piece
        // started rather than where it fell.
        jointPos = transform.position;
        jointRot = transform.rotation;
        if (!parent)
        {
            parent = GameObject.FindWithTag("GameController").GetComponent<JointPrefabRespawnerParent>();
        }
    }

    /// <summary>
    /// Unity calls this once the joint's break force or torque is exceeded.
    /// </summary>
    void OnJointBreak()
    {
        StartCoroutine(Respawn());
    }

    System.Collections.IEnumerator Respawn()
    {
        Debug.Log(joint.name + " joint broken");
        yield return new WaitForSeconds(wait);
        // Without a parent, the broken piece is still destroyed after the wait but is not
        // replaced.
        if (parent)
        {
            parent.Respawn(index, jointPos, jointRot);
        }
        Destroy(this.gameObject);
    }
}
