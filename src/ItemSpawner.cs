/*
 * Spawns one networked item at this spawner's position on the server and tracks when it is gone.
 * FixedUpdate sees that the item has been destroyed and starts a single delay coroutine. The
 * coroutine marks the spawner available again after respawnDelay seconds. SpawnItem itself checks
 * only that no item is active, not isAvailable.
 */
using Photon.Bolt;
using InPlainSight.Entity;
using System.Collections;
using UnityEngine;

public class ItemSpawner : MonoBehaviour
{
    public float respawnDelay = 10;
    public GameObject myZone;

    public bool isAvailable;
    public BoltEntity activeItem;

    /// <summary>
    /// Keeps the delay coroutine from starting again on each physics step while the item is
    /// missing.
    /// </summary>
    private bool _startDelayOnce = false;

    void Start()
    {
        isAvailable = true;
    }

    void FixedUpdate()
    {
        if (!isAvailable && activeItem == null)
        {
            if (!_startDelayOnce)
            {
                // Started by name, so renaming AvailabilityDelay stops it without a compile error.
                StartCoroutine("AvailabilityDelay");
                _startDelayOnce = true;
            }
        }
    }

    public BoltEntity SpawnItem()
    {
        if (!BoltNetwork.IsServer) return null;

        if (activeItem != null) return null;
        var token = new TokenItemSpawn();

        token.itemID = 0;
        activeItem = BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Item, token, this.transform.position, Quaternion.identity);
        // The item gets a reference back to this spawner.
        activeItem.GetComponent<ItemEntity>().spawner = this;
        isAvailable = false;
        return activeItem;
    }

    /// <summary>
    /// Makes the spawner able to spawn a new item after a short delay.
    /// </summary>
    IEnumerator AvailabilityDelay()
    {
        yield return new WaitForSeconds(respawnDelay);
        isAvailable = true;
        _startDelayOnce = false;
    }
}
