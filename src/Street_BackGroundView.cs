/*
 * Blends the street background sprites toward time-of-day and weather colours, using
 * iTween.ValueTo on this object. Each tween starts from the sprite's current colour, so a change
 * made mid-tween continues from wherever the previous one had reached. iTween passes every
 * interpolated Color to the method named in onupdate, and that method writes it to one sprite.
 * Those four setter names must therefore stay in step with the strings.
 */
using UnityEngine;

public class Street_BackGroundView : MonoBehaviour {

    public SpriteRenderer BackGroundBase;
    public SpriteRenderer BackGroundTop;
    public SpriteRenderer BackGroundGrayMask;
    public SpriteRenderer LightEffect;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// No time is given here, so the tween uses iTween's default duration. The base goes to white
    /// and the top goes to 0.6 grey.
    /// </summary>
    public void Color_Morning(){
        Color baseColor = BackGroundBase.color;
        iTween.ValueTo(
        base.gameObject,
        iTween.Hash(
            "from",
            baseColor,
            "to",
            new Color(1, 1, 1, 1f),
            "onupdate",
            "BGColorChange"
            ));

        Color topColor = BackGroundTop.color;
        iTween.ValueTo(
        base.gameObject,
        iTween.Hash(
            "from",
            topColor,
            "to",
            new Color(0.6f, 0.6f, 0.6f, 1f),
            "onupdate",
            "BGTopColorChange"
            ));

        // LightEffect keeps its RGB and only its alpha moves: 0.25 in the morning, 0.35 in the
        // evening and 0.47 at night.
        Color lightColor = LightEffect.color;
        iTween.ValueTo(
        base.gameObject,
        iTween.Hash(
            "from",
            lightColor,
            "to",
            new Color(lightColor.r, lightColor.g, lightColor.b, 0.25f),
            "onupdate",
            "LightColorChange"
            ));
    }

    /// <summary>
    /// Orange tints: the base goes to (1, 0.5, 0) and the top to (0.65, 0.35, 0), the same colour
    /// StreetEffectView gives evening leaves.
    /// </summary>
    public void Color_Evening()
    {
        Color baseColor = BackGroundBase.color;
        iTween.ValueTo(
        base.gameObject,
        iTween.Hash(
            "from",
            baseColor,
            "to",
            new Color(1, 0.5f, 0, 1f),
            "onupdate",
            "BGColorChange"
            ));

        Color topColor = BackGroundTop.color;
        iTween.ValueTo(
        base.gameObject,
        iTween.Hash(
            "from",
            topColor,
            "to",
            new Color(0.65f, 0.35f, 0, 1f),
            "onupdate",
            "BGTopColorChange"
            ));

        Color lightColor = LightEffect.color;
        iTween.ValueTo(
        base.gameObject,
        iTween.Hash(
            "from",
            lightColor,
            "to",
            new Color(lightColor.r, lightColor.g, lightColor.b, 0.35f),
            "onupdate",
            "LightColorChange"
            ));
    }

    /// <summary>
    /// Dark blue tints for base and top, with the top slightly darker than the base.
    /// </summary>
    public void Color_Night()
    {
        Color baseColor = BackGroundBase.color;
        iTween.ValueTo(
        base.gameObject,
        iTween.Hash(
            "from",
            baseColor,
            "to",
            new Color(0.2f, 0.2f, 0.4f, 1f),
            "onupdate",
            "BGColorChange"
            ));

        Color topColor = BackGroundTop.color;
        iTween.ValueTo(
        base.gameObject,
        iTween.Hash(
            "from",
            topColor,
            "to",
            new Color(0.15f, 0.15f, 0.35f, 1f),
            "onupdate",
            "BGTopColorChange"
            ));

        Color lightColor = LightEffect.color;
        iTween.ValueTo(
        base.gameObject,
        iTween.Hash(
            "from",
            lightColor,
            "to",
            new Color(lightColor.r, lightColor.g, lightColor.b, 0.47f),
            "onupdate",
            "LightColorChange"
            ));
    }

    /// <summary>
    /// Fades the grey overlay in 0.7 s. For weather 1 or 2 it becomes light grey at alpha 0.85 for
    /// hour 0 or 1, darker grey at 0.85 for hour 2, and near black at 0.5 for hour 3. Weather 0 or
    /// 3 fades it to fully transparent. Any other weather, or an hour outside 0 to 3 with weather 1
    /// or 2, starts no tween, and the mask keeps its colour.
    /// </summary>
    public void CloudyMask_Set(int hourType, int weather)
    {
        Color maskColor = BackGroundGrayMask.color;
        if (weather == 1 || weather == 2)
        {
            if (hourType == 0 || hourType == 1){
                iTween.ValueTo(
                base.gameObject,
                iTween.Hash(
                    "from",
                    maskColor,
                    "to",
                    new Color(0.7f, 0.7f, 0.7f, 0.85f),
                    "time",0.7f,
                    "onupdate",
                    "GrayMaskColorChange"
                    ));
            }
            else if (hourType == 2)
            {
                iTween.ValueTo(
                base.gameObject,
                iTween.Hash(
                    "from",
                    maskColor,
                    "to",
                    new Color(0.4f, 0.4f, 0.4f, 0.85f),
                    "time", 0.7f,
                    "onupdate",
                    "GrayMaskColorChange"
                    ));
            }
            else if (hourType == 3)
            {
                iTween.ValueTo(
                base.gameObject,
                iTween.Hash(
                    "from",
                    maskColor,
                    "to",
                    new Color(0.2f, 0.2f, 0.2f, 0.5f),
                    "time", 0.7f,
                    "onupdate",
                    "GrayMaskColorChange"
                    ));
            }
        }
        else if (weather == 0 || weather == 3)
        {
            iTween.ValueTo(
            base.gameObject,
            iTween.Hash(
                "from",
                maskColor,
                "to",
                new Color(0f, 0f, 0f, 0f),
                "time", 0.7f,
                "onupdate",
                "GrayMaskColorChange"
                ));
        }
    }

    /// <summary>
    /// iTween calls this by name from onupdate, passing the interpolated colour.
    /// </summary>
    public void BGColorChange(Color value) {
        BackGroundBase.color = value;
    }

    public void BGTopColorChange(Color value)
    {
        BackGroundTop.color = value;
    }

    public void LightColorChange(Color value)
    {
        LightEffect.color = value;
    }

    /// <summary>
    /// Receives each step of the mask tweens started by CloudyMask_Set.
    /// </summary>
    public void GrayMaskColorChange(Color value){
        BackGroundGrayMask.color = value;
    }
}
