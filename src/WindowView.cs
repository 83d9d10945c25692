/*
 * Tints the garden sprite by time of day and weather. A UniRx observer polls the shared
 * GameTime.Total and calls CheckTextureColor when it changes, so a weather change alone is applied
 * only at the next time change. CheckTextureColor picks one of four methods by HourType. Each
 * method maps weather 0 or 3 and weather 1 or 2 to a target color and tweens from the current
 * color over 1.5 seconds through GardenColorValue. ChangeTimeZone and ChangeWeather write to the
 * shared data directly.
 */
using UnityEngine;
using UniRx;

public class WindowView : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer gardenTexture;

	// Use this for initialization
	void Start()
    {
        this.gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Total)
            .Subscribe(x =>
            {
                CheckTextureColor();
            }).AddTo(this.gameObject);
    }

    private void CheckTextureColor()
    {
        int timeType = SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.HourType;
        int weatherType = SingletonMonoBehaviour<TestGameController>.Instance.Data.Weather;

        // HourType values outside 0 to 3 start no tween.
        switch (timeType)
        {
            //朝
            case 0:
                ChangeMorningColor(weatherType);
                break;
            case 1:
                ChangeNoonColor(weatherType);
                break;
            case 2:
                ChangeEveningColor(weatherType);
                break;
            case 3:
                ChangeNightColor(weatherType);
                break;
        }
    }

    private void ChangeMorningColor(int weatherType)
    {
        // Weather values other than 0 to 3 keep this white default.
        Color color = new Color(1, 1, 1);
        switch (weatherType)
        {
            //晴れ、風
            case 0:
            case 3:
                color = new Color(1.0f, 1.0f, 1.0f);
                break;
            case 1:
            case 2:
                // Rainy weather dims the garden to 66 percent gray; the noon colors are the same
                // as the morning ones.
                color = new Color(0.66f, 0.66f, 0.66f);
                break;
        }

        // Starts from the sprite's current color so the tint changes smoothly instead of jumping.
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", this.gardenTexture.color,
            "to", color,
            "time", 1.5f,
            "onupdate", "GardenColorValue"
            ));
    }
    private void ChangeNoonColor(int weatherType)
    {
        Color color = new Color(1, 1, 1);
        switch (weatherType)
        {
            //晴れ、風
            case 0:
            case 3:
                color = new Color(1.0f, 1.0f, 1.0f);
                break;
            case 1:
            case 2:
                color = new Color(0.66f, 0.66f, 0.66f);
                break;
        }

        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", this.gardenTexture.color,
            "to", color,
            "time", 1.5f,
            "onupdate", "GardenColorValue"
            ));
    }
    private void ChangeEveningColor(int weatherType)
    {
        Color color = new Color(1, 1, 1);
        switch (weatherType)
        {
            //晴れ、風
            case 0:
            case 3:
                // Clear evening gives an orange tint; rainy evening gives a darker gray.
                color = new Color(0.9f, 0.45f, 0.0f);
                break;
            case 1:
            case 2:
                color = new Color(0.5f, 0.5f, 0.5f);
                break;
        }

        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", this.gardenTexture.color,
            "to", color,
            "time", 1.5f,
            "onupdate", "GardenColorValue"
            ));
    }
    private void ChangeNightColor(int weatherType)
    {
        Color color = new Color(1, 1, 1);
        switch (weatherType)
        {
            //晴れ、風
            case 0:
            case 3:
                // Night uses dark blue, and rainy night uses a darker blue.
                color = new Color(0.0f, 0.1f, 0.5f);
                break;
            case 1:
            case 2:
                color = new Color(0.0f, 0.0f, 0.25f);
                break;
        }

        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", this.gardenTexture.color,
            "to", color,
            "time", 1.5f,
            "onupdate", "GardenColorValue"
            ));
    }

    /// <summary>
    /// Receives each interpolated color from the ValueTo tweens.
    /// </summary>
    public void GardenColorValue(Color color)
    {
        gardenTexture.color = color;
    }
    public void ChangeTexture(string imageName)
    {
        // Assigns whatever sprite AddMasterData returns for the name.
        gardenTexture.sprite = AddMasterData.GetWindowSprite(imageName);
    }
    public void ChangeTimeZone(int timeZone)
    {
        // Zones other than 0 to 3 set the hour to 0.
        int hour = 0;
        //朝-11 昼-14 夕-18 夜-21
        switch (timeZone)
        {
            case 0:
                hour = 11;
                break;
            case 1:
                hour = 14;
                break;
            case 2:
                hour = 18;
                break;
            case 3:
                hour = 21;
                break;
        }

        SingletonMonoBehaviour<TestGameController>.Instance.Data.GameTime.Hour = hour;
    }
    public void ChangeWeather(int weather)
    {
        // Clamps to 0 to 3; for example -1 becomes 0 and 5 becomes 3.
        if (weather < 0)
        {
            weather = 0;
        }
        if (weather > 3)
        {
            weather = 3;
        }

        SingletonMonoBehaviour<TestGameController>.Instance.Data.Weather = weather;
    }
}
