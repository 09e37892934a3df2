/*
 * Loads a module by view Type and signals completion with Unit; Module names three game modes.
 */
using System;
using UniRx;

namespace Garvotor.Fenix.Loader.Infraestructure{

	public interface IModuleLoader
	{
		IObservable<Unit> Load(Type viewType);
	}

	public enum Module
	{
		Classic,
		Streaks,
		Battle
	}

}
