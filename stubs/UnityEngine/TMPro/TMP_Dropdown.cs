/*
 * Stand-in for TextMeshPro's TMP_Dropdown: the index of the chosen option, set by the player's
 * choose command.
 */
using UnityEngine;

namespace TMPro
{
    public class TMP_Dropdown : MonoBehaviour
    {
        public int value { get; set; }
    }
}
