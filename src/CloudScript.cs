/*
 * Moves a cloud sprite across the screen to x = 13 with iTween, and fades it out for weather
 * values other than 0 and 3. Update reads the shared weather value every frame. While moveflag is
 * set it starts a new tween through DefaultMove and resets elapsedTime, and otherwise it adds the
 * frame time to elapsedTime. A change of weather sets moveflag again, so the next frame restarts
 * the tween with a duration adjusted by the time already spent. MoveFinish puts the cloud back at
 * its start and sets moveflag so the drift repeats; FadeFinish resets position and color but
 * leaves moveflag false.
 */
using UnityEngine;

public class CloudScript : MonoBehaviour
{
    //初期移動スピード
    [SerializeField]
    private float defaultSpeed;
    //突風の移動スピード
    [SerializeField]
    private float fastSpeed;

    //weatherが変わったときにTrueにする
    private bool moveflag = true;

    //初期位置
    private Vector3 defaultPos;

    /// <summary>
    /// Weather value seen when the current tween was started; compared every frame to detect a
    /// change.
    /// </summary>
    private int preWeather;

    /// <summary>
    /// Seconds since the current tween started; it grows only while moveflag is false.
    /// </summary>
    private float elapsedTime;
    // Use this for initialization
    void Start()
    {
        // Start position recorded once; both finish callbacks return the cloud here.
        defaultPos = this.gameObject.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        int newWeather = SingletonMonoBehaviour<TestGameController>.Instance.Data.Weather;
        // moveflag starts true, so the first frame always starts a tween.
        if (moveflag)
        {
            DefaultMove();
            preWeather = newWeather;
            elapsedTime = 0;
        }
        else
        {
            elapsedTime += Time.deltaTime;
        }

        // Checked after the branch above, so a change found here restarts the tween on the
        // following frame.
        if (preWeather != newWeather)
        {
            moveflag = true;
        }
    }

    public void DefaultMove()
    {
        float moveSpeed = 0;
        switch (SingletonMonoBehaviour<TestGameController>.Instance.Data.Weather)
        {
            //晴れ
            case 0:
                //突風->晴れ時かつ
                if(elapsedTime != 0 && preWeather == 3)
                {
                    // Takes the share of the gust run already spent off the normal duration. With
                    // defaultSpeed 20, fastSpeed 5 and 2 seconds elapsed: 20 - (2 / 5) * 20 = 12
                    // seconds.
                    moveSpeed = defaultSpeed - ((elapsedTime / fastSpeed) * defaultSpeed);
                }
                //晴れ同志
                else if (elapsedTime != 0 && preWeather == 0)
                {
                    // Subtracts the elapsed seconds directly from the normal duration.
                    moveSpeed = defaultSpeed - elapsedTime;
                }
                //その他
                else
                {
                    moveSpeed = defaultSpeed;
                }

                // Stops any running tween on this object so the new one replaces it rather than
                // running alongside it.
                iTween.Stop(this.gameObject);

                // The duration comes from moveSpeed; MoveValue receives the interpolated x each
                // frame and MoveFinish runs at the end.
                iTween.ValueTo(this.gameObject, iTween.Hash(
                    "from", this.gameObject.transform.position.x,
                    "to", 13f,
                    "time", moveSpeed,
                    "onupdate", "MoveValue",
                     "oncomplete", "MoveFinish",
                    "name", "default"
                    ));
                break;
            //突風
            case 3:
                //晴れ->突風
                if(elapsedTime != 0 && preWeather == 0)
                {
                    // Mirror of the clear-weather case. With fastSpeed 5, defaultSpeed 20 and 4
                    // seconds elapsed: 5 - (4 / 20) * 5 = 4 seconds.
                    moveSpeed = fastSpeed - ((elapsedTime / defaultSpeed) * fastSpeed);
                }
                //突風同志
                else if (elapsedTime != 0 && preWeather == 3)
                {
                    moveSpeed = fastSpeed - elapsedTime;
                }
                else
                {
                    moveSpeed = fastSpeed;
                }
                iTween.Stop(this.gameObject);

                iTween.ValueTo(this.gameObject, iTween.Hash(
                    "from", this.gameObject.transform.position.x,
                    "to", 13f,
                    "time", moveSpeed,
                    "onupdate", "MoveValue",
                     "oncomplete", "MoveFinish",
                    "name", "fast"
                    ));
                break;
            // Any weather other than 0 or 3 fades the alpha to 0 over 1.5 seconds instead of
            // moving the cloud.
            default:
                Color oldColor = this.GetComponent<SpriteRenderer>().color;
                iTween.Stop(this.gameObject);

                iTween.ValueTo(this.gameObject, iTween.Hash(
                    "from", oldColor.a,
                    "to", 0f,
                    "time", 1.5f,
                    "onupdate", "AlphaValue",
                     "oncomplete", "FadeFinish",
                    "name", "fade"
                    ));
                break;
        }

        // Cleared so that Update starts only one tween per weather change or finished drift.
        moveflag = false;
    }

    /// <summary>
    /// Only x changes; y and z keep their current values.
    /// </summary>
    public void MoveValue(float value)
    {
        Vector3 oldPos = this.gameObject.transform.position;
        this.gameObject.transform.position = new Vector3(value, oldPos.y, oldPos.z);
    }
    public void AlphaValue(float value)
    {
        Color oldColor = this.GetComponent<SpriteRenderer>().color;
        this.GetComponent<SpriteRenderer>().color = new Color(oldColor.r, oldColor.g, oldColor.b, value);
    }
    /// <summary>
    /// Completion of a drift: back to the start at full alpha, and moveflag makes the next frame
    /// start another drift.
    /// </summary>
    public void MoveFinish()
    {
        elapsedTime = 0;
        moveflag = true;
        this.gameObject.transform.position = defaultPos;
        Color oldColor = this.GetComponent<SpriteRenderer>().color;
        this.GetComponent<SpriteRenderer>().color = new Color(oldColor.r, oldColor.g, oldColor.b, 1f);
    }
    public void FadeFinish()
    {
        elapsedTime = 0;
        this.gameObject.transform.position = defaultPos;
        // Color is reset to opaque white, so the cloud is visible again at its start position, but
        // it does not move until moveflag is set by a weather change.
        this.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
    }
}
