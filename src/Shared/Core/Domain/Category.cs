/*
 * The six question categories, from History to Science.
 */
using System;
using Object = UnityEngine.Object;

namespace Garvotor.Fenix.Shared.Core.Domain
{
    public enum Category
    {
        History,
        Geography,
        Arts,
        Sports,
        Entertainment,
        Science
    }
}
