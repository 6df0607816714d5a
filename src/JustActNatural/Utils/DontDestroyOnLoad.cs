/*
 * Keeps this object alive across scene loads, starting from Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JustActNatural.Utils
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(this);
        }
    }
}
