/*
 * Declares the classic-mode board. Show draws the player's profile and the GameState with an
 * optional surrender, SpinRoulette animates to a RouletteSlot, and the crown methods set counts,
 * level, charge and animations. Several steps return observables so the caller can wait for an
 * animation before continuing. Getters expose the spin, play and random buttons and several
 * spotlight GameObjects, setters enable the spin and back buttons, and three events report spin,
 * back and resign requests.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.Shared.Core;
using UniRx;
using UnityEngine.UI;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery;
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.Presentation
{
	public interface BoardView
	{
		event Action OnSpinRequested;
		event Action OnGoBackRequested;
		event Action OnResignRequested;

		IObservable<Unit> ShowGameCreation();

		void Show(UserProfile myProfile, GameState gameState, bool canSurrender);

		IObservable<Unit> PlayInitialAnimation();

		void Hide();

		IObservable<Unit> SpinRoulette(RouletteSlot slot);
		void UnlockCharacter(Category category);
		IObservable<Unit> SetCrownCharge(int charge);
		void SetCrowns(int crownStatusCurrent, int crownStatusLimit, int currentLevel);
		void HideCrowns();
		IObservable<Unit> ShowCrownsCounterAnimation();
		void PlayCrownSlotAnimation();
		GameCreationWidget GetGameCreationWidget();

		void EnableSpin();
		void Setup(SoundPlayer soundPlayer);
		Button GetSpinButton();
		Button GetPlayButton();
		GameObject GetRandomButtonSpotlight();
		GameObject GetPlayButtonSpotlight();
		GameObject GetSpinButtonSpotlight();
		GameObject GetCharactersSpotlight();
		GameObject GetCrownsBarSpotlight();
		Button GetRandomButton();
		void SetSpinButtonEnabled(bool value);
		void SetBackButtonEnabled(bool value);
	}
}
