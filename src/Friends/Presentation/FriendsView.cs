/*
 * Declares the friends screen. OnFilter carries the typed search text and OnSearchClear reports
 * that it was cleared. Getters expose the link-account widget, the search results and the
 * recycling friends scroll view.
 */
using System;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll;

namespace Garvotor.Fenix.Friends.Presentation
{
    public interface FriendsView
    {
        event Action<string> OnFilter;
        event Action OnSearchClear;
        void Show();
        void Hide();
        void ClearInput();
        LinkAccountWidgetView GetLinkWidget();
        SearchResultsWidget GetSearchResultsWidget();
        RecyclerViewScrollFenix GetFriendsScrollView();
        void ToggleCharactersImage(bool isActive);
    }
}
