/*
 * Darkens the particles of this object's system as they get close to relativeCamera, and removes
 * any particle whose faded value reaches zero.
 */
using UnityEngine;

[System.Serializable]
public class Fog : MonoBehaviour
{
    public Transform relativeCamera;
    public float startFadeDistance = 5;

    public void Start()
    {

    }

    public void Update()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();

        // At most 1000 particles are read, changed and written back each frame.
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];

        int particleCount = ps.GetParticles(particles);

        for (int i = 0; i < particleCount; i++)
        {
            ParticleSystem.Particle particle = particles[i];

            float dist = Vector3.Distance(particle.position, relativeCamera.position);
            if (dist < startFadeDistance)
            {
                // Brightness scales with distance, e.g. half the fade distance gives half the red
                // value of the system's start colour.
                float fadeColorValue = Mathf.Lerp(0, ps.startColor.r, dist / startFadeDistance);
                // A value of zero, at distance zero or with a black start colour, ends the
                // particle by setting its lifetime to zero.
                if (fadeColorValue == 0)
                    particle.lifetime = 0;
                else
                    particle.color = new Color(fadeColorValue, fadeColorValue, fadeColorValue, particle.color.a / 255f);
            }

            // Particle is a struct, so the changed copy must be stored back before SetParticles.
            particles[i] = particle;
        }

        ps.SetParticles(particles, particleCount);
    }
}
