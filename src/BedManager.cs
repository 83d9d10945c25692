/*
 * Swaps which of two bed-cover sprites is active after a short delay, then runs a callback. Each
 * method sums frame time through a UniRx stream and makes the swap when that stream completes. The
 * subscription is tied to this object, so destroying it first drops both the swap and the
 * callback.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class BedManager : SingletonMonoBehaviour<BedManager>
{
    [SerializeField] private SpriteRenderer bedCoverIn;
    [SerializeField] private SpriteRenderer bedCoverOut;

    public void ToBedCoverIn(System.Action onEnded, float time = 0.5f)
    {
        float effecttime = time;
        float timer = 0;
        // Scan sums Time.deltaTime each frame, and TakeWhile completes on the first frame whose
        // sum passes time; at 60 fps a 0.5 s wait ends around the 31st frame. onEnded must not be
        // null, since it is invoked directly.
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 =>
            {
                timer = t2;
            }, () =>
            {
                bedCoverIn.gameObject.SetActive(true);
                bedCoverOut.gameObject.SetActive(false);

                onEnded.Invoke();
            })
            .AddTo(this.gameObject);
    }

    public void ToBedCoverOut(System.Action onEnded)
    {
        float effecttime = 0.5f;
        float timer = 0;
        this.UpdateAsObservable()
            .Select(_ => Time.deltaTime)
            .Scan((a, b) => a + b)
            .TakeWhile(t => t <= effecttime)
            .Subscribe(t2 =>
            {
                timer = t2;
            }, () =>
            {
                bedCoverIn.gameObject.SetActive(false);
                bedCoverOut.gameObject.SetActive(true);

                onEnded.Invoke();
            })
            .AddTo(this.gameObject);
    }
}
