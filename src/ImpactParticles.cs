/*
 * Plays a particle system and turns the object to face away from a hit point, tilted 12 degrees
 * further about z.
 */
using UnityEngine;

public class ImpactParticles : MonoBehaviour
{
    public ParticleSystem ImpactParticle;

    public void PlayParticleTowards(Vector3 hitPoint)
    {
        ImpactParticle.Play();
        transform.right = -(hitPoint - transform.position);

        Vector3 rot = transform.localRotation.eulerAngles;
        transform.localRotation = Quaternion.Euler(rot.x, rot.y, rot.z - 12);
    }
}
