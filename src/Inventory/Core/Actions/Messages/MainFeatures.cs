/*
 * Names the two main features, Missions and StreaksMode, as enum values.
 */
using Garvotor.Fenix.AppSettings.Core.Domain;

namespace Garvotor.Fenix.Inventory.Core.Actions.Messages{
	public enum MainFeatures{
		Missions,
		StreaksMode
	}
}
