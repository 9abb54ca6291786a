// Stand-in for Unity's rendering types: Camera, Renderer, TrailRenderer, Shader, Material,
// RenderTexture and Graphics. There is no GPU: Graphics.Blit records each blit in Graphics.Blits.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The first enabled camera on an active object.
        /// </summary>
        public static Camera main
        {
            get { return (Camera)PlayerLoop.m_Behaviours.Find(b => b is Camera && PlayerLoop.IsRunning(b)); }
        }

        public DepthTextureMode depthTextureMode { get; set; }
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor { get; set; }

        public Color endColor { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Every shader is found; whether it is supported is for the host to set.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public bool isSupported { get; set; } = true;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return m_Floats.TryGetValue(name, out float value) ? value : 0f;
        }
    }

    public enum RenderTextureFormat
    {
        Depth = 1,
        ARGBHalf = 2
    }

    public class RenderTexture : Object
    {
        public RenderTexture(int width, int height, int depth = 0)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; set; }

        public int height { get; set; }

        public int anisoLevel { get; set; }

        public static RenderTexture GetTemporary(int width, int height)
        {
            return new RenderTexture(width, height);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Host only: one entry per Blit, oldest first.
        /// </summary>
        public static List<BlitCall> Blits = new List<BlitCall>();

        public class BlitCall
        {
            public RenderTexture Source;
            public RenderTexture Destination;
            public Material Material;
            public int Pass;
            public int SourceAnisoLevel;
        }

        /// <summary>
        /// Without a material it is a plain copy; pass -1 means all passes.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat = null, int pass = -1)
        {
            Blits.Add(new BlitCall { Source = source, Destination = dest, Material = mat, Pass = pass, SourceAnisoLevel = source.anisoLevel });
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Empty: only here so that the game's using line compiles.
    /// </summary>
    public enum CameraEvent
    {
    }
}
