/*
 * Polls the game controller every frame for the hour type and weather. When either differs from
 * the last applied pair, it switches fog, leaf particles, KomorebiView, street lamps, thunder
 * flash and background colours to match. Hour types 0 and 1 both get the morning set, 2 gets
 * evening and 3 gets night. CloudyMask_Set and the stored pair are updated for any value.
 */
using System.Collections.Generic;
using UnityEngine;

public class StreetEffectView : MonoBehaviour {
    public List<ParticleSystem> FogObj = new List<ParticleSystem>();
    public ParticleSystem ReafParticle;
    public KomorebiView KomorebiView;
    public Street_BackGroundView BackGroundView;
    public RainScript RainScript;
    public StreetTunderFlashView TunderFlashView;
    public StreetLampView StreetLampView;

    /// <summary>
    /// These hold the last applied values. Both start at 0, so if the first reading is hour 0 with
    /// weather 0, no effect is applied until one of them changes.
    /// </summary>
    public int NowHourType = 0;
    public int NowWeather = 0;

    // Use this for initialization
    void Start () {
        foreach(ParticleSystem fog in FogObj){
            fog.Stop();
        }
	}
	
	// Update is called once per frame
	void Update () {
        ChangeAppearance();
	}

    public void ChangeAppearance(){
        int newHourType = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.HourType;
        int newWeather = SingletonMonoBehaviour<TestGameController>.Instance.Data.Weather;
        if (NowHourType != newHourType || NowWeather != newWeather){
            if (newHourType == 0)
            {
                Effect_Morning(newWeather);
            }
            else if (newHourType == 1){
                Effect_Morning(newWeather);
            }
            else if (newHourType == 2){
                Effect_Evening(newWeather);
            }
            else if (newHourType == 3){
                Effect_Night(newWeather);
            }
            BackGroundView.CloudyMask_Set(newHourType, newWeather);
            NowHourType = newHourType;
            NowWeather = newWeather;
        }
    }

    public void Effect_Morning(int weather)
    {
        foreach (ParticleSystem fog in FogObj)
        {
            fog.Stop();
        }

        // Weathers 0 and 3 show the leaves and KomorebiView, while 1 and 2 hide them; any other
        // value leaves both as they were.
        if (weather == 0 || weather == 3){
            ReafParticle.Play();
            KomorebiView.Show();
        }
        else if(weather == 1 || weather == 2){
            ReafParticle.Stop();
            KomorebiView.Hide();
        }
        if (StreetLampView.DisplayFlag)
        {
            StreetLampView.Hide();
        }
        // Thunder flashing is switched on only for weather 2.
        TunderFlashView.FlashFlagChange(weather == 2);

        BackGroundView.Color_Morning();

        if (weather == 3){
            // Particle modules write straight through to the system, so editing this local changes
            // ReafParticle. Weather 3 gives every leaf a constant x force of -5; other weathers
            // give a random force between -1.5 and 1.5.
            ParticleSystem.ForceOverLifetimeModule force = ReafParticle.forceOverLifetime;
            force.x = new ParticleSystem.MinMaxCurve(-5, -5);
        }
        else{
            ParticleSystem.ForceOverLifetimeModule force = ReafParticle.forceOverLifetime;
            force.x = new ParticleSystem.MinMaxCurve(-1.5f, 1.5f);
        }

        ParticleSystem.MainModule main = ReafParticle.main;
        main.startColor = new ParticleSystem.MinMaxGradient(new Color(0.6f, 0.6f, 0.6f, 1f));
    }

    public void Effect_Evening(int weather)
    {
        foreach (ParticleSystem fog in FogObj)
        {
            fog.Stop();
        }

        if (StreetLampView.DisplayFlag)
        {
            StreetLampView.Hide();
        }
        KomorebiView.Hide();

        TunderFlashView.FlashFlagChange(weather == 2);


        BackGroundView.Color_Evening();

        if (weather == 3)
        {
            ParticleSystem.ForceOverLifetimeModule force = ReafParticle.forceOverLifetime;
            force.x = new ParticleSystem.MinMaxCurve(-5, -5);
        }
        else
        {
            ParticleSystem.ForceOverLifetimeModule force = ReafParticle.forceOverLifetime;
            force.x = new ParticleSystem.MinMaxCurve(-1.5f, 1.5f);
        }

        ParticleSystem.MainModule main = ReafParticle.main;
        main.startColor = new ParticleSystem.MinMaxGradient(new Color(0.65f, 0.35f, 0f, 1f));
    }

    public void Effect_Night(int weather)
    {
        // Each fog starts 0.5 faster than the one before it. With three fogs, weather 0 gives
        // speeds 0.8, 1.3 and 1.8 with a 15 s lifetime, and weather 3 gives 4.5, 5.0 and 5.5 with
        // 3 s.
        float startspeed = 0.8f;
        float lifetime = 15f;
        if(weather == 3){
            startspeed = 4.5f;
            lifetime = 3f;
        }

        foreach (ParticleSystem fog in FogObj){
            ParticleSystem.MainModule main = fog.main;
            main.startSpeed = new ParticleSystem.MinMaxCurve(startspeed);
            main.startLifetime = new ParticleSystem.MinMaxCurve(lifetime);
            startspeed += 0.5f;
            fog.Play();
        }

        // Show is called only when DisplayFlag says the lamps are not already displayed.
        if (!StreetLampView.DisplayFlag)
        {
            StreetLampView.Show();
        }
        KomorebiView.Hide();

        TunderFlashView.FlashFlagChange(weather == 2);

        BackGroundView.Color_Night();

        ReafParticle.Stop();
    }
}
