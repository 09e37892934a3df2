/*
 * Mission widget states plus the widget's view contract: show a state with an optional message and
 * tooltip, show task progress as a label and a slider, toggle collect, and raise a click event.
 */
using System;

namespace Garvotor.Fenix.Missions.Presentation.Widget{

	public enum State
	{
		Locked,
		StartMission,
		InProgress,
		LockedFeature
	}

	public interface MissionWidget
	{
		event Action OnClick;
		void Show(State state);
		void Show(State state, string message, string tooltip);
		void Hide();
		void SetTaskLabel(int currentTask, int totalTasks);
		void SetTaskSlider(float value);
		void ToggleCollect(bool active);
	}

}
