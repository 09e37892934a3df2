/*
 * Declares the battle screen. Setup takes the Translator; other methods show player info, the idle
 * state, phrases and end-of-battle messages; getters expose the timer, content and lobby widgets.
 * ShowLobby and ShowBattleStart return observables that callers can wait on.
 * GetBattleContentWidget returns the concrete Unity widget type, not the BattleContentWidget
 * interface.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets;
using Garvotor.Fenix.BattleMode.Presentation.Widget;
using System;
using Garvotor.Translation;
using UniRx;
using Garvotor.Fenix.BattleMode.UnityDelivery.BattleContent;

namespace Garvotor.Fenix.BattleMode.Presentation
{
	public interface BattleModeView
	{
		event Action OnClose;
		event Action OnRules;

		void Setup(Translator translator);

		void ShowPlayersInfo(BattleProgress battleProgress);
		void ShowIdle();
		void ShowPhrase(string phrase);
		void Hide();

		BattleTimerWidget GetTimerWidget();
		UnityBattleContentWidget GetBattleContentWidget();

		void ShowNoMoreChancesMessage();
		void ShowTimeUpMessage();
		void ShowGameFinishedMessage();
		BattleLobbyWidget GetLobbyWidget();

		IObservable<Unit> ShowLobby();
		IObservable<Unit> ShowBattleStart();
	}
}
