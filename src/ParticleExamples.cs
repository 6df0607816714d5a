/*
 * A serializable entry for one particle effect: its text, prefab, and placement position and
 * rotation.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ParticleExamples
{
    public string title;
    [TextArea]
    public string description;
    public bool isWeaponEffect;
    public GameObject particleSystemGO;
    public Vector3 particlePosition;
    public Vector3 particleRotation;
}
