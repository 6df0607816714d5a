// Stand-in for the particle pack's ExtinguishableFire (global namespace): a fire that water puts out.
using UnityEngine;

public class ExtinguishableFire : MonoBehaviour
{
    public void Extinguish()
    {
        foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(false))
        {
            system.Stop();
        }
        enabled = false;
    }
}
