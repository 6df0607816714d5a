using UnityEngine;
using UnityEngine.UI;

public class HittedObject : MonoBehaviour
{public float startHealth = 100f;
    float health;
    public Image healthBar;
    // Start is called before the first frame update
    void Start()
    {
        health = startHealth;
    }

    // Update is called once per frame
    void Update()
    {
        
    }public void TakeDamage(float amount)
    {
        health -= amount;
        // Overkill makes the ratio negative; Image clamps fillAmount to 0–1.
        healthBar.fillAmount = health / startHealth;
        if (health <= 0f)
        {
            // Destroy happens at end of frame, so more damage in this frame still runs.
            Destroy(gameObject);
        }
    }
}
