/*
 * Moves an object toward a target point after Launch and destroys it within 2 units of the target
 * or after 5 seconds, whichever comes first.
 */
using Photon.Bolt;
using System.Collections;
using UnityEngine;

public class LaunchableItem : MonoBehaviour
{
    public float projectileSpeed = 20;

    private bool _isLaunched = false;
    private Vector3 _targetPos;

    public void Launch(Vector3 _target)
    {
        Debug.Log("ITEM LAUNCHED");
        _targetPos = _target;
        _isLaunched = true;
        StartCoroutine("KillAfterTime");
    }

    void Update()
    {
        if (_isLaunched)
        {
            // The speed is in units per second. At 20 with a 0.02 s frame, the object moves 0.4
            // units.
            var step =  projectileSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, _targetPos, step);

            // The object is destroyed once within 2 units, so it never reaches the exact target
            // point.
            if(Vector3.Distance(transform.position, _targetPos) < 2)
            {
                Debug.Log("ITEM DESTROYED");
                Destroy(this.gameObject);
            }
        }
    }

    IEnumerator KillAfterTime()
    {
        yield return new WaitForSeconds(5);
        Destroy(this.gameObject);
    }
}
