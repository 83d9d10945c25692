/*
 * Shows a newly learned recipe with its name and sweets sprite, dims the background with a tweened
 * black mask, and closes on a click or OK press while its view is foremost. Line spacing of the
 * dialogue text is set per language at start. Languages not listed keep the inspector value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class NewRecipeWindow : MonoBehaviour
{
    [SerializeField]
    private SwitchingText serifText;
    [SerializeField]
    private Image itemImage;
    [SerializeField]
    private SwitchingText nameText;
    [SerializeField]
    private Image image_Mask;
    [SerializeField]
    private GameObject viewTop;

    //----------------------------------------------------- Unity.
    private void Start()
    {
        switch (LanguageInfo.Language.Type)
        {
            case LanguageType.English:
            case LanguageType.Japanese:
                serifText.lineSpacing = 0.55f;
                break;
            case LanguageType.Chinese1:
            case LanguageType.Chinese2:
                serifText.lineSpacing = 0.7f;
                break;
        }
    }

    //----------------------------------------------------- Public.
    public void SetItemData(CookingMasterData.Param cookingData, Action onEnded)
    {
        // The count of 1 only serves to build a SweetsData whose Name is read; onEnded runs right
        // after the fields are set.
        SweetsData sd = new SweetsData(cookingData, 1);
        nameText.Format("NEW_RECIPE_CONNECT", new object[] { sd.Name });
        itemImage.sprite = TestMasterData.GetSweetsSprite(cookingData.ID);
        onEnded();
    }
    /// <summary>
    /// 無効化時は外を押しても黒くならない。
    /// </summary>
    /// <param name="isActive"></param>
    public void SetMaskActive(bool isActive)
    {
        image_Mask.gameObject.SetActive(isActive);
        // iTween calls MaskAlphaChange by name on each update, so that method must stay public and
        // keep its name. Showing fades alpha from 0 to 0.16 over 0.75 s, and hiding fades it from
        // 0.16 to 0 over 0.5 s.
        iTween.ValueTo(this.gameObject,
                       iTween.Hash("from", isActive ? 0f : 0.16f,
                                   "to", isActive ? 0.16f : 0f,
                                   "time", isActive ? 0.75f : 0.5f,
                                   "onupdate", "MaskAlphaChange")
        );
    }
    public void MaskAlphaChange(float alpha)
    {
        image_Mask.color = new Color(0f, 0f, 0f, alpha);
    }
    public void SetQuitAction(Action onEnded)
    {
        // GetMouseButton is true for as long as the button is held, not only on the press, so
        // holding it fires as soon as the view becomes foremost; First makes onEnded run only
        // once.
        this.UpdateAsObservable()
            .Where(_ => (UIManager.Instance.GetForemostObj() == viewTop)
                     && (Input.GetMouseButton(0)
                     || InputManager.OkButton()))
            .First()
            .Subscribe(_ => onEnded())
            .AddTo(this.gameObject);
    }
}
