/*
 * Replays gutter smoke on timers: the first system every 30 seconds, and the optional second every
 * 20, both starting 15 seconds in.
 */
using UnityEngine;

public class SushiCityBehavior : MonoBehaviour
{
    public ParticleSystem smokePS;
    public ParticleSystem secondSmokePS;

    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("StartGutterSmoke", 15f, 30f);
        if(secondSmokePS != null)
        {
            InvokeRepeating("StartSecondGutterSmoke", 15f, 20f);
        }
    }

    void StartGutterSmoke()
    {
        smokePS.Play();
    }

    void StartSecondGutterSmoke()
    {
        secondSmokePS.Play();
    }
}
