/*
 * Fades a set of light sprites in over 3 seconds and out over 2 seconds. Start copies each
 * sprite's authored alpha into Alpha, index-aligned with Lights, and zeroes the sprite's alpha;
 * Show then scales back up to those stored values. ShowFlag flips as soon as a fade starts, so
 * repeated Show or Hide calls are ignored until the opposite one runs. Setting flag makes the next
 * Update call Show.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class KomorebiView : MonoBehaviour {
    public List<SpriteRenderer> Lights = new List<SpriteRenderer>();
    public List<float> Alpha = new List<float>();

    public bool ShowFlag = false;

    public bool flag = false;

	// Use this for initialization
	void Start () {
        Alpha = new List<float>();
        foreach (SpriteRenderer s in Lights)
        {
            Color cash = new Color(s.color.r, s.color.g, s.color.b, 0);
            // The alpha has to be stored before it is zeroed below, because Show has no other
            // record of the target value.
            Alpha.Add(s.color.a);
            s.color = cash;
        }
        ShowFlag = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(flag){
            flag = false;
            Show();
        }
	}

    public void Show(){
        if(ShowFlag == false){
            float effecttime = 3.0f;
            for (int i = 0; i < Lights.Count; i++)
            {
                // The loop index is copied so that each per-frame closure keeps its own light.
                int sub = i;
                float alpha = Alpha[sub];
                Color color = Lights[sub].color;

                float timer = 0;
                this.UpdateAsObservable()
                .Select(_ => Time.deltaTime)
                .Scan((a, b) => a + b)
                .TakeWhile(t => t <= effecttime)
                .Subscribe(t2 =>
                {
                    timer = t2;
                    // The fade-in is a linear ramp: with a stored alpha of 0.8, p is 0.5 at 1.5 s
                    // and the light shows 0.4.
                    float p = t2 / effecttime;
                    Lights[sub].color = new Color(color.r, color.g, color.b, alpha * p);
                }, () =>
                {
                    // The last emitted frame stops short of 3 s, so completion sets the exact
                    // stored alpha.
                    Lights[sub].color = new Color(color.r, color.g, color.b, alpha);
                })
                .AddTo(this.gameObject);
            }

                ShowFlag = true;
            
        }
    }

    public void Hide(){
        if(ShowFlag == true)
        {
            float effecttime = 2.0f;
            for (int i = 0; i < Lights.Count; i++)
            {
                int sub = i;
                // Hide fades from whatever alpha the light has at the moment it is called, not
                // from the stored alpha.
                Color color = Lights[sub].color;
                float timer = 0;
                this.UpdateAsObservable()
                .Select(_ => Time.deltaTime)
                .Scan((a, b) => a + b)
                .TakeWhile(t => t <= effecttime)
                .Subscribe(t2 =>
                {
                    timer = t2;
                    float p = 1 - (t2 / effecttime);
                    Lights[sub].color = new Color(color.r, color.g, color.b, color.a * p);
                }, () =>
                {
                    Lights[sub].color = new Color(color.r, color.g, color.b, 0);
                })
                .AddTo(this.gameObject);
            }
            ShowFlag = false;

        }
    }
}
