using UnityEngine;

public class JointPrefabRespawnerParent : MonoBehaviour
{
    public JointPrefabRespawner[] spawnPrefabs;
    public Transform container;
    /// <summary>
    /// Respawns joint in the scene, should be attached to the holder component of the joint respawner.
    /// </summary>
    /// <param name="i">Index of the joint in the array.</param>
    /// <param name="pos">Position of the re-instantiated joint.</param>
    /// <param name="rot">Rotation of the re-instantiated joint.</param>
    public void Respawn(int i, Vector3 pos, Quaternion rot)
    {//Create Copy of joint at specified location
        // i must be a valid index into spawnPrefabs. The clone is given this parent so it can
        // respawn again after its own break.
        var clone = Instantiate(spawnPrefabs[i], pos, rot);
        //parent it to the specified game object
        clone.transform.parent = container;
        //set it's parent to this upon instantiation
        clone.parent = this;

    }
}
