/*
 * Every goose broadcasts its position and object through the static LocalGooseHonk event once per
 * second, starting one second after Start, in any scene other than U_MainMenu. Listeners such as
 * BreadAction decide from the position whether to warn.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using InPlainSight.Entity;

public class GooseHonk : MonoBehaviour
{
    public delegate void GooseHonkEvent(Vector3 _currentLocation, GameObject _goose);
    public static event GooseHonkEvent LocalGooseHonk;
    void Start()
    {
        if(SceneManager.GetActiveScene().name != "U_MainMenu")
        {
            InvokeRepeating("Honk", 1, 1);

        }
       
    }



    void Honk() 
    {
        // Without subscribers the event is null, so the call is skipped.
        if(LocalGooseHonk != null)
        {
            LocalGooseHonk.Invoke(transform.position, gameObject);
        }

        
    }
}
