/*
 * Starts this object's Animator after a random delay of 0 to 3 seconds. The Animator is disabled
 * in Start and re-enabled once an elapsed-time timer passes the delay, so lamps in a scene start
 * out of step.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class LampView : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        var anim = GetComponent<Animator>();
        anim.enabled = false;
        float effecttime = Random.value * 3f;

        //時間差でアニメーション開始
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 =>
            {

            }, () => { anim.enabled = true; })
            .AddTo(this.gameObject);
    }
}
