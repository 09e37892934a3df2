/*
 * A view that can be shown or hidden and raises OnLink for a link request.
 */
using System;

namespace Garvotor.Fenix.Authentication.Presentation
{
    public interface LinkAccountWidgetView
    {
        void Hide();
        void Show();
        event Action OnLink;
    }
}
