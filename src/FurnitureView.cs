/*
 * Makes a piece of furniture react to the mouse and, when activated, run the behaviour for its
 * Type. OnMouseOver and OnMouseExit call ChangeTargetState, which records isTarget, recolours the
 * sprites and shows or hides the button content. Effect reads isTarget together with the help and
 * tutorial state before dispatching on Type. During the tutorial, isTutorialEnd lets the effect
 * run only once, and only the goods case completion callback clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class FurnitureView : MonoBehaviour
{
    SpriteRenderer spriteRenderer;

    public FurnitureType Type;

    public bool IsApproache;

    public float Range;

    /// <summary>
    /// クリックのターゲットになっているかどうか
    /// </summary>
    bool isTarget;

    /// <summary>
    /// チュートリアル終了かどうか
    /// </summary>
    bool isTutorialEnd;

    [SerializeField]
    List<SpriteRenderer> subSprite = new List<SpriteRenderer>();

    [SerializeField]
    ButtonContentView buttonContent;

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        // Fetched once here; until Start runs, ChangeTargetState still records isTarget but skips
        // all sprite recolouring.
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Effect()
    {
        // Help mode blocks every effect, and it is checked before any tutorial or target logic.
        if (SingletonMonoBehaviour<HelpManager>.Instance.IsHelp)
        {
            return;
        }

        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            // In the tutorial, mouse operation still requires the cursor to be on this furniture,
            // while other operation modes skip the hover check.
            if (SingletonMonoBehaviour<OperationManager>.Instance.Operation == Operation.Mouse && !isTarget)
            {
                return;
            }
            if (isTutorialEnd)
            {
                return;
            }
            // This is set before dispatching so that later calls are ignored until EffectGoodsCase
            // clears it; the kitchen path leaves it set.
            isTutorialEnd = true;
        }
        else
        {
            if (!isTarget)
            {
                return;
            }
        }

        // Any Type not listed here falls through and does nothing.
        switch (Type)
        {
            case FurnitureType.Kitchen:
                EffectKitchen();
                break;
            case FurnitureType.ItemBox:
                EffectItemBox();
                break;
            case FurnitureType.Bed:
                EffectBed();
                break;
            case FurnitureType.BookShelf:
                EffectBookShelf();
                break;
            case FurnitureType.GoodsCase:
                EffectGoodsCase();
                break;
            case FurnitureType.Basket:
                EffectBasket();
                break;
        }
    }

    /// <summary>
    /// Fades out, moves the patissier to local x 2.59, resets its facing, fades back in, and only
    /// then opens the bag and the cooking selection window.
    /// </summary>
    void EffectKitchen()
    {
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            // The tutorial panel is removed before the fade starts.
            SingletonMonoBehaviour<AdventureManager>.Instance.DeleteTutorialPanel();

            // Steps are added in order, and each one either passes onEnded on as a completion
            // callback or calls it directly.
            SingleTask t = new SingleTask();
            t.Add((onEnded) =>
            {
                SingletonMonoBehaviour<FadeManager>.Instance.Fade(true, false, onEnded, 0.5f);
            });
            //後ろにパティシエを移動
            t.Add((onEnded) =>
            {
                Vector3 pos = SingletonMonoBehaviour<PatissierManager>.Instance.transform.localPosition;
                // Only x changes; y and z keep their current values.
                pos.x = 2.59f;
                SingletonMonoBehaviour<PatissierManager>.Instance.transform.localPosition = pos;
                onEnded();
            });
            t.Add((onEnded) =>
            {
                SingletonMonoBehaviour<PatissierManager>.Instance.transform.localRotation = Quaternion.Euler(0, 0, 0);

                onEnded();
            });

            t.Add((onEnded) =>
            {
                SingletonMonoBehaviour<FadeManager>.Instance.Fade(false, false, onEnded, 0.5f);
            });

            t.Play(() =>
            {
                SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(true);
                SingletonMonoBehaviour<Wrap_CookingManager>.Instance.SelectWindowShowHide(true, true);
            });

        }
        else
        {
            // Outside the tutorial, the move and the turn go through PatissierManager methods that
            // take onEnded, rather than writing the transform directly.
            SingleTask t = new SingleTask();
            t.Add((onEnded) =>
            {
                SingletonMonoBehaviour<FadeManager>.Instance.Fade(true, false, onEnded, 0.5f);
            });
            t.Add((onEnded) =>
            {
                SingletonMonoBehaviour<PatissierManager>.Instance.SetXPosition(2.59f, onEnded);
            });
            t.Add((onEnded) =>
            {
                SingletonMonoBehaviour<PatissierManager>.Instance.SetRotation(true, onEnded);
            });
            t.Add((onEnded) =>
            {
                SingletonMonoBehaviour<FadeManager>.Instance.Fade(false, false, onEnded, 0.5f);
            });

            t.Play(() =>
            {
                SingletonMonoBehaviour<MenuFrontUI>.Instance.ShowHideBag(true);
                SingletonMonoBehaviour<Wrap_CookingManager>.Instance.SelectWindowShowHide(true, true);
            });
        }


    }

    void EffectItemBox()
    {
        // The storage view is opened with no tutorial handling.
        SingletonMonoBehaviour<Wrap_StrageManager>.Instance.ShowHide(true);
    }

    void EffectBed()
    {

    }

    void EffectBookShelf()
    {

    }

    void EffectGoodsCase()
    {
        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.DeleteTutorialPanel();
            // In the tutorial, the next step is advanced before the goods view opens.
            SingletonMonoBehaviour<AdventureManager>.Instance.NextTutorial();
        }

        SingleTask t = new SingleTask();
        t.Add((onEnded) =>
        {
            SingletonMonoBehaviour<Wrap_GoodsManager>.Instance.ShowHide(true, onEnded);
        });

        t.Play(() =>
        {
            // This runs after the goods view reports completion, and it lets Effect fire again in
            // a later tutorial step.
            isTutorialEnd = false;
        });

    }

    void EffectBasket()
    {

    }

    /// <summary>
    /// クリックされたらかどうかの切り替え
    /// </summary>
    /// <param name="isTarget"></param>
    public void ChangeTargetState(bool isTarget)
    {
        // This is stored first, so Effect sees the latest hover state even when no recolouring
        // happens.
        this.isTarget = isTarget;

        if (spriteRenderer != null)
        {
            // Kitchen and Basket never get a tint or an outline.
            if (Type != FurnitureType.Kitchen && Type != FurnitureType.Basket)
            {
                List<SpriteRenderer> list;

                // The main renderer comes first, followed by every extra renderer in subSprite.
                list = new List<SpriteRenderer>() { spriteRenderer };

                if (subSprite.Count > 0)
                {
                    foreach (SpriteRenderer sprite in subSprite)
                    {
                        list.Add(sprite);
                    }
                }

                foreach (SpriteRenderer sprite in list)
                {
                    // Reading material gives this renderer its own material instance, so the tint
                    // does not spread to other objects.
                    Material material = sprite.material;
                    // When targeted, the sprites get a reddish tint, a half-transparent red
                    // outline and a spread of 0.005; otherwise they get a 0.5 grey tint and an
                    // invisible zero-width outline.
                    material.SetColor("_Color", isTarget ? new Color(0.6f, 0.4f, 0.4f) : new Color(0.5f, 0.5f, 0.5f));
                    material.SetColor("_OutLineColor", isTarget ? new Color(1, 0, 0, 0.5f) : new Color(0, 0, 0, 0));
                    material.SetFloat("_OutLineSpread", isTarget ? 0.005f : 0);
                }
            }
        }

        if (buttonContent != null)
        {
            // Kitchen never shows its button content, but Basket does.
            if (Type != FurnitureType.Kitchen)
            {
                buttonContent.ShowHide(isTarget);
            }
        }
    }

    /// <summary>
    /// 棚などにマウスが合わさったとき
    /// </summary>
    void OnMouseOver()
    {
        // Without a game controller, hovering changes nothing at all.
        if (SingletonMonoBehaviour<TestGameController>.Instance == null)
        {
            return;
        }

        // Pausing clears the highlight.
        if (SingletonMonoBehaviour<PauseManager>.Instance.IsPause)
        {
            ChangeTargetState(false);
            return;
        }

        if (SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial)
        {
            // Only the furniture the tutorial asks for is highlighted, and only while the panel is
            // not animating; any other case leaves the current state as it is.
            if (Type == SingletonMonoBehaviour<AdventureManager>.Instance.GetTutorialFurnitureType() &&
                !SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorialPanelPlayAnimation())
            {
                ChangeTargetState(true);
            }
        }
        else
        {
            // The furniture is highlighted only when no UI object is in front; an open UI clears
            // the highlight.
            ChangeTargetState(SingletonMonoBehaviour<UIManager>.Instance.GetForemostObj() == null);
        }
    }

    /// <summary>
    /// マウスが離れたとき。
    /// </summary>
    void OnMouseExit()
    {
        ChangeTargetState(false);
    }
}
