using UnityEngine;

/// <summary>
/// Member names are used as they stand as achievement identifiers, so renaming one changes the ID.
/// </summary>
public enum Achievement
{
    ACH_PLAY_START,         /* ゲーム開始 */
    ACH_PLAY_NORMALEND,     /* ノーマルエンド回収 */
    ACH_PLAY_TRUEEND,       /* トゥルーエンド回収 */
    ACH_MAKE_ALLSWEETS,     /* お菓子をすべて作っいる */
    ACH_PARAM_LEVELMAX,     /* 主人公のレベルが最大になっている */
    ACH_READ_SCENARIOALL,   /* すべてのシナリオイベントを見ている */
    ACH_BUY_ALLITEM,        /* すべてのアイテムを購入している */
    ACH_PLAY_EARLYFINISH,   /* お菓子大発生で早期決着を行った */
}
