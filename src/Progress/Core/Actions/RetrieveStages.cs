/*
 * Builds the list of stage configurations the client shows, read from app settings and capped at
 * STAGES_IN_CLIENT.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.AppSettings.Core.Domain;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Functional.Maybe;

namespace Garvotor.Fenix.Progress.Core.Actions
{
    public class RetrieveStages
    {
        public const int STAGES_IN_CLIENT = 40;
        private readonly AppSettingsService appSettingsService;

        protected RetrieveStages()
        {
        }

        public RetrieveStages(AppSettingsService appSettingsService)
        {
            this.appSettingsService = appSettingsService;
        }

        public virtual List<StageConfig> Execute()
        {
            // Missing stage settings give an empty list. Otherwise the stages are sorted by
            // number, the 40 lowest are kept, and the order is then reversed, so stages 1 to 50
            // come out as 40 down to 1.
            return appSettingsService.Get().UserProgressConfig.Stages.ToMaybe().OrElse(new List<StageConfig>())
                .OrderBy(stage => stage.number).Take(STAGES_IN_CLIENT).OrderByDescending(stage => stage.number)
                .ToList();
        }
    }
}
