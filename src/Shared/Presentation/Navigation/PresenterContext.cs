/*
 * Provides presenters by Hideable type and lists all of them.
 */
using System.Collections.Generic;

namespace Garvotor.Fenix.Shared.Presentation.Navigation{
	public interface PresenterContext{
		T Provide<T>() where T : Hideable;
		List<Hideable> GetAll( );
	}
}
