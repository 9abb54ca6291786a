/*
 * Applies one of several antialiasing shaders to a camera's rendered image. Every frame,
 * OnRenderImage calls CheckResources, which re-checks platform support and creates one material
 * per assigned shader, reusing a material whose shader is unchanged. If the SSAA shader is missing
 * or unsupported, the component disables itself and the frame is copied unchanged. Otherwise the
 * mode selects a material and a blit, and a mode whose material could not be made falls back to a
 * plain copy. Materials made here are tracked and destroyed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.PostProcessing
{
    [ExecuteInEditMode]
    [RequireComponent (typeof (Camera))]
    public class AntialiasingEffect : MonoBehaviour
    {
        public AAMode		mode							= AAMode.FXAA3Console;

        /// <summary>
        /// offsetScale and blurRadius go only to the NFAA material, and the edge values below go
        /// only to FXAA3Console.
        /// </summary>
        public float		offsetScale						= 0.2f;
        public float		blurRadius						= 18.0f;
        public float		edgeThresholdMin				= 0.05f;
        public float		edgeThreshold					= 0.2f;
        public float		edgeSharpness					= 4.0f;

        // interesting for debugging
        public bool			showGeneratedNormals			= false;

        /// <summary>
        /// This chooses pass 2 instead of pass 1 for DLAA's second blit.
        /// </summary>
        public bool			dlaaSharp						= false;

        
        public Shader		ssaaShader;
        private Material	ssaa;
        
        public Shader		dlaaShader;
        private Material	dlaa;
        
        public Shader		nfaaShader;
        private Material	nfaa;
        
        public Shader		shaderFXAAPreset2;
        private Material	materialFXAAPreset2;

        public Shader		shaderFXAAPreset3;
        private Material	materialFXAAPreset3;

        public Shader		shaderFXAAII;
        private Material	materialFXAAII;
        
        public Shader		shaderFXAAIII;
        private Material	materialFXAAIII;

        protected bool		supportDX11						= false;
        protected bool		supportHDRTextures				= true;

        protected bool		isSupported						= true;		
        
        /// <summary>
        /// Each material made by CreateMaterial is recorded here so OnDestroy can free it. A
        /// replaced material stays in the list until then.
        /// </summary>
        private List<Material> createdMaterials				= new List<Material>();

        /// <summary>
        /// The result is null when the mode's material has not been created yet or its shader is
        /// missing or unsupported.
        /// </summary>
        public Material CurrentAAMaterial()
        {
            Material mat = null;

            switch (mode)
            {
                case AAMode.FXAA3Console: mat = materialFXAAIII; break;
                case AAMode.FXAA2: mat = materialFXAAII; break;
                case AAMode.FXAA1PresetA: mat = materialFXAAPreset2; break;
                case AAMode.FXAA1PresetB: mat = materialFXAAPreset3; break;

                case AAMode.NFAA: mat = nfaa; break;
                case AAMode.SSAA: mat = ssaa; break;
                case AAMode.DLAA: mat = dlaa; break;
                default: mat = null; break;
            }

            return mat;
        }

        public bool CheckResources ()
        {
            // Passing false requests no depth texture. The return value is ignored because any
            // failure is already recorded in isSupported.
            CheckSupport(false);

            materialFXAAPreset2 = CreateMaterial(shaderFXAAPreset2, materialFXAAPreset2);
            materialFXAAPreset3 = CreateMaterial(shaderFXAAPreset3, materialFXAAPreset3);
            materialFXAAII = CreateMaterial(shaderFXAAII, materialFXAAII);
            materialFXAAIII = CreateMaterial(shaderFXAAIII, materialFXAAIII);
            nfaa = CreateMaterial(nfaaShader, nfaa);
            ssaa = CreateMaterial(ssaaShader, ssaa);
            dlaa = CreateMaterial(dlaaShader, dlaa);

            // Only the SSAA shader gates overall support, so the whole effect turns off without it
            // even when an FXAA mode is selected.
            if (!ssaaShader || !ssaaShader.isSupported) // unsupported
            {
                NotSupported();
                ReportAutoDisable();
            }

            return isSupported;
        }

        /// <summary>
        /// The existing material is returned when it already uses a supported s. A missing shader
        /// logs and returns null, and an unsupported one returns null silently. New materials get
        /// DontSave so they are not saved with the scene.
        /// </summary>
        protected Material CreateMaterial (Shader s, Material m2Create)
        {
            if (!s)
            {
                Debug.Log("Missing shader in " + this);
                return null;
            }

            if (m2Create && (m2Create.shader == s) && (s.isSupported))
                return m2Create;

            if (!s.isSupported)
            {
                return null;
            }
            else
            {
                m2Create = new Material(s);
                createdMaterials.Add(m2Create);
                m2Create.hideFlags = HideFlags.DontSave;

                return m2Create;
            }
        }

        /// <summary>
        /// Clearing enabled stops Unity from calling OnRenderImage. OnEnable resets isSupported so
        /// that re-enabling tries again.
        /// </summary>
        protected void NotSupported ()
        {
            enabled = false;
            isSupported = false;
        }

        protected void ReportAutoDisable()
        {
            Debug.LogWarning("The image effect " + this + " has been disabled as it's not supported on the current platform.");
        }

        protected bool CheckSupport (bool needDepth)
        {
            isSupported = true;
            supportHDRTextures = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf);
            // A graphicsShaderLevel of 50 corresponds to shader model 5.0.
            supportDX11 = SystemInfo.graphicsShaderLevel >= 50 && SystemInfo.supportsComputeShaders;

            if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures)
            {
                NotSupported();
                return false;
            }

            if (needDepth && !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth))
            {
                NotSupported();
                return false;
            }

            if (needDepth)
                GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;

            return true;
        }

        protected void Start ()
        {
            CheckResources ();
        }

        private void OnEnable ()
        {
            isSupported = true;
        }

        private void OnDestroy ()
        {
            RemoveCreatedMaterials ();
        }

        /// <summary>
        /// Items are taken from the front until the list is empty, and Object.Destroy frees each
        /// one at the end of the frame.
        /// </summary>
        private void RemoveCreatedMaterials ()
        {
            while (createdMaterials.Count > 0)
            {
                Material mat = createdMaterials[0];
                createdMaterials.RemoveAt(0);
                UnityEngine.Object.Destroy(mat);
            }
        }

        public void OnRenderImage (RenderTexture source, RenderTexture destination)
        {

            // When the check fails, the source is still copied so that the destination receives an
            // image.
            if (CheckResources()==false)
            {
                Graphics.Blit (source, destination);
                return;
            }

            // FXAA antialiasing modes

            if (mode == AAMode.FXAA3Console && (materialFXAAIII != null))
            {
                materialFXAAIII.SetFloat("_EdgeThresholdMin", edgeThresholdMin);
                materialFXAAIII.SetFloat("_EdgeThreshold", edgeThreshold);
                materialFXAAIII.SetFloat("_EdgeSharpness", edgeSharpness);

                Graphics.Blit(source, destination, materialFXAAIII);
            }
            else if (mode == AAMode.FXAA1PresetB && (materialFXAAPreset3 != null))
            {
                Graphics.Blit(source, destination, materialFXAAPreset3);
            }
            else if (mode == AAMode.FXAA1PresetA && materialFXAAPreset2)
            {
                // Anisotropic filtering is raised to 4 for this pass only and then reset to 0, so
                // later users of source see it unchanged.
                source.anisoLevel = 4;
                Graphics.Blit(source, destination, materialFXAAPreset2);
                source.anisoLevel = 0;
            }
            else if (mode == AAMode.FXAA2 && materialFXAAII)
            {
                Graphics.Blit(source, destination, materialFXAAII);
            }
            else if (mode == AAMode.SSAA && ssaa)
            {
                Graphics.Blit(source, destination, ssaa);
            }
            else if (mode == AAMode.DLAA && dlaa)
            {
                source.anisoLevel = 0;
                // Pass 0 renders into a temporary target of the same size, then pass 1 or 2 writes
                // to the destination. The temporary is released afterwards.
                RenderTexture interim = RenderTexture.GetTemporary(source.width, source.height);
                Graphics.Blit(source, interim, dlaa, 0);
                Graphics.Blit(interim, destination, dlaa, dlaaSharp ? 2 : 1);
                RenderTexture.ReleaseTemporary(interim);
            }
            else if (mode == AAMode.NFAA && nfaa)
            {
                source.anisoLevel = 0;
                nfaa.SetFloat("_OffsetScale", offsetScale);
                nfaa.SetFloat("_BlurRadius", blurRadius);

                // With showGeneratedNormals set, pass 1 shows the generated normals for debugging
                // instead of the smoothed image from pass 0.
                Graphics.Blit(source, destination, nfaa, showGeneratedNormals ? 1 : 0);
            }
            else
            {
                // just copy
                Graphics.Blit (source, destination);
            }
        }
    }
}
