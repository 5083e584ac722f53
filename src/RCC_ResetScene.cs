using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Pressing R reloads the active scene by build index, which loses any progress that has not been
/// saved yet.
/// </summary>
public class RCC_ResetScene : MonoBehaviour {

	#region Input

	private void Update(){

		// If R key pressed, resetting scene.
		if(Input.GetKeyUp(KeyCode.R))
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			
	}
	#endregion

}
