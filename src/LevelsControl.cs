/*
 * A MonoBehaviour with no members, so attaching it adds nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelsControl : MonoBehaviour
{

}
