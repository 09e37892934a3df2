/*
 * Opponent list entry that shows a profile, reports its user id, toggles selection, and raises
 * OnClick with itself.
 */
using System;
using Garvotor.Fenix.Shared.Core;

namespace Garvotor.Fenix.ClassicMode.Presentation
{
	public interface OponentWidgetItem
	{
		event Action<OponentWidgetItem> OnClick;
		void Hide();
		void Show(UserProfile any);
		long GetUserId();
		void Select();
		void Deselect();
	}
}
