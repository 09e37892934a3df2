/*
 * Returns the fixed guessing limit, the constant 20, without reading any state.
 */
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class StartGuessing
    {
        private const int MaximumTimeAllowedForGuessing = 20;
        public StartGuessing()
        {
            
        }

        public virtual int Execute()
        {
            return MaximumTimeAllowedForGuessing; 
        }
    }
}
