/*
 * Drives the rain particles and the rain sound from the shared weather value. Start applies the
 * current weather, then a UniRx value-change observer calls CheckWeather again each time the value
 * changes. Weather 1 or 2 ramps the emission rate from 0 to 90 over 4 seconds, and any other value
 * ramps it from 90 to 0 and then stops the particle system. The sound starts on the first frame
 * the rate reaches count and stops on the first frame it falls below count.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class RainScript : MonoBehaviour
{
    [SerializeField]
    private float count;
    [SerializeField]
    private ParticleSystem particleSystem;

	// Use this for initialization
	void Start ()
    {
        CheckWeather();
        // weather変更時点のみ発行
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.Weather)
            .Subscribe(x =>
            {
                CheckWeather();
            }).AddTo(this.gameObject);
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    private void CheckWeather()
    {
        switch (SingletonMonoBehaviour<TestGameController>.Instance.Data.Weather)
        {
            //雨
            case 1:
            case 2:
                EffectStart();
                break;
            default:
                EffectStop();
                break;
        }
    }

    private void EffectStart()
    {
        this.gameObject.SetActive(true);
        // Played again, as the last clearing stopped it.
        particleSystem.Play();

        //パーティクル数が規定値になったら音再生
        this.UpdateAsObservable().Where(_ => particleSystem.emission.rateOverTime.constant >= count).First()
            .Subscribe(_ =>
            {
                // First ends the subscription after one match, so each EffectStart queues one play
                // of the sound. The check reads the constant rate that ParticleValue writes.
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySpecialSE("se_rain");
            });

        // Always ramps from 0, whatever the current rate is.
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", 0f,
            "to", 90f,
            "time", 4f,
            "onupdate", "ParticleValue"
            ));
    }
    private void EffectStop()
    {
        //パーティクル数が規定値以下になったら音をとめる
        this.UpdateAsObservable().Where(_ => particleSystem.emission.rateOverTime.constant < count).First()
            .Subscribe(_ =>
            {
                // Fires once, when the falling rate first drops below count.
                SingletonMonoBehaviour<AudioManager>.Instance.StopSpecialSE("se_rain");
            });

        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", 90f,
            "to", 0f,
            "time", 4f,
            "onupdate", "ParticleValue",
            "oncomplete", "ParticleDisable"
            ));
    }

    private void ParticleValue(float value)
    {
        // The emission module is a struct handle; assigning through it writes to the particle
        // system.
        ParticleSystem.EmissionModule em = particleSystem.emission;
        em.rateOverTime = value;
    }
    private void ParticleDisable()
    {
        // Runs only when the fade-out tween completes.
        particleSystem.Stop();
    }
}
