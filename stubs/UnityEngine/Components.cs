// Stand-in for Unity's rendering, animation, audio and asset types and its attributes (not the real
// engine): plain state with only what the game's scripts and the host example use. There is no
// renderer and no sound device: a Play only records what plays.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;
        public DepthTextureMode depthTextureMode;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float aspect = (float)Screen.width / Screen.height;
            float x = pos.x / Screen.width * 2 - 1, y = pos.y / Screen.height * 2 - 1;
            if (orthographic)
            {
                Vector3 origin = transform.position + transform.rotation * new Vector3(x * orthographicSize * aspect, y * orthographicSize, 0);
                return new Ray(origin, transform.rotation * Vector3.forward);
            }
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Ray(transform.position, transform.rotation * new Vector3(x * tan * aspect, y * tan, 1));
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name) => this.name = name;

        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out float v) ? v : 0;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        /// <summary>
        /// Both methods are empty in this stub, so no state starts and no parameter is stored,
        /// unlike Unity's Animator, which plays the named state and sets the bool parameter.
        /// </summary>
        public void Play(string stateName) { }
        public void SetBool(string name, bool value) { }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip played so far, in order: there is no sound device.</summary>
        public static readonly List<string> Played = new List<string>();

        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;

        public void Play() => Played.Add(clip == null ? null : clip.name);
    }

    public class CanvasGroup : Component
    {
        public bool blocksRaycasts = true;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeReference : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The tooltip text is dropped here, while Unity keeps it to show in the Inspector.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    /// <summary>Orders the class's Start and Update among the others': lower first, 0 unless set.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order) => this.order = order;
        public int order { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type argument is ignored, so nothing is added to the object, unlike Unity, which
        /// adds the required component when the script is added in the editor.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.Rendering
{
    // Unity keeps this enum in UnityEngine; here it also gives the game's `using UnityEngine.Rendering` a namespace.
    public enum DepthTextureMode { None, Depth }
}
