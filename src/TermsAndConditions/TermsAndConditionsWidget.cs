/*
 * Shows the terms, with one callback for accepting and one for the terms action.
 */
using System;
using UnityEngine;

namespace Garvotor.Fenix.TermsAndConditions
{
    public interface TermsAndConditionsWidget
    {
        void Show(Action doOnAccept, Action doOnTerms);
    }
}
