/*
 * Keeps the selected node of the save list in view. It watches SaveLoadManager's NodeIndex and,
 * when it changes, works out the visible band of the content in pixels from the scroll position.
 * If the node's centre, pushed 20 pixels in the direction of travel, lies above or below that
 * band, the scroll is moved so the node sits at the top or bottom edge.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace ScrollUI
{
    public class FollowSelectedNode : MonoBehaviour
    {
        [SerializeField] ScrollRect scrollRect;
        [SerializeField] RectTransform viewportRectransform;
        [SerializeField] Transform contentTransform;
        [SerializeField] RectTransform nodePrefab;

        [SerializeField] VerticalLayoutGroup verticlaLayoutGroup;
        [SerializeField] GridLayoutGroup gridLayoutGroup;

        int preIndex = -1;

        void Start()
        {
            this.gameObject.ObserveEveryValueChanged(_ => SaveLoadManager.Instance.NodeIndex)
                .Subscribe(x => Scroll(x))
                .AddTo(this.gameObject);
        }

        void Scroll(int nodeIndex)
        {
            if (preIndex != nodeIndex)
            {
                // The item pitch uses the vertical layout's spacing, or the grid's row spacing
                // when there is no vertical layout.
                var spacing = verticlaLayoutGroup != null ? verticlaLayoutGroup.spacing : gridLayoutGroup.spacing.y;

                // コンテンツの垂直スクロールによる移動量(0〜1)
                float moveScale = (1.0f - scrollRect.verticalNormalizedPosition);

                int collectionCount = contentTransform.childCount;

                float viewHeight = viewportRectransform.rect.height;
                // A zero-height viewport returns here without recording preIndex.
                if (viewHeight <= 0) return;

                // ビューポートサイズの半分
                float viewHalfSize = viewHeight * 0.5f;
                // 1アイテム分の高さ =アイテムの高さ + (layoutGroupのspacing数値)
                float itemHeight = (nodePrefab.sizeDelta.y + spacing);
                // [文書の高さ - ビューポートサイズ]をコンテンツの移動量に合わせて上下にスクロールさせながら
                float scrollValue = (itemHeight * collectionCount - viewHeight) * moveScale + viewHalfSize;
                // 現在のコンテンツ移動位置
                float viewUp = scrollValue - viewHalfSize;
                // For example, 10 items of pitch 100 in a 400 viewport at half scroll give
                // scrollValue = (1000 - 400) * 0.5 + 200 = 500, so the visible band runs from 300
                // to 700.
                float viewDown = scrollValue + viewHalfSize;
                // 現在のコンテンツ移動位置で画面表示矩形上辺位置をアイテムの高さだけボーダー幅で移動した場所
                // アイテム1つ分の高さは[1アイテムの高さ/2]
                float calcResult = itemHeight * nodeIndex + itemHeight / 2;
                // Moving up shifts the test point 20 up, and moving down shifts it 20 down, so the
                // scroll starts slightly before the node crosses the edge.
                calcResult += preIndex - nodeIndex > 0 ? -20 : 20;
                // 数値の大きさをチェックして画面外をはみ出していたらスクロールで移動させてやる
                if (viewUp > calcResult)
                {
                    // This scrolls up so the node's top meets the viewport top. A normalized
                    // position of 1 is the top of the content.
                    float diff = (itemHeight * nodeIndex) / (itemHeight * collectionCount - viewHeight);
                    scrollRect.verticalNormalizedPosition = 1.0f - diff;
                    preIndex = nodeIndex;
                    return;
                }
                else if (calcResult > viewDown)
                {
                    // This scrolls down so the node's bottom, plus spacing, meets the viewport
                    // bottom.
                    float diff = ((itemHeight * (nodeIndex + 1) + spacing) - viewHeight) / (itemHeight * collectionCount - viewHeight);
                    // The update is skipped when diff is infinite, which happens when the content
                    // is exactly as tall as the viewport.
                    if (Mathf.Abs(1f - diff) != Mathf.Infinity)
                    {
                        scrollRect.verticalNormalizedPosition = 1.0f - diff;
                    }
                }
            }
            preIndex = nodeIndex;
        }
    }
}
