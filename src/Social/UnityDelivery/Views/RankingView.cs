/*
 * Shows a two-tab ranking panel, one tab for players and one for teams, each with a button, a
 * highlight object and a content container assigned in the inspector. Awake hooks up the buttons.
 * Show activates the panel, destroys old container children and hides both tabs. RefreshContent
 * fills the containers through the social module. Selecting a tab hides every tab and then reveals
 * the chosen one, and Hide forgets the remembered tab so selection runs again after reopening.
 */
using System;
using System.Collections.Generic;
using SocialModule.Presentation.Tabs;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Fenix.Utils;

namespace Garvotor.Fenix.Social.UnityDelivery.Views{
    public class RankingView : MonoBehaviour, BackAble{

        public event Action OnClose;
        
        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Tab usersTab;

        [SerializeField]
        private Tab teamsTab;

        private CanvasGroup canvasGroup;
        /// <summary>
        /// Filled in Awake with both tabs so UnselectTabs can treat them alike.
        /// </summary>
        private List<Tab> tabs;

        /// <summary>
        /// The tab selected last. SelectTab skips all work when asked for this same tab, and Hide
        /// sets it back to null.
        /// </summary>
        private Tab currentTab;

        private void Awake(){
            closeButton.onClick.AddListener(OnCloseButtonClick);
            usersTab.button.onClick.AddListener(SelectPlayersTab);
            teamsTab.button.onClick.AddListener(SelectTeamsTab);
            tabs = new List<Tab>{
                usersTab,
                teamsTab
            };
        }

        public virtual void Show(){
            gameObject.SetActive(true);
            ClearContent(usersTab);
            ClearContent(teamsTab);
            UnselectTabs();
        }

        public virtual void RefreshContent(){
            SocialModule.Presentation.SocialModule.ShowPlayerRanking(usersTab.container, null);
            SocialModule.Presentation.SocialModule.ShowClanRanking(teamsTab.container,
                                                                   () => { });
        }

        public virtual void SelectPlayersTab(){
            SelectTab(usersTab);
        }

        public virtual void SelectTeamsTab(){
            SelectTab(teamsTab);
        }

        private void UnselectTabs(){
            tabs.ForEach(UnselectTab);
        }

        private static void UnselectTab(Tab tab){
            tab.container.gameObject.SetActive(false);
            tab.highlight.SetActive(false);
        }

        private void SelectTab(Tab tab){
            // Returns early for the tab that is already current. Because Hide resets currentTab,
            // the first selection after reopening always runs.
            if (tab == currentTab) {
                return;
            }
            currentTab = tab;
            UnselectTabs();
            tab.highlight.SetActive(true);
            tab.container.gameObject.SetActive(true);
        }

        private void ClearContent(Tab tab){
            // Unity's Destroy takes effect at the end of the frame, so the children stay in the
            // hierarchy until then.
            foreach (Transform child in tab.container.transform){
                Destroy(child.gameObject);
            }
        }

        private void OnCloseButtonClick(){
            OnClose();
        }

        public virtual void Hide(){
            currentTab = null;
            gameObject.SetActive(false);
        }

        public void OnBack()
        {
            closeButton.SimulateClick();
        }
    }
    
    /// <summary>
    /// Serializable so each tab's button, highlight and container can be assigned in the inspector.
    /// </summary>
    [Serializable]
    internal class Tab{

        [SerializeField]
        public Button button;

        [SerializeField]
        public GameObject highlight;

        [SerializeField]
        public Transform container;
    }
}
