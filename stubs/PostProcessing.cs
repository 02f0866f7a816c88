// Engine stand-in (not Unity): the post-processing layer. It makes each effect's renderer from the
// effect's [PostProcess] attribute and calls Render each frame; sheets keep what is set on them and
// each blit is recorded with its pass. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetVector(string name, Vector2 value) => values[name] = value;
        public float GetFloat(string name) => (float)values[name];
    }
}

namespace UnityEngine.Rendering
{
    public struct RenderTargetIdentifier { }

    public sealed class CommandBuffer
    {
        /// <summary>Host side: each blit's sheet and pass, in order.</summary>
        public readonly List<(PostProcessing.PropertySheet sheet, int pass)> blits = new List<(PostProcessing.PropertySheet, int)>();
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public enum PostProcessEvent { BeforeStack }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PostProcessAttribute : Attribute
    {
        public readonly Type renderer;
        /// <summary>
        /// Only the renderer type is kept, and the event, menu item and scene-view flag are
        /// dropped. The library's attribute stores all four as fields.
        /// </summary>
        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true) { this.renderer = renderer; }
    }

    public class ParameterOverride<T>
    {
        public T value;
        public static implicit operator T(ParameterOverride<T> prop) => prop.value;
    }
    public sealed class FloatParameter : ParameterOverride<float> { }
    public sealed class Vector2Parameter : ParameterOverride<Vector2> { }

    public class PostProcessEffectSettings : ScriptableObject { }

    public abstract class PostProcessEffectRenderer
    {
        internal abstract void SetSettings(PostProcessEffectSettings s);
        public abstract void Render(PostProcessRenderContext context);
    }

    public abstract class PostProcessEffectRenderer<T> : PostProcessEffectRenderer where T : PostProcessEffectSettings
    {
        public T settings { get; private set; }
        internal override void SetSettings(PostProcessEffectSettings s) => settings = (T)s;
    }

    public sealed class PropertySheet
    {
        public MaterialPropertyBlock properties { get; } = new MaterialPropertyBlock();
    }

    public sealed class PropertySheetFactory
    {
        readonly Dictionary<Shader, PropertySheet> sheets = new Dictionary<Shader, PropertySheet>();
        public PropertySheet Get(Shader shader)
        {
            if (!sheets.TryGetValue(shader, out var s)) sheets[shader] = s = new PropertySheet();
            return s;
        }
    }

    public sealed class PostProcessRenderContext
    {
        public CommandBuffer command { get; internal set; }
        public RenderTargetIdentifier source { get; internal set; }
        public RenderTargetIdentifier destination { get; internal set; }
        public PropertySheetFactory propertySheets { get; } = new PropertySheetFactory();
    }

    public static class RuntimeUtilities
    {
        /// <summary>
        /// Only records the sheet and pass in cmd.blits, ignoring source, destination and clear.
        /// The library instead adds a fullscreen draw to the command buffer.
        /// </summary>
        public static void BlitFullscreenTriangle(CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet sheet, int pass, bool clear = false)
            => cmd.blits.Add((sheet, pass));
    }

    // Sits on the camera; renders its effects at the end of every frame.
    public sealed class PostProcessLayer : MonoBehaviour
    {
        public List<PostProcessEffectSettings> effects = new List<PostProcessEffectSettings>();
        public readonly PostProcessRenderContext context = new PostProcessRenderContext();
        readonly Dictionary<PostProcessEffectSettings, PostProcessEffectRenderer> renderers = new Dictionary<PostProcessEffectSettings, PostProcessEffectRenderer>();

        void LateUpdate()
        {
            context.command = new CommandBuffer();
            foreach (var s in effects)
            {
                if (!renderers.TryGetValue(s, out var r))
                {
                    r = (PostProcessEffectRenderer)Activator.CreateInstance(s.GetType().GetCustomAttribute<PostProcessAttribute>().renderer);
                    r.SetSettings(s);
                    renderers[s] = r;
                }
                r.Render(context);
            }
        }
    }
}
