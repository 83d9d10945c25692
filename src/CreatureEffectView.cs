/*
 * Each frame, keeps Particle in step with BaseObj's own active flag, stopping it while BaseObj is
 * inactive and restarting it once active.
 */
using UnityEngine;

public class CreatureEffectView : MonoBehaviour
{
    public GameObject BaseObj;
    public ParticleSystem Particle;

    void Update()
    {
        if (!BaseObj.activeSelf)
        {
            if (Particle.isPlaying)
            {
                Particle.Stop();
            }
            return;
        }
        else
        {
            if (Particle.isStopped)
            {
                Particle.Play();
            }
        }
    }
}
