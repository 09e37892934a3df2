/*
 * Holds a public DebugMenu reference for code that finds this component.
 */
using UnityEngine;

namespace Garvotor.Fenix.DevelopmentTools.DebugMenu
{
	public class DebugCanvas : MonoBehaviour
	{
		public DebugMenu DebugMenu;
	}
}
