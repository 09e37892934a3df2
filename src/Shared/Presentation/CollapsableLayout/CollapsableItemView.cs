/*
 * An item in a collapsable layout that reports its height as a float.
 */
namespace Garvotor.Fenix.Shared.Presentation.CollapsableLayout{
	public interface CollapsableItemView{
		float GetHeight();
	}
}
