// Stand-in for Garvotor.Presentation.Views.Toasts (toast messages): only the members this game calls.
using UnityEngine;

namespace Garvotor.Presentation.Views.Toasts
{
    public class ToastProvider
    {
        private static ToastProvider instance;

        public static ToastProvider GetInstance()
        {
            return instance ?? (instance = new ToastProvider());
        }

        public Toast Toast { get; } = new Toast();
    }

    /// <summary>Where toasts are shown.</summary>
    public class Toast
    {
        public Transform Parent { get; private set; }

        public void SetParent(Transform parent)
        {
            Parent = parent;
        }
    }
}
