/*
 * Loads the scene chosen in sceneName through the shared app controller whenever the Button on
 * this object is clicked, wiring the listener in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gamestrap
{
    [RequireComponent(typeof(Button))]
    public class SceneTransitionsButton : MonoBehaviour
    {
        public ESceneNames sceneName;
        void Start()
        {
            var button = GetComponent<Button>();
            button.onClick.AddListener(ButtonClick);
        }

        void ButtonClick()
        {
            GSAppExampleControl.Instance.LoadScene(sceneName);
        }
    }
}
