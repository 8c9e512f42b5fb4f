/*
 * A Shadow effect registered under the Gamestrap UI component menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Gamestrap
{
    [AddComponentMenu("UI/Gamestrap UI/Shadow")]
    public class ShadowEffect : Shadow
    {


    }
}
