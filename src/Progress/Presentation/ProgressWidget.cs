/*
 * Progress screen contract. It covers setup with an image provider, the in-progress and finished
 * states, character buttons, stage and next-level setters, and a collections event. The three
 * IObservable<Unit> members let callers chain work after the character popup delay, the crown
 * animation and the progress bar update.
 */
using Garvotor.Fenix.Progress.Infrastructure;
using System;
using UniRx;

namespace Garvotor.Fenix.Progress.Presentation{

	public enum StageStage{
		LOCKED,
		UNLOCKED,
		UNLOCK
	}
	public interface ProgressWidget
	{
		void Setup(ImageProvider collectionImageProvider);
		void ShowInProgress();
		void ShowFinished();
		void SetCharacterButtonAction(int index, Action onClick);
		void EnableCharacters(int charactersEnabled, int firstStageLevel);
		event Action OnShowCollections;
		void SetStage(int stageNumber, int firstLevel);
		void SetNextLevel(int nextLevel);

		IObservable<Unit> DelayBeforeCharacterPopup();
		IObservable<Unit> AnimateCrown();
		IObservable<Unit> SetBarProgress(int actual, int max, bool animated);
	}
}
