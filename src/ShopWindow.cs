/*
 * Drives the shop window: it builds one ShopItem per master data entry, shows the selected item's
 * sprite, localized name, description and price, and turns clicks, keys and stick input into item
 * changes, purchases, help and closing. Item changes set the animator bools ChangeLeft and
 * ChangeRight and hand the real index change to the AnimationChecker callbacks. The flags
 * nowChangeBalloon, nowClose, nowShopping and isButtonBlock, plus the animator state, keep these
 * actions from overlapping. UniRx observers set up in Start refresh the display, and IsInit turns
 * true only after SetShopItem's one-shot subscription has wired every item button.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopWindow : MonoBehaviour {
    [SerializeField] private Animator animator;
    [SerializeField] private ShopItem shopItem;
    [SerializeField] private Transform shopItemParent;
    /// <summary>
    /// Each item change overwrites its MiddleAction and FinishedAction, so only the latest
    /// request's callbacks are kept.
    /// </summary>
    private AnimationChecker checker;
    [SerializeField] private GameObject viewTop;
    /// <summary>
    /// True from CloseWindow until the hide sequence completes; item changes and purchases are
    /// refused meanwhile.
    /// </summary>
    private bool nowClose;
    /// <summary>
    /// Repeat timer for a held stick; it is non-null exactly while the horizontal axis is held.
    /// </summary>
    private Coroutine pressCorutine;
    /// <summary>
    /// Set after a stick step so a held stick does not step again every frame; LongPushCoroutine
    /// clears it to allow repeats.
    /// </summary>
    private bool isAxisInUse;
    /// <summary>
    /// True once the stick has been held past the first delay; it lets the arrow handlers skip the
    /// animation and step at once.
    /// </summary>
    private bool isLongPush;
    [SerializeField] private OperationView select;
    [SerializeField] private OperationView buy;
    [SerializeField] private OperationView cancel;
    [SerializeField] private OperationView help;
    [SerializeField] private Image item;
    [SerializeField] private SwitchingText name;
    [SerializeField] private SwitchingText description;
    [SerializeField] private SwitchingText price;
    [SerializeField] private Button button_Left;
    [SerializeField] private Button button_Right;
    [SerializeField] private SwitchingText buyText;
    [SerializeField] private Image notBuyImage;
    /// <summary>
    /// True while an item change is pending, from the request until its FinishedAction or immediate
    /// step; closing and buying wait for it to clear.
    /// </summary>
    private bool nowChangeBalloon;
    /// <summary>
    /// Set in MiddleAction and during closing so further arrow presses are ignored until
    /// FinishedAction or the hide sequence ends.
    /// </summary>
    private bool isButtonBlock;
    /// <summary>
    /// True from the start of a purchase until StartShopping calls back.
    /// </summary>
    private bool nowShopping;
    /// <summary>
    /// While this object is active, Update handles no input at all.
    /// </summary>
    [SerializeField] private GameObject gurdObject;

    public void PlaySe(float pitch) {
        AudioManager.Instance.PlaySE("CGM3_Cute_Chirpy_Button_02_3", 0, pitch);
    }
    
    /// <summary>
    /// Start sets it to false before SetShopItem, and only the wiring subscription sets it true.
    /// </summary>
    public bool IsInit { get; private set; }

    private void SetShopItem() {
        for (int i = 0; i < TestMasterData.ItemMasterDataList.Count; i++) {
            Instantiate(shopItem, shopItemParent).Index = i;
        }
        
        // Polls each frame until the parent holds as many children as there are entries; First
        // makes the wiring run a single time, and AddTo ends the subscription with this
        // GameObject.
        this.UpdateAsObservable()
            .Where(_ => shopItemParent.childCount == TestMasterData.ItemMasterDataList.Count)
            .First()
            .Subscribe(_ => {
                // Passing true includes inactive items, so hidden buttons also get a listener.
                var array = shopItemParent.GetComponentsInChildren<ShopItem>(true);
                foreach (var item in array) {
                    var button = item.GetComponent<Button>();
                    button.onClick.AddListener(() => {
                        if (nowAnimation || nowClose || nowShopping) return;
                        nowChangeBalloon = true;
                        var nowItem = button.GetComponent<ShopItem>();
                        // Without includeInactive this list has only active items, so index is the
                        // clicked item's position among visible items; if item 1 of items 0 to 3
                        // is inactive, clicking item 2 gives index 1.
                        var list = new List<ShopItem>(shopItemParent.GetComponentsInChildren<ShopItem>());
                        var index = list.FindIndex(x => x == nowItem);
                        if (nowAnimation) return;
                        // Compares with the current index to pick the slide direction: clicking
                        // index 4 while at 2 sets ChangeRight; clicking the current item clears
                        // the flag and does nothing.
                        if (Wrap_ItemManager.Instance.Index > index) {
                            animator.SetBool("ChangeLeft", true);
                        } else if (Wrap_ItemManager.Instance.Index < index) {
                            animator.SetBool("ChangeRight", true);
                        }
                        else {
                            nowChangeBalloon = false;
                            return;
                        }
                        // The index is applied in MiddleAction rather than here; FinishedAction
                        // clears both bools so the next change can animate again.
                        checker.MiddleAction = () => { Wrap_ItemManager.Instance.Index = index; };
                        checker.FinishedAction = () => {
                            animator.SetBool("ChangeLeft", false);
                            animator.SetBool("ChangeRight", false);
                            nowChangeBalloon = false;
                        };
                    });
                }
                IsInit = true;
            }).AddTo(gameObject);
    }
    
    private void Start() {
        checker = GetComponent<AnimationChecker>();
        IsInit = false;
        
        SetShopItem();
        
        // ObserveEveryValueChanged checks every frame and also emits the starting value, so the
        // panel is filled once at start and again whenever ShopItemIndex changes.
        gameObject.ObserveEveryValueChanged(_ => Wrap_ItemManager.Instance.ShopItemIndex)
            .Subscribe(x => {
                SetData(x);
                ChangeButtonActive();
                ChangeTextState();
            }).AddTo(gameObject);
        
        // Recomputes the same item's data, arrows and affordability styling whenever the count of
        // the player's item list changes.
        gameObject.ObserveEveryValueChanged(_ => TestGameController.Instance.Data.ItemList.Count)
            .Subscribe(x => {
                var index = Wrap_ItemManager.Instance.ShopItemIndex;
                SetData(index);
                ChangeButtonActive();
                ChangeTextState();
            }).AddTo(gameObject);
        
        gameObject.ObserveEveryValueChanged(_ => OperationManager.Instance.Operation)
            .Subscribe(x => {
                SetText(x);
            }).AddTo(gameObject);
    }

    /// <summary>
    /// Input is handled only while viewTop is shown and is the foremost UI object.
    /// </summary>
    private bool isForeMost {
        get { return (viewTop.activeSelf && viewTop == UIManager.Instance.GetForemostObj());}
    }

    /// <summary>
    /// Layer 0 counts as animating while normalizedTime is below 1, which is reached at the end of
    /// the state's first pass.
    /// </summary>
    private bool nowAnimation { get { return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1; } }
    
    private void Update() {
        // No input while another UI is on top, help is open or the guard object is shown.
        if (!isForeMost || HelpManager.Instance.IsHelp) return;
        if (gurdObject.activeSelf) return;
        
        KeyMouseAction();
        ControllerAction();
    }

    private void CloseWindow() {
        // A close waits until any item change or purchase has finished.
        if (nowChangeBalloon || nowShopping) return;
        nowClose = true;
        isButtonBlock = true;
        // The flags are cleared and the pause ended only when Hide reports completion through
        // onEnded, so input stays blocked for the whole hide.
        var sequence = new SingleTask();
        sequence.Add(onEnded => { Wrap_ItemManager.Instance.Hide(onEnded); });
        sequence.Play(() => {
            PauseManager.Instance.EndPause();
            isButtonBlock = false;
            nowClose = false;
        });
    }

    private void KeyMouseAction() {
        if (nowAnimation) return;
        // Right click closes; a left-click purchase arrives through OnPointClick instead.
        if (Input.GetMouseButtonDown(1)) {
            CloseWindow();
        }
        
        if (Input.GetKeyDown(KeyCode.H)) {
            ShowHelp();
        }
    }

    private void ControllerAction() {
        // Runs before the animation check so a held stick can keep stepping while the slide
        // animation plays.
        ControllerChangeItem();
        if (nowAnimation) return;
        
        if (InputManager.OkButton()) {
            BuyItem();
        }

        if (InputManager.CancelButton()) {
            CloseWindow();
        }
        
        if (InputManager.StartButton()) {
            ShowHelp();
        }
    }

    private void ControllerChangeItem() {
        // Rounds the raw axis to -1, 0 or 1, so tilts of 0.5 or less in size count as released.
        float value = Mathf.RoundToInt(InputManager.HorizontalRaw());
        if (value != 0) {
            // The first frame of a press starts the repeat timer, steps once and sets isAxisInUse,
            // so later frames wait for the timer.
            if (null == pressCorutine) pressCorutine = StartCoroutine(LongPushCoroutine());
            if (!isAxisInUse) {
                if (value == 1) {
                    Button_Right_OnClick();
                }
                else if (value == -1) {
                    Button_Left_OnClick();
                }  
                if (null != pressCorutine) isAxisInUse = true;
            }
        }

        // Release resets both flags and stops the timer, so the next press starts with the full
        // 0.3 second delay.
        if (value == 0) {
            isAxisInUse = false;
            if (null != pressCorutine) {
                isLongPush = false;
                StopCoroutine(pressCorutine);
                pressCorutine = null;
            }
        }
    }
    
    /// <summary>
    /// After a 0.3 s hold it clears isAxisInUse every 0.14 s; holding right for one second gives
    /// the first step plus about six repeats, each skipping the animation because isLongPush is
    /// set.
    /// </summary>
    private IEnumerator LongPushCoroutine() {
        yield return new WaitForSeconds(0.3f);
        while (true) {
            isLongPush = true;
            isAxisInUse = false;
            yield return new WaitForSeconds(0.14f);
        }
    }

    public void ShowHelp() {
        if (HelpManager.Instance.IsHelp) return;
        // 4 + "a" concatenates to the help key "4a"; no second panel is made while help is open.
        HelpManager.Instance.MakeHelpPanel(4 + "a", true);
    }
    
    //操作説明更新
    private void SetText(Operation operation) {
        //選択画面
        select.SetData(OperationIcon.Stick_L, "SHOP_SELECT");
        // Mouse mode hides the stick hint and shows mouse and keyboard icons; any other mode shows
        // gamepad buttons.
        if (operation == Operation.Mouse) {
            select.gameObject.SetActive(false);
            buy.SetData(OperationIcon.Mouse_L, "SHOP_BUY");
            cancel.SetData(OperationIcon.Mouse_R, "SHOP_CANCEL");
            help.SetData(OperationIcon.KeyBord_H,"HELP");
        } else {
            select.gameObject.SetActive(true);
            buy.SetData(OperationIcon.Button_A, "SHOP_BUY");
            cancel.SetData(OperationIcon.Button_B, "SHOP_CANCEL");
            help.SetData(OperationIcon.Button_Start,"HELP");
        }
    }

    private void SetData(int index) {
        item.sprite = TestMasterData.GetItemSprite(index);
        var itemMasterData = TestMasterData.ItemMasterDataList[index];
        // Each language reads its own name and description fields; a language type not listed
        // leaves the previous text in place.
        switch (LanguageInfo.Language.Type) {
            case LanguageType.Japanese:
                name.text = itemMasterData.Name;
                description.text = itemMasterData.Desc;
                break;
            case LanguageType.English:
                name.text = itemMasterData.Name2;
                description.text = itemMasterData.Desc2;
                break;
            case LanguageType.Chinese1:
                name.text = itemMasterData.Name3;
                description.text = itemMasterData.Desc3;
                break;
            case LanguageType.Chinese2:
                name.text = itemMasterData.Name4;
                description.text = itemMasterData.Desc4;
                break;
        }
        price.text = string.Empty + itemMasterData.Price;
    }

    private void ChangeButtonActive() {
        var index = Wrap_ItemManager.Instance.Index;
        // Left arrow hides at the first index.
        button_Left.gameObject.SetActive(index != 0);
        var max = Wrap_ItemManager.Instance.GetActiveShopItemCount();
        // Right arrow hides only on the last active item: with 5 active items, index 4 hides it;
        // with none it stays shown.
        button_Right.gameObject.SetActive(
            max == 0 || index != max - 1
            );
    }
    
    private void ChangeTextState() {
        var isBuy = Wrap_ItemManager.Instance.CheckMoney();
        // Dark gray text when CheckMoney allows a purchase; otherwise dark red text plus the
        // not-buy image.
        buyText.color = isBuy ? new Color(50 / 255f, 50 / 255f, 50 / 255f, 255 / 255f) : new Color(0.7f, 0, 0, 255 / 255f);
        notBuyImage.gameObject.SetActive(!isBuy);
    }
    
    public void Button_Left_OnClick() {
        if (Wrap_ItemManager.Instance.IsIndexMin) return;
        // Parsed as (!isLongPush && nowAnimation) || nowClose || nowShopping: a running animation
        // blocks only a fresh press while a held stick still steps, but closing and shopping block
        // both.
        if (!isLongPush && nowAnimation || nowClose || nowShopping) return;
        if (isButtonBlock) return;
        nowChangeBalloon = true;
        
        // If a left slide is already set or the stick is held, the step is applied at once without
        // animating, and the pending callbacks are dropped so MiddleAction cannot change the index
        // a second time.
        if (animator.GetBool("ChangeLeft") || isLongPush) {
            animator.SetBool("ChangeLeft", false);
            Wrap_ItemManager.Instance.ChangeIndex(-1);
            checker.MiddleAction = null;
            checker.FinishedAction = null;
            nowChangeBalloon = false;
            return;
        }
        
        // Otherwise start the slide and defer the step to MiddleAction, which also blocks further
        // presses until FinishedAction.
        animator.SetBool("ChangeLeft", true);
        checker.MiddleAction = () => {
            Wrap_ItemManager.Instance.ChangeIndex(-1);
            isButtonBlock = true;
        };
        checker.FinishedAction = () => {
            animator.SetBool("ChangeLeft", false);
            isButtonBlock = false;
            nowChangeBalloon = false;
        };
    }

    /// <summary>
    /// Mirrors Button_Left_OnClick with ChangeRight, a +1 step and IsIndexMax as the stop.
    /// </summary>
    public void Button_Right_OnClick() {
        if (Wrap_ItemManager.Instance.IsIndexMax) return;
        if (!isLongPush && nowAnimation || nowClose || nowShopping) return;
        if (isButtonBlock) return;
        nowChangeBalloon = true;
        
        if (animator.GetBool("ChangeRight") || isLongPush) {
            animator.SetBool("ChangeRight", false);
            Wrap_ItemManager.Instance.ChangeIndex(1);
            checker.MiddleAction = null;
            checker.FinishedAction = null;
            nowChangeBalloon = false;
            return;
        }
        
        animator.SetBool("ChangeRight", true);
        checker.MiddleAction = () => {
            Wrap_ItemManager.Instance.ChangeIndex(1);
            isButtonBlock = true;
        };
        checker.FinishedAction = () => {
            animator.SetBool("ChangeRight", false);
            isButtonBlock = false;
            nowChangeBalloon = false;
        };
    }
    
    public void OnPointClick(BaseEventData data) {
        PointerEventData p = (PointerEventData)data;
        // Buys only when the event's pointerId equals PointId.Mouse; other pointers are ignored.
        if (p.pointerId == (int)PointId.Mouse)
        {
            BuyItem();
        }
    }

    public void BuyItem() {
        // Refuses while an item change, close or animation is in progress; if CheckMoney fails
        // nothing happens, and otherwise nowShopping stays true until StartShopping calls back.
        if (nowChangeBalloon || nowClose) return;
        if (nowAnimation) return;
        if (Wrap_ItemManager.Instance.CheckMoney()) {
            nowShopping = true;
            Wrap_ItemManager.Instance.StartShopping(() => {
                nowShopping = false;
            });
        }
    }

    public void GurdObjectShowHide(bool isShow) {
        gurdObject.SetActive(isShow);
    }
}
