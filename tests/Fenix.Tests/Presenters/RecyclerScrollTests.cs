/*
 * Checks that a recycling scroll presenter, built over the scroll view from the collections view
 * prefab, paints only its pooled rows and reuses them as the content moves. Each test calls Show
 * with a count and then compares the rows that the paint callback reported into the painted list.
 * ScrollTo moves the content and ticks a frame, so the presenter can react before the assertions
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Garvotor.Fenix.Progress.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll;
using NUnit.Framework;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// A long list painted through the few pooled rows of the game's recycling scroll view, as the
    /// collections screen of the start's prefabs holds it (rows of stage widgets, five in the pool, 100
    /// units high).
    /// </summary>
    public class RecyclerScrollTests
    {
        private const float TileHeight = 100;
        /// <summary>
        /// Every paint callback appends the row, its data index and whether it is shown, in call
        /// order. Tests clear the list between steps, so only the newest paints are compared.
        /// </summary>
        private readonly List<(UnityCollectionWidget row, int index, bool visible)> painted = new List<(UnityCollectionWidget, int, bool)>();
        private RecyclerViewScrollFenix view;
        private RecyclerScrollPresenter<UnityCollectionWidget> recycler;

        [SetUp]
        public void CreateList()
        {
            painted.Clear();
            Scenes.FillPrefabs();
            // The test works on an instance of the prefab's scroll view, so TearDown can destroy
            // it without touching the loaded asset.
            view = Object.Instantiate(Resources.Load<UnityCollectionsView>("Prefabs/" + PrefabsMapper.GetName<UnityCollectionsView>()).GetScrollView());
            recycler = new RecyclerScrollPresenterFactory().Create<UnityCollectionWidget>(view, (row, index, visible) => painted.Add((row, index, visible)));
        }

        [TearDown]
        public void DestroyList()
        {
            Object.Destroy(view.gameObject);
            // Unity destroys objects at the end of a frame, so this tick lets the view go before
            // the next test creates another one.
            FrameLoop.Tick();
        }

        private void ScrollTo(float y)
        {
            view.RecyclerScroll.content.anchoredPosition = new Vector2(0, y);
            // The presenter reacts to the new scroll position after a frame, so the tick lets it
            // repaint before the caller asserts.
            FrameLoop.Tick();
        }

        [TestCase(20, new[] {true, true, true, true, true})]
        [TestCase(3, new[] {true, true, true, false, false})]
        public void ShowingPaintsEachPooledRowWithItsIndexAndHidesRowsPastTheCount(int count, bool[] visible)
        {
            recycler.Show(count, 0);

            // With five pooled rows, indexes 0 to 4 are painted even when the count is 3. In that
            // case rows 3 and 4 are painted hidden, and each index goes to a different row.
            Assert.That(painted.Select(p => p.index), Is.EqualTo(new[] {0, 1, 2, 3, 4}));
            Assert.That(painted.Select(p => p.visible), Is.EqualTo(visible));
            Assert.That(painted.Select(p => p.row).Distinct().Count(), Is.EqualTo(5));
        }

        [Test]
        public void ScrollingRecyclesTheRowThatLeavesTheTopToTheBottomAndBack()
        {
            recycler.Show(20, 0);
            var top = painted[0].row;
            var bottom = painted[4].row;
            painted.Clear();

            // At 150 units with 100-unit rows, row 0 (0 to 100) has fully left the top. It alone
            // is repainted, as index 5 at the bottom.
            ScrollTo(TileHeight * 1.5f);

            Assert.That(painted, Is.EqualTo(new[] {(top, 5, true)}));
            painted.Clear();

            ScrollTo(0);

            Assert.That(painted, Is.EqualTo(new[] {(top, 0, true)}));
            // Makes sure the two captured rows are distinct objects, so the checks above follow
            // one particular row.
            Assert.That(bottom, Is.Not.EqualTo(top));
        }
    }
}
