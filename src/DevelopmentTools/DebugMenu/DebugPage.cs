/*
 * Base for debug menu pages: each gives a dropdown name and an open hook, and raises OnClose to
 * close the menu.
 */
using System;
using UnityEngine;

namespace Garvotor.Fenix.DevelopmentTools.DebugMenu
{
	public abstract class DebugPage : MonoBehaviour
	{
		public event Action OnClose;
		public abstract string PageName { get; }
		public abstract void OnOpen();

		protected void CloseMenu()
		{
			OnClose();
		}
	}
}
