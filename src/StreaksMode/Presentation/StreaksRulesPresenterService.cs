/*
 * Passes the streaks presenter's questions to StreaksRepository: whether the rules modal should
 * appear, and recording that it has been shown.
 */
using Garvotor.Fenix.StreaksMode.Core;

namespace Garvotor.Fenix.StreaksMode.Presentation
{
	public class StreaksRulesPresenterService
	{
		private readonly StreaksRepository streaksRepository;

		protected StreaksRulesPresenterService()
		{ }

		public StreaksRulesPresenterService(StreaksRepository streaksRepository)
		{
			this.streaksRepository = streaksRepository;
		}

		public virtual bool ShouldShowModal()
		{
			return streaksRepository.ShouldShowModal();
		}

		public virtual void RulesModalShown()
		{
			streaksRepository.RulesModalShown();
		}
	}
}
