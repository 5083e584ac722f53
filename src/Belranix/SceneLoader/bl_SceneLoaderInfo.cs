using UnityEngine;

namespace Belranix.SceneLoader
{
    /// <summary>
    /// Serializable so it can be edited inline in the Inspector as a field or array element.
    /// </summary>
    [System.Serializable]
    public class bl_SceneLoaderInfo
    {
        [Header("References")]
        public Sprite[] Backgrounds;//array images for chose randomly at the display menu
        [Header("Settings")]
        //Scene file name
        public string SceneName = "Scene Name";
        //Display name in menu, if is empty, the 'SceneName' will be used insted
        public string DisplayName = "Display Name";
        /// <summary>
        /// The Inspector box shows between 3 and 7 lines.
        /// </summary>
        [TextArea(3, 7)]
        public string Description = string.Empty;
    }
}
