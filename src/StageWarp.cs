/*
 * Pairs a warp point with its destination; HiderWarpBehavior moves players to sisterObj's
 * position.
 */
using InPlainSight.Entity;
using UnityEngine;

public class StageWarp : MonoBehaviour
{
    public StageWarp sisterObj;

    Collider _playerCollision;
}
