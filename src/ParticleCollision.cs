/*
 * Puts out fires hit by this particle system. On each collision with another object it reads the
 * collision events and calls Extinguish on every struck collider that carries an
 * ExtinguishableFire.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollision : MonoBehaviour
{
    private ParticleSystem m_ParticleSystem;
    /// <summary>
    /// A reused buffer that GetCollisionEvents refills on each call, so no new list is made per
    /// collision.
    /// </summary>
    List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

    void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    void OnParticleCollision(GameObject other)
    {
        int numCollisionEvents = ParticlePhysicsExtensions.GetCollisionEvents(m_ParticleSystem, other, m_CollisionEvents);

        for (int i = 0; i < numCollisionEvents; i++)
        {
            ExtinguishableFire fire = m_CollisionEvents[i].colliderComponent.GetComponent<ExtinguishableFire>();

            if (fire != null)
            {
                fire.Extinguish();
            }
        }

    }
}
