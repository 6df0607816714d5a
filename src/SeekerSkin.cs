/*
 * Sets up a seeker skin when it starts. If the skin has a walking sound, it gives that clip to the
 * parent movement controller. On stages with seekerInMiddle set, a large skin's particle system is
 * reset to unit scale.
 */
using JustActNatural.Core;
using UnityEngine;
using InPlainSight.Entity;

public class SeekerSkin : MonoBehaviour
{
    public GameObject rotationObject;
    public GameObject aimBeam;
    public AudioClip shootSFX;
    public GameObject smokeBurstPS;
    public GameObject myParticleSystem;
    public GameObject fireBeam;
    public bool isLarge = false;
    public Animator myAnim;
    public AudioClip walkingSFX;

    public string SeekerID;

    void Start()
    {
        if (walkingSFX != null)
        {
            // When walkingSFX is unset, the parent WatcherMovementController keeps its own clip.
            GetComponentInParent<WatcherMovementController>().movementAudioSource.clip = walkingSFX;
        }

        if (StageManager.Instance.seekerInMiddle && isLarge == true && myParticleSystem != null)
        {
            myParticleSystem.transform.localScale = Vector3.one;
        }
    }
}
