/*
 * Plays random lightning while the weather is rain. CheckWeather runs at Start and whenever the
 * observed weather value changes. For rain it starts a self-rescheduling timer; for other weather
 * it cancels the timer. Each cycle waits a random 5 to 7.1 s, then may fire a Thunder or Lightning
 * trigger.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Linq;

public class ThunderScript : MonoBehaviour
{
    //エフェクト発生の待ち時間
    public float effectWaitTime;

    //イナズマアニメーター
    [SerializeField]
    private Animator thunderAnim;

    //アップデートで実行されている処理の解除用
    private SingleAssignmentDisposable disposable = new SingleAssignmentDisposable();

    // Use this for initialization
    void Start()
    {
        //天候チェック
        CheckWeather();

        //天候UpdateEvery
        this.gameObject.ObserveEveryValueChanged(_ => TestGameController.Instance.Data.Weather)
                       .Subscribe(x =>
                       {
                           //現在の天候値を獲得
                           CheckWeather();
                       }).AddTo(this.gameObject);

    }

    // Update is called once per frame
    void Update()
    {

    }

    //渡された値でチェックする
    void CheckWeather()
    {
        var weather = TestGameController.Instance.Data.Weather;
        switch (weather)
        {
            case (int)WEATHER.RAIN:
                ThunderPlay();
                break;
            default:
                ThunderStop();
                break;
        }
    }

    private void ThunderPlay()
    {
        SetThunderEffect();
    }

    //一定区間ごとにランダムでエフェクトを発生させる
    private void SetThunderEffect()
    {
        // The float overload of Random.Range includes both ends. The field is public, so it shows
        // the current cycle's wait.
        effectWaitTime = UnityEngine.Random.Range(5f, 7.1f);

        // SingleAssignmentDisposable accepts only one assignment. The old one is disposed to
        // cancel any pending timer, and a new one replaces it. This keeps repeated rain checks
        // from running parallel timers.
        disposable.Dispose();
        disposable = new SingleAssignmentDisposable();

        disposable.Disposable =
            this.UpdateAsObservable()
                          .Select(_ => Time.deltaTime)
                          .Scan((a, b) => a + b)//指定時間になるまで加算
                          .TakeWhile(t => t <= effectWaitTime)//指定時間ストッパー
                          .Subscribe(t2 => { }, () =>
                          {
                              // The int overload returns 0 to 4. Values 0 to 2 fire Thunder (three
                              // chances in five), 4 fires Lightning, and 3 fires nothing.
                              var random = UnityEngine.Random.Range(0, 5);
                              if (random <= 2)
                              {
                                  //光演出
                                  thunderAnim.SetTrigger("Thunder");
                              }
                              else if (random == 4)
                              {
                                  //旗演出
                                  thunderAnim.SetTrigger("Lightning");
                              }
                              // Rescheduling from the completion callback builds the loop;
                              // ThunderStop ends it by disposing the new timer.
                              SetThunderEffect();
                          }).AddTo(this.gameObject);
    }

    //Updateの処理を解除
    void ThunderStop()
    {
        // SetThunderEffect always creates a fresh disposable, so rain returning later restarts the
        // loop.
        disposable.Dispose();
    }

    //通常稲妻SE
    private void PlaySe()
    {
        // The int overload excludes 3, so each of the three clips is picked with equal chance.
        var random = UnityEngine.Random.Range(0, 3);
        if (random == 0)
        {
            AudioManager.Instance.PlaySE("se_thunder01");
        }
        else if (random == 1)
        {
            AudioManager.Instance.PlaySE("se_thunder04");
        }
        else if (random == 2)
        {
            AudioManager.Instance.PlaySE("se_thunder05");
        }
    }

    //強い稲妻SE
    public void PlaySe_Strong()
    {
        AudioManager.Instance.PlaySE("se_lightning01");
    }
}
