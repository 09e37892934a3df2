/*
 * Creates a CollapsableLayoutPresenter for a view; Create is virtual so subclasses can replace it.
 */
namespace Garvotor.Fenix.Shared.Presentation.CollapsableLayout
{
    public class CollapsibleLayoutPresenterFactory
    {
        public virtual CollapsableLayoutPresenter Create(CollapsableLayoutView view)
        {
            return new CollapsableLayoutPresenter(view);
        }
    }
}
