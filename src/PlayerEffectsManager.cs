/*
 * Creates a cooling flash with post-processing. ChangeColorTemperature sets the color grading
 * temperature to -100, and Update adds 0.2 per frame while it is below zero. The temperature
 * returns to about zero after 500 frames, so the duration depends on frame rate.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PlayerEffectsManager : MonoBehaviour
{

    private ColorGrading colorGradingLayer;
    public PostProcessVolume volume;
    public GameObject cloudBurstPS;

    void Start()
    {
        // colorGradingLayer stays unset until this runs.
        volume.profile.TryGetSettings(out colorGradingLayer);
    }

    void Update()
    {
        if (colorGradingLayer.temperature.value < 0)
        {
            colorGradingLayer.temperature.value = colorGradingLayer.temperature.value + 0.2f;
        }
    }

    public void ChangeColorTemperature()
    {
        colorGradingLayer.temperature.value = -100;
    }
}
