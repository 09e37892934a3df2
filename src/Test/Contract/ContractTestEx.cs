/*
 * Coroutine helpers that let contract tests wait on observables, either for the next value or for
 * an expected error that fails the test if a value arrives instead.
 */
using System;
using System.Collections;
using NUnit.Framework;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Test.Contract
{
    public static class ContractTestEx
    {
        public static IEnumerator WaitForNext<T>(this IObservable<T> observable)
        {
            yield return observable.ToYieldInstruction();
        }

        public static IEnumerator WaitForError<T>(this IObservable<T> observable)
        {
            var completed = false;
            var failed = false;
            // The first value sets completed and an error sets failed, and WaitUntil resumes on
            // either flag.
            observable.Subscribe(next => { completed = true; }, error => { failed = true; });
            yield return new WaitUntil(() => completed || failed);
            if (!failed)
            {
                Assert.Fail("Expected: fail, Got: success");
            }
        }
    }
}
