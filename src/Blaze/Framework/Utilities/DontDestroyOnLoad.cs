/*
 * Keeps whatever GameObject it is attached to alive across scene loads, from Awake.
 */
using UnityEngine;

namespace Blaze.Framework.Utilities
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
