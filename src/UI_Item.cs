/*
 * Shows one shop item, chosen by sibling index, from the item master data. Each frame it toggles
 * the Batu mark for item IDs 200024 to 200028, showing it while the linked sweets memory check
 * fails. It also disables the button once the item is owned. Tapping opens a yes/no dialog with
 * the name, effect and price, and confirming buys the item through the item manager. TapBatu shows
 * the message tied to each of those IDs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_Item : MonoBehaviour
{
    [SerializeField]
    public Button Button;
    [SerializeField]
    private Image Image;
    [SerializeField]
    private Text Batu;

    public int Index { get; private set; }

    public const int TIME_MACHINE = 200024;

    void Awake()
    {
        Index = this.transform.GetSiblingIndex();

        ItemMasterData.Param param = TestMasterData.ItemMasterDataList[Index];

        Image.sprite = TestMasterData.GetItemSprite(Index);
    }

    void Update()
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;

        ItemMasterData.Param param = TestMasterData.ItemMasterDataList[Index];

        if (CheckTimeMachine(param))
        {
            // Writes only when the mark's state disagrees with the check: a passing check with the
            // mark shown hides it, and a failing check with the mark hidden shows it.
            if ( CheckSweetsMemory(param, data) == Batu.gameObject.activeSelf )
            {
                Batu.gameObject.SetActive( CheckSweetsMemory(param, data) == false );
            }
        }

        // Since & binds looser than ==, this reads as "interactable and not owned". When that is
        // false, interactable is set to "not owned".
        var isBuy = Button.interactable & data.ContainsItem(param.ID) == false;

        if( !isBuy )
        {
            Button.interactable = data.ContainsItem(param.ID) == false;
        }
    }

    public void Tap()
    {
        TestGameData data = SingletonMonoBehaviour<TestGameController>.Instance.Data;

        ItemMasterData.Param param = TestMasterData.ItemMasterDataList[Index];

        string message = param.Name + " を購入しますか？\r\n効果 : " + param.Desc + "\r\n金額 : " + param.Price+ "金";

        System.Action ok = null;
        // With too little money, ok stays null, so the dialog is shown with no purchase action.
        if ( data.Money >= param.Price )
        {
            ok = () =>
            {
                SingletonMonoBehaviour<ItemManager>.Instance.BuyItem(Index);
            };
        }

        SingletonMonoBehaviour<TestGameController>.Instance.ShowYesNo(message, ok);
    }

    private bool CheckTimeMachine(ItemMasterData.Param param)
    {
        return TIME_MACHINE <= param.ID && 200029 > param.ID;
    }

    private bool CheckSweetsMemory(ItemMasterData.Param param,TestGameData data)
    {
        if( param.ID == TIME_MACHINE )
        {
            return data.CheckSweetsMemory(100014);
        }

        if(param.ID == 200025)
        {
            return data.CheckSweetsMemory(100019);
        }

        if(param.ID == 200026)
        {
            return data.CheckSweetsMemory(100026);
        }

        if(param.ID == 200027)
        {
            return data.CheckSweetsMemory(100031);
        }

        if (param.ID == 200028)
        {
            return data.CheckSweetsMemory(100032);
        }

        // IDs without a linked sweets requirement count as passing.
        return true;
    }

    public void TapBatu()
    {
        ItemMasterData.Param param = TestMasterData.ItemMasterDataList[Index];

        if ( param.ID == TIME_MACHINE)
        {
            SingletonMonoBehaviour<TestGameController>.Instance.ShowMessage("クレープを作った経験が必要です");
        }
        else if (param.ID == 200025)
        {
            SingletonMonoBehaviour<TestGameController>.Instance.ShowMessage("ケーキを作った経験が必要です");
        }
        else if (param.ID == 200026)
        {
            SingletonMonoBehaviour<TestGameController>.Instance.ShowMessage("アップルパイを作った経験が必要です");
        }
        else if (param.ID == 200027)
        {
            SingletonMonoBehaviour<TestGameController>.Instance.ShowMessage("甘栗を作った経験が必要です");
        }
        else if (param.ID == 200028)
        {
            SingletonMonoBehaviour<TestGameController>.Instance.ShowMessage("マカロンを作った経験が必要です");
        }

    }
}
