/*
 * Keeps a use counter in Unity PlayerPrefs under one key. Constructing an instance writes 1, Use
 * stores the current value plus one, and Get returns the stored number. After construction and two
 * Use calls, Get returns 3.
 */
using Garvotor.Fenix.Shared.Core;
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure
{
	public class UnityAnotherChanceUsesRepository : AnotherChanceUsesRepository
	{
		private const string AnotherChancesUsesKey = "AnotherChanceUses";

		public UnityAnotherChanceUsesRepository() 
		{
			Reset();
		}

		public int Get ()
		{
			return PlayerPrefs.GetInt (AnotherChancesUsesKey);
		}

		public void Use ()
		{
			int anotherChanceUses = Get () + 1;
			PlayerPrefs.SetInt (AnotherChancesUsesKey, anotherChanceUses);
		}

		public void Reset ()
		{
			PlayerPrefs.SetInt (AnotherChancesUsesKey, 1);
		}

	}
}
