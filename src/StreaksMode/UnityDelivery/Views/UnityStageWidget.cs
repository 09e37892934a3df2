/*
 * One stage card of the streaks screen. It fills the streak and crown texts, shows pending,
 * selected or won through three child objects, and plays the win and unlock animator triggers.
 * Each time it is enabled, the animator is switched off and every state object hidden. The Mark
 * calls only switch states on until the next enable.
 */
using System.Collections.Generic;
using Commons.Extensions;
using Garvotor.Fenix.StreaksMode.Presentation;
using UnityEngine;
using TMPro;
using Garvotor.Fenix.Shared.UnityDelivery.VideoFx;
using UniRx;
using UniRx.Triggers;

namespace Garvotor.Fenix.StreaksMode.UnityDelivery.Views
{
	public class UnityStageWidget : MonoBehaviour, StageWidget
	{
		[SerializeField] private TextMeshProUGUI[] streaksTexts;
		[SerializeField] private TextMeshProUGUI[] crownsTexts;
		[SerializeField] private TextMeshProUGUI acquiredRewardText;
		[SerializeField] private GameObject pendingState;
		[SerializeField] private GameObject selectedState;
		[SerializeField] private GameObject wonState;
		[SerializeField] private SimpleVfx sparksVfx;

		private List<GameObject> states;
		private Animator animator;
		
		private void Awake()
		{
			animator = GetComponent<Animator>();
			// Built in Awake, which runs before OnEnable on an active object, so OnEnable can use
			// it.
			states = new List<GameObject>
			{
				pendingState, selectedState, wonState
			};
		}

		private void OnEnable()
		{
			// The animator stays off so it cannot override the state objects set by the Mark calls
			// until an animation is requested.
			DisableAnimator();
			states.ForEach(state => state.SetActive(false));
		}

		public void Setup(int requiredStreak, int crowns)
		{
			streaksTexts.ForEach(text => text.text = requiredStreak.ToString());
			// With crowns 5, every crown text reads "x5" and the reward text reads "+5".
			crownsTexts.ForEach(text => text.text = "x" + crowns);
			acquiredRewardText.text = "+" + crowns;
		}

		public IObservable<Unit> PlayWinAnimation()
		{
			EnableAnimator();
			
			var animatorTrigger = animator.GetBehaviour<ObservableStateMachineTrigger>();
			animator.SetTrigger("wonState");
			// This emits at 65%, earlier than the screen's 90%, so the presenter's sparks and
			// confetti start while the win animation is still playing.
			return animatorTrigger.OnStateUpdateAsObservable().First(info => info.StateInfo.normalizedTime > 0.65f).AsUnitObservable();
		}
		
		public void PlayUnlockAnimation()
		{
			EnableAnimator();
			// Fire-and-forget: no observable reports the end of the unlock animation.
			animator.SetTrigger("selectedState");
		}

		public void MarkAsPending()
		{
			pendingState.SetActive(true);
		}
		
		public void MarkAsSelected()
		{
			selectedState.SetActive(true);
		}

		public void MarkAsWon()
		{
			wonState.SetActive(true);
		}

		public void ShowWinVfx()
		{
			sparksVfx.Show();
		}

		private void EnableAnimator()
		{
			animator.enabled = true;
		}

		private void DisableAnimator()
		{
			animator.enabled = false;
		}
	}
}
