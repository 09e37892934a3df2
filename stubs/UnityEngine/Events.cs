// Stand-in for the Unity engine: UnityEvent and UnityAction, pointer event interfaces, and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    // One scene holds every loaded object.
    public struct Scene
    {
        /// <summary>
        /// Every root is returned, so objects kept with DontDestroyOnLoad appear here too; Unity
        /// moves them to a separate DontDestroyOnLoad scene, outside the active scene's roots.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            return GameObject.roots.ToArray();
        }
    }

    // Scenes are built by code: the host registers a builder per scene name (what the editor would have saved).
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        public static Scene GetActiveScene()
        {
            return new Scene();
        }

        // Builds the scene on the next frame, as Unity's loading finishes later.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // A name with no registered builder throws KeyNotFoundException here; Unity logs an
            // error and returns null for a scene it cannot load.
            var build = builders[sceneName];
            var operation = new AsyncOperation {progress = 0.9f};
            FrameLoop.Post(() =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var root in GameObject.roots.Where(root => !root.persistent).ToArray())
                    {
                        root.DestroyNow();
                    }
                }
                build();
                operation.Finish();
            });
            return operation;
        }
    }
}
