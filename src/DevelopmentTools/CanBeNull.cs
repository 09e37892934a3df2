/*
 * Empty marker attribute for types, constructors, methods, properties and fields; it holds no
 * data, applies once per target and is not inherited.
 */
using System;

namespace Garvotor.Fenix.DevelopmentTools
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
	public class CanBeNull : Attribute
	{
	}
}
