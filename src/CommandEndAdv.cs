/*
 * Scene step that plays a sound effect and then waits about one second of frame time before
 * finishing, with the two parts added as separate SingleTask steps.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class CommandEndAdv : AdventureCommand
{
    public CommandEndAdv()
    {

    }

    public CommandEndAdv(AdventureMasterData.Param param)
    {

    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            // The sound is started and this part ends at once, without waiting for the sound to
            // finish.
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("CGM3_Funny_Negative_Feedback_01_3", 0f, 1f);
            ended.Invoke();
        });
        task.Add((ended) =>
        {
            float effecttime = 1f;

            // Frame deltas are summed with Scan, and TakeWhile completes the stream on the first
            // total above one second, about 61 frames at 60 fps; only that completion ends the
            // step.
            SingletonMonoBehaviour<AdventureManager>.Instance.gameObject.UpdateAsObservable()
                .Select(_ => Time.deltaTime)
                .Scan((a, b) => a + b)
                .TakeWhile(t => t <= effecttime)
                .Subscribe(
                    t2 =>
                    {

                    },
                    ()=> 
                    {
                        ended.Invoke();
                    }
                ).AddTo(SingletonMonoBehaviour<AdventureManager>.Instance.gameObject);

        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });


    }
}
