/*
 * Plays the walking particle effect while the linked animator's "isWalking" bool is on and stops
 * it when the bool is off, checking every frame in Update.
 */
using UnityEngine;

namespace JustActNatural.Networking
{
    public class NetworkEffectManager : MonoBehaviour
    {

        public NetworkHideSeekAnimator networkPlayerAnim;
        public NetworkLobbyAnimator networkLobbyAnim;
        public ParticleSystem walkingPS;

        void Update()
        {
            // The hide-and-seek animator takes priority; the lobby animator is checked only when
            // no hide-and-seek animator is assigned.
            if (networkPlayerAnim != null)
            {
                if (networkPlayerAnim.myAnimator.GetBool("isWalking"))
                {
                    // Without the isPlaying check, Play would run every frame while walking.
                    if (!walkingPS.isPlaying)
                    {
                        walkingPS.Play();
                    }
                }
                else
                {
                    walkingPS.Stop();
                }
            }
            else if (networkLobbyAnim != null)
            {
                if (networkLobbyAnim.myAnimator.GetBool("isWalking"))
                {
                    if (!walkingPS.isPlaying)
                    {
                        walkingPS.Play();
                    }
                }
                else
                {
                    walkingPS.Stop();
                }
            }
        }
    }
}
