/*
 * Moves the object along its local forward axis at 25 units per second and destroys it after 10
 * seconds, so it travels at most about 250 units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcicleItem : MonoBehaviour
{
    public Photon.Bolt.BoltEntity ownerEntity;
    private int _projectileSpeed = 25;
    private void Start()
    {
        StartCoroutine("KillAfterTime");
    }

    private void Update()
    {
        transform.Translate(Vector3.forward * _projectileSpeed * Time.deltaTime);
    }

    IEnumerator KillAfterTime()
    {
        yield return new WaitForSeconds(10.0f);
        Destroy(gameObject);
    }
}
