/*
 * One search-spot button. Its sibling position indexes SearchSpotList, SearchLevelList and
 * SearchMasterDataList. Four observers, polled each frame, keep it current: the spot count sets
 * whether the button can be pressed, the level sets the Lv label, HP sets the name colour, and the
 * item count sets the name and time text. Each search tool held cuts cost and time by 12.5%.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class UI_SearchCommand : MonoBehaviour
{
    public int Index { get; private set; }
    public Button Button { get; private set; }

    [SerializeField]
    private Text Name = null;

    [SerializeField]
    private Text Lv = null;

    protected void Awake()
    {
        // Index comes from hierarchy order, so sibling order must match the list order.
        Index = transform.GetSiblingIndex();
        Button = GetComponent<Button>();
    }

    private void Start()
    {
        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.SearchSpotList[Index])
            .Subscribe(x =>
            {
                int num = SingletonMonoBehaviour<TestGameController>.Instance.Data.SearchSpotList[Index];
                // The button can be pressed only while the spot's count is above 0.
                Button.interactable = num > 0;
            })
            .AddTo(gameObject);

        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.SearchLevelList[Index])
            .Subscribe(x =>
            {
                int level = (int)SingletonMonoBehaviour<TestGameController>.Instance.Data.SearchLevelList[Index];
                // Stored level is 0-based, e.g. 0 shows "Lv.1".
                Lv.text = "Lv." + (level + 1);
            })
            .AddTo(gameObject);

        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp)
            .Subscribe(_ =>
            {
                SearchMasterData.Param param = TestMasterData.SearchMasterDataList[Index];
                int cnt = CountToolItem();
                // Effective cost is Cost × (1 − 0.125 × tools), e.g. 40 with 2 tools gives 30,
                // shown red when 30 >= Hp. This is recomputed only when Hp changes.
                if ((param.Cost * (1f - (cnt * 0.125f))) >= SingletonMonoBehaviour<TestGameController>.Instance.Data.Hp)
                {
                    Name.color = Color.red;
                }
                else
                {
                    Name.color = Color.black;
                }
            })
            .AddTo(gameObject);

        // Triggers on a change in item count, so swapping one item for another without changing
        // the count leaves the text as it was.
        gameObject.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<TestGameController>.Instance.Data.ItemList.Count)
            .Subscribe(_ =>
            {
                SearchMasterData.Param param = TestMasterData.SearchMasterDataList[Index];
                int cnt = CountToolItem();
                // The cast truncates, e.g. Time 90 with 1 tool is 78.75, shown as 78分.
                Name.text = (param.Name) + " " + ((int)(param.Time * (1f - (cnt * 0.125f)))) + "分";
            })
            .AddTo(gameObject);
    }

    private int CountToolItem()
    {
        int result = 0;
        // Counts the presence of each of the four IDs SEARCHTOOL to SEARCHTOOL+3, so the result is
        // 0 to 4.
        for (int i = 0; i < 4; i++)
        {
            if (SingletonMonoBehaviour<TestGameController>.Instance.Data.ContainsItem(ItemData.SEARCHTOOL + i))
            {
                result += 1;
            }
        }
        return result;
    }

    public void ActSearching()
    {
        SingletonMonoBehaviour<SearchManager>.Instance.ActSearching(this.Index);
    }
}
