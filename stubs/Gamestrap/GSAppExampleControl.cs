// Stand-in for the Gamestrap UI demo's app control: loads a scene by its name.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Gamestrap
{
    public enum ESceneNames
    {
        MainMenu
    }

    public class GSAppExampleControl : MonoBehaviour
    {
        static GSAppExampleControl instance;

        public static GSAppExampleControl Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<GSAppExampleControl>();
                if (instance == null)
                    instance = new GameObject("GSAppExampleControl").AddComponent<GSAppExampleControl>();
                return instance;
            }
        }

        public void LoadScene(ESceneNames sceneName)
        {
            SceneManager.LoadScene(sceneName.ToString());
        }
    }
}
