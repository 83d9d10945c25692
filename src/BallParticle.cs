/*
 * Emits a burst of particles sized by a score's magnitude, red for negative scores and blue
 * otherwise; GoodBad runs SetParticle through a SingleTask and passes completion on to the
 * caller's callback.
 */
using UnityEngine;

public class BallParticle : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    public void GoodBad(GameObject target, int point, Vector3 goalposition, System.Action onEnded)
    {
        // A point of -5 gives 5 particles, used as both emission rate and particle cap.
        int goodBadPoint = Mathf.Abs(point);
        var task = new SingleTask();
        task.Add(ended => SetParticle(goodBadPoint, point, ended));
        task.Play(() =>
            {
                onEnded();
            });
    }

    void SetParticle(int goodBadPoint, int point, System.Action onEnded)
    {
        var particle = GetComponent<ParticleSystem>();
        
        var emission = particle.emission;
        emission.rateOverTime = goodBadPoint;

        var material = GetComponent<Renderer>().material;
        material.color = point < 0 ? new Color(0.75f, 0.0f, 0.02f) : new Color(0.36f, 0.5f, 0.84f);

        var main = particle.main;
        main.maxParticles = goodBadPoint;
        main.startRotation3D = true;
        main.startRotationY = point < 0 ? new ParticleSystem.MinMaxCurve(Mathf.PI * -1, Mathf.PI * -1) : 0;
        // Negative scores get a Z start rotation between about 170 and 190 degrees.
        main.startRotationZ = point < 0 ? new ParticleSystem.MinMaxCurve(2.9670596f, 3.3161256f) : 0;

        particle.Play();
        particle.Emit(goodBadPoint);

        // Completion is signalled right after emitting, not when the particles die out.
        onEnded();
    }
}
