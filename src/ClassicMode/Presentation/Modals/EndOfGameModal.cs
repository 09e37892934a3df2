/*
 * Declares the classic end-of-game modal. Its finished, lose and win screens each take both
 * players and both scores. Only the win screen also takes a crown reward and a flag for whether to
 * show it. OnClose and OnRematch report the player's choice.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Translation;

namespace Garvotor.Fenix.ClassicMode.Presentation.Modals
{
	public interface EndOfGameModal
	{
		event Action OnClose;
		event Action OnRematch;

		void Setup(SoundPlayer soundPlayer, Translator translator);
		void Hide();
		void ShowFinished(UserProfile myProfile, OpponentDetails opponent, int myScore, int opponentScore);
		void ShowLose(UserProfile myProfile, OpponentDetails opponent, int myScore, int opponentScore);

		void ShowWin(UserProfile myProfile, OpponentDetails opponent, int myScore, int opponentScore,
			int crownsReward, bool showCrowns);

		void TriggerConfetti();
	}
}
