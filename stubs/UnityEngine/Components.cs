// Stand-in for the Unity engine: built-in components (canvas, animator, audio) and blank art assets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1
    }

    public class Canvas : Behaviour
    {
    }

    public class ParticleSystemRenderer : Component
    {
        public string sortingLayerName { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    // No animation clips here. Enabling enters the default state, which loops; each trigger or
    // parameter change plays one state of StateLength seconds, then leaves the state machine. The
    // state machine behaviours hear of it over the following frames. There is no controller asset
    // to name states, so a state answers to any name.
    public class Animator : Behaviour
    {
        public const float StateLength = 0.5f;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        [NonSerialized] private bool pending;
        [NonSerialized] private bool looping;
        [NonSerialized] private AnimatorStateInfo? playing;
        [NonSerialized] private IDisposable frames;

        public float speed { get; set; } = 1;

        public void SetTrigger(string name) => Set(name, true, true);
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool value) => Set(name, value, false);
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value is bool b && b;
        internal IEnumerable<string> TrueBools => parameters.Where(p => p.Value is bool b && b).Select(p => p.Key);
        public void SetInteger(string name, int value) => Set(name, value, false);

        /// <summary>
        /// Unlike Unity, which returns null when no behaviour of that type is on the controller,
        /// this stub creates one and keeps it, so each call finds a behaviour.
        /// </summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            var found = behaviours.OfType<T>().FirstOrDefault();
            if (found == null)
            {
                found = (T) Activator.CreateInstance(typeof(T), true);
                behaviours.Add(found);
            }
            return found;
        }

        private void Set(string name, object value, bool always)
        {
            if (always || !parameters.TryGetValue(name, out var old) || !old.Equals(value))
            {
                parameters[name] = value;
                // As in Unity, what is set while the animator is not playing (inactive or disabled)
                // plays nothing: enabled again, it starts from its default state.
                if (isActiveAndEnabled)
                {
                    Begin(false);
                }
            }
        }

        internal override void Toggled(bool on)
        {
            base.Toggled(on);
            if (on)
            {
                Begin(true);
            }
        }

        private void Begin(bool defaultState)
        {
            // A trigger set just before the animator was disabled still plays once enabled.
            looping = defaultState && (!pending || looping);
            pending = true;
            frames = frames ?? FrameLoop.OnFrame(Step);
        }

        private void Step()
        {
            if (destroyed)
            {
                frames.Dispose();
                return;
            }
            if (!isActiveAndEnabled)
            {
                return;
            }
            if (pending)
            {
                pending = false;
                if (playing.HasValue)
                {
                    behaviours.ToList().ForEach(b => b.OnStateExit(this, playing.Value, 0));
                }
                playing = new AnimatorStateInfo();
                behaviours.ToList().ForEach(b => b.OnStateEnter(this, playing.Value, 0));
                return;
            }
            // Unity advances normalizedTime by the clip's length, but here every state lasts
            // StateLength: at speed 1 and 0.1 s frames it gains 0.2 a frame and ends after five
            // updates.
            var state = new AnimatorStateInfo {normalizedTime = playing.Value.normalizedTime + Time.deltaTime * speed / StateLength};
            playing = state;
            behaviours.ToList().ForEach(b => b.OnStateUpdate(this, state, 0));
            // A trigger set while the state ran out (by a behaviour) plays next, as a transition.
            if (state.normalizedTime >= 1 && !looping && !pending)
            {
                playing = null;
                frames.Dispose();
                frames = null;
                behaviours.ToList().ForEach(b => b.OnStateExit(this, state, 0));
                behaviours.ToList().ForEach(b => b.OnStateMachineExit(this, 0));
            }
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }

        public bool IsName(string name) => true;
    }

    public abstract class ScriptableObject : Object
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;

        /// <summary>
        /// Plays nothing in this stub, where Unity starts the clip.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public Material(Material source)
        {
            ints = new Dictionary<string, int>(source.ints);
        }

        private Material()
        {
        }

        public void SetInt(string name, int value) => ints[name] = value;
    }

    public abstract class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        internal byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        private Texture2D() : this(2, 2)
        {
        }
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// Each sprite here has a blank 2x2 texture, not the art Unity loads.
        /// </summary>
        public Texture2D texture { get; private set; } = new Texture2D(2, 2);
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// One second unless set, where Unity gives the clip's real length.
        /// </summary>
        public float length { get; set; } = 1;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        private TextAsset() : this("")
        {
        }

        public string text { get; }
    }

    public static class ImageConversion
    {
        // Keeps the bytes and reads the size from a PNG header when there is one.
        public static bool LoadImage(this Texture2D texture, byte[] data)
        {
            texture.data = data;
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                texture.width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                texture.height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            // Returns true even for bytes that are no image, where Unity returns false when it
            // cannot decode them.
            return true;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction
    {
        Disabled,
        Never,
        Less,
        Equal,
        LessEqual,
        Greater,
        NotEqual,
        GreaterEqual,
        Always
    }
}
