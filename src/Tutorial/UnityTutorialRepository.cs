/*
 * Records which tutorial steps are finished, using one PlayerPrefs key per step named by
 * TutorialStepMapper. A step counts as available until its key exists. Reset deletes the key of
 * every step in the mapper's map.
 */
using Commons.Extensions;
using Garvotor.Collections;
using Garvotor.Fenix.Tutorial.Domain;
using Garvotor.Fenix.Tutorial.Presentation;
using UnityEngine;

namespace Garvotor.Fenix.Tutorial
{
    public class UnityTutorialRepository : TutorialRepository
    {
        private readonly Map<TutorialStep, string> steps;

        public UnityTutorialRepository()
        {
            steps = TutorialStepMapper.GetSteps();
        }

        public bool StepAvailable(TutorialStep step)
        {
            // Only the presence of the key matters; the stored value is never read.
            return !PlayerPrefs.HasKey(TutorialStepMapper.GetStepName(step));
        }

        public void StepCompleted(TutorialStep step)
        {
            PlayerPrefs.SetString(TutorialStepMapper.GetStepName(step), "1");
        }

        public void Reset()
        {
            // Steps missing from the map returned by GetSteps keep their keys.
            steps.Keys.ForEach(step => { PlayerPrefs.DeleteKey(TutorialStepMapper.GetStepName(step)); });
        }
    }
}
