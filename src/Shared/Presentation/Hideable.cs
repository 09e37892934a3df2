/*
 * A view that can be hidden and that reports its view Type.
 */
using System;

namespace Garvotor.Fenix.Shared.Presentation{
	public interface Hideable
	{
		void Hide();

		Type GetViewType();
	}
}
