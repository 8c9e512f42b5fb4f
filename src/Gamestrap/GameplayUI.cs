/*
 * Holds a pause flag whose setter drives the pause panel's Animator "Visible" bool, so the panel
 * shows when Pause becomes true and hides when it becomes false.
 */
using UnityEngine;

namespace Gamestrap
{
    public class GameplayUI : MonoBehaviour
    {
        public GameObject pausePanel;
        private bool pause = false;

        public bool Pause
        {
            get { return pause; }
            set
            {
                pause = value;
                if (pause)
                {
                    // The Animator is looked up on every set, so pausePanel must carry one.
                    pausePanel.GetComponent<Animator>().SetBool("Visible",true);
                }
                else
                {
                    pausePanel.GetComponent<Animator>().SetBool("Visible", false);
                }


            }
        }
        
    }
}
