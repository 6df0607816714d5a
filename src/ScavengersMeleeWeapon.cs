/*
 * Holds Inspector references to a weapon's action component and its parent object.
 */
using UnityEngine;

public class ScavengersMeleeWeapon : MonoBehaviour
{
    public HiderScavengersAction _action;
    public GameObject parentGO;
}
