/*
 * Runs a vertical recycling list in which a fixed pool of tilePoolCount tiles, instantiated from
 * tilePrefab under the scroll content, stands in for tilesQty logical rows, each tileSize.y tall.
 * Configure must run first: it builds the pool and returns one T component per tile. SetScrollSize
 * then sets the row count and the content height. Each frame Update compares the content offset
 * with the top tile's row and moves the top tile to the bottom, or the bottom tile to the top. It
 * then raises OnCycleNext or OnCyclePrevious with the row that tile now shows, so listeners can
 * refill it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Utilities;
using Garvotor.Utilities.Rx;
using UniRx;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll
{
    public class RecyclerViewScrollFenix : MonoBehaviour
    {
        public RecyclerScrollRectFenix RecyclerScroll;

        public Vector2 tileSize;
        public int tilePoolCount;
        public GameObject tilePrefab;
        public bool invertSibling;

        public event Action<int> OnCycleNext;
        public event Action<int> OnCyclePrevious;

        private RectTransform scrollContent;
        /// <summary>
        /// Pool ordered by displayed row, top first: index 0 shows row FirstIndex and the last
        /// entry shows row lastIndex.
        /// </summary>
        private List<RecyclerViewItemFenix> tiles;
        /// <summary>
        /// Number of logical rows; it stays 0 until SetScrollSize, so CycleNext cannot advance
        /// before that.
        /// </summary>
        private int tilesQty;
        private int lastIndex;
        private int FirstIndex { get; set; }

        public List<T> Configure<T>()
        {
            tiles = new List<RecyclerViewItemFenix>();
            scrollContent = RecyclerScroll.content;
            lastIndex = tilePoolCount - 1;
            CreateTiles();
            return CreateComponentTiles<T>();
        }

        public void ResetScrollPosition()
        {
            ResetIndexes();
            ResetTilesAnchors();
        }

        public void SetScrollSize(int tilesQty)
        {
            this.tilesQty = tilesQty;
            // Content height is tileSize.y * tilesQty, e.g. 100 rows of 80 units give 8000; the
            // width is kept.
            scrollContent.sizeDelta = new Vector2(scrollContent.sizeDelta.x, (tileSize.y) * tilesQty);
        }

        void CreateTiles()
        {
            for (int i = 0; i < tilePoolCount; i++)
            {
                var tileObject = UnityEngine.Object.Instantiate(tilePrefab, scrollContent);
                RecyclerViewItemFenix recyclerItem = tileObject.GetComponent<RecyclerViewItemFenix>();
                if (recyclerItem == null)
                {
                    // Pool creation stops at the first instance without RecyclerViewItemFenix,
                    // leaving the tiles created so far in the content.
                    throw new UnityException(this.tilePrefab.name + " want to be used in OptimizedScroll but it do not implement IOptimizedTile");
                }
                // Each new tile goes first in the hierarchy, so later tiles render beneath earlier
                // ones; layout is unaffected because position comes only from anchoredPosition.
                if (invertSibling)
                {
                    tileObject.GetComponent<RectTransform>().SetAsFirstSibling();
                }
                AddToTileList(recyclerItem, i);
            }
        }

        List<T> CreateComponentTiles<T>()
        {
            var list = new List<T>();
            foreach (var tile in tiles)
            {
                // Throws if any tile lacks T, so the caller gets either a component for every tile
                // or nothing.
                var component = tile.RectTransform.GetComponent<T>();
                if (component == null)
                    throw new UnityException("Item do not implement [" + typeof(T) + "] Component");
                list.Add(component);
            }
            return list;
        }

        void ResetIndexes()
        {
            // Normalized position 1 is the top of the scroll, matching row 0 at the top of the
            // pool.
            RecyclerScroll.verticalNormalizedPosition = 1;
            this.FirstIndex = 0;
            this.lastIndex = this.tilePoolCount - 1;
        }

        void ResetTilesAnchors()
        {
            for (int i = 0; i < tilePoolCount; i++)
            {
                // Row i sits at y = -tileSize.y * i, e.g. row 2 with 80-unit tiles at -160, since
                // rows run downward in content space.
                tiles[i].RectTransform.anchoredPosition = new Vector2(0, (tileSize.y * i) * -1f);
            }
        }

        void AddToTileList(RecyclerViewItemFenix tile, int i)
        {
            tile.Initialize();
            tiles.Add(tile);
            tile.RectTransform.anchoredPosition = new Vector2(0, (tileSize.y * i) * -1f);
        }

        void Update()
        {
            if (tiles == null || tiles.Count == 0)
                return;
            ConfigureTopLimit();
            ConfigureBottomList();
        }

        void ConfigureTopLimit()
        {
            // The top tile is at y = -h * FirstIndex, so the limit is h * (FirstIndex + 1). With h
            // = 80 and FirstIndex 0, scrolling past 80 means that tile is fully off the top. Only
            // one tile moves per direction per frame.
            float limite = tiles[0].RectTransform.anchoredPosition.y * -1f + tileSize.y;
            if (scrollContent.anchoredPosition.y > limite)
                CycleNext();
        }

        void ConfigureBottomList()
        {
            // Scrolling back to or above the top tile's top edge (offset <= h * FirstIndex) means
            // the row above is needed. At FirstIndex 0 the limit is 0 and CyclePrevious returns
            // early.
            float limite = tiles[0].RectTransform.anchoredPosition.y * -1f;
            if (scrollContent.anchoredPosition.y <= limite)
                CyclePrevious();
        }

        void CycleNext()
        {
            int newBotIndex = this.lastIndex + 1;
            // Stops once the bottom tile already shows the last row, tilesQty - 1.
            if (newBotIndex >= tilesQty)
                return;
            MoveFirstTileToBottom(newBotIndex);
            this.FirstIndex++;
            this.lastIndex = newBotIndex;
            OnCycleNext(newBotIndex);
        }

        void CyclePrevious()
        {
            int newTopIndex = this.FirstIndex - 1;
            if (newTopIndex < 0)
                return;
            MoveLastTileToTop(newTopIndex);
            this.lastIndex--;
            this.FirstIndex = newTopIndex;
            OnCyclePrevious(newTopIndex);
        }

        void MoveFirstTileToBottom(int newIndex)
        {
            RecyclerViewItemFenix tile = tiles[0];
            // Removing and re-adding keeps the list in top-to-bottom order after the tile jumps
            // below the others.
            tiles.Remove(tile);
            tile.RectTransform.anchoredPosition = new Vector2(0, (tileSize.y * newIndex) * -1f);
            tiles.Add(tile);
        }

        void MoveLastTileToTop(int newIndex)
        {
            RecyclerViewItemFenix tile = tiles.Last();
            tiles.Remove(tile);
            tile.RectTransform.anchoredPosition = new Vector2(0, (tileSize.y * newIndex) * -1f);
            tiles.Insert(0, tile);
        }

        /// <summary>
        /// index is a position in the current tiles list, not a row number; list positions shift as
        /// tiles recycle.
        /// </summary>
        public void SendToFront(int index)
        {
            tiles[index].RectTransform.SetAsLastSibling();
        }

        public float GetHeigth()
        {
            // Height of this widget's own RectTransform, not of the scroll content.
            return gameObject.GetComponent<RectTransform>().rect.height;
        }

        public void SetContentPosition(float y, float duration)
        {
            var content = scrollContent;
            if (duration > 0)
            {
                // Tweens the content y with a cubic ease. Vertical dragging is switched off on
                // subscribe and back on in Finally, which runs when the tween completes, errors or
                // is disposed.
                RxTween
                    .Make(content.anchoredPosition.y, y, duration, Easings.CubicInOut)
                    .DoOnSubscribe(() => RecyclerScroll.vertical = false)
                    .Finally(() => RecyclerScroll.vertical = true)
                    .Subscribe(value => content.anchoredPosition = new Vector2(content.anchoredPosition.x, value));
            }
            else
            {
                // A zero or negative duration jumps straight to y.
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
            }
        }

    }
}
