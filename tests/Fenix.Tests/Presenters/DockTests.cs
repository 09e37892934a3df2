/*
 * Checks the dock on the home screen of a signed-in player. The prefab fill in Game removes the
 * tabs' animators, so a tab shows it is selected only through its imageOn object. Selected lists
 * the locations whose imageOn is active, and Shown lists those whose button is active. One test
 * checks the starting selection and which tabs show. The other taps the Games tab and checks the
 * screen and the selection move.
 */
using System.Linq;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.Dock.UnityDelivery;
using Garvotor.Fenix.GamesScreen.UnityDelivery;
using Garvotor.Fenix.Home.UnityDelivery.Views;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Tests.Presenters
{
    /// <summary>
    /// The bottom dock on the home screen a signed-in player lands on.
    /// </summary>
    public class DockTests
    {
        private Game game;
        private UnityDockWidget dock;

        [SetUp]
        public void LandHome()
        {
            game = Game.StartWithReturningPlayer();
            dock = game.View<UnityDockWidget>();
        }

        [TearDown]
        public void EndGame() => game.End();

        private Button Tab(DockLocation location) => Game.Tab(dock, location).button;

        /// <summary>
        /// Every DockLocation value is checked, so a location without a tab would make First in
        /// Game.Tab throw.
        /// </summary>
        private DockLocation[] Selected() => Enum.GetValues(typeof(DockLocation)).Cast<DockLocation>()
            .Where(location => Game.Tab(dock, location).imageOn.gameObject.activeSelf).ToArray();

        private DockLocation[] Shown() => Enum.GetValues(typeof(DockLocation)).Cast<DockLocation>()
            .Where(location => Tab(location).gameObject.activeSelf).ToArray();

        [Test]
        public void TheHomeTabIsSelectedAndOnlyTheEnabledTabsShow()
        {
            Assert.IsTrue(game.View<UnityHomeView>().gameObject.activeInHierarchy);
            Assert.That(Selected(), Is.EqualTo(new[] {DockLocation.Home}));
            // Order is ignored; only these five locations may have visible buttons.
            Assert.That(Shown(), Is.EquivalentTo(new[] {DockLocation.Teams, DockLocation.Shop, DockLocation.Settings, DockLocation.Home, DockLocation.Games}));
        }

        [Test]
        public void TappingATabOpensItsScreenAndMovesTheSelection()
        {
            // Clicks the tab's button directly, since tabs are found by location rather than by
            // child name.
            Tab(DockLocation.Games).OnPointerClick(null);
            Game.Wait(1);

            Assert.IsTrue(game.View<UnityGamesView>().gameObject.activeInHierarchy);
            Assert.IsFalse(game.View<UnityHomeView>().gameObject.activeInHierarchy);
            Assert.That(Selected(), Is.EqualTo(new[] {DockLocation.Games}));
        }
    }
}
