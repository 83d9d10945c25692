/*
 * Hides the money display by deactivating its object, and sets the day-time display's IsDayHide
 * flag.
 */
using UnityEngine;
/// <summary>
/// メインの金額や時間の表示をおこなったり、チュートリアル中に非表示とするマネージャー
/// </summary>
public class MainUIManager : SingletonMonoBehaviour<MainUIManager> {

    [SerializeField]
    UI_MoneyText ui_moneyText = default;

    [SerializeField]
    UI_DayTime ui_dayTime = default;

    public void HideMoneyUI() {
        ui_moneyText.gameObject.SetActive(false);
    }

    public void ChangeTimeUI() {
        ui_dayTime.IsDayHide = true;
    }
}
