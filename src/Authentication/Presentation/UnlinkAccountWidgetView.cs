/*
 * A view that can be shown or hidden and raises OnUnlink for an unlink request.
 */
using System;

namespace Garvotor.Fenix.Authentication.Presentation
{
	public interface UnlinkAccountWidgetView
	{
		void Hide();

		void Show();

		event Action OnUnlink;
	}
}
