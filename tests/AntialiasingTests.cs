/*
 * Runs AntialiasingEffect on the main camera for one frame per mode and inspects the blits logged
 * by the Graphics stub. The checks cover the shader each mode uses, its float settings and pass
 * numbers, the plain-copy fallback when SSAA is unsupported, and the destruction of its materials
 * along with the object.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class AntialiasingTests : GameTest
{
    AntialiasingEffect Effect()
    {
        Restart();
        return Camera.main.GetComponent<AntialiasingEffect>();
    }

    Graphics.BlitCall[] Draw(AntialiasingEffect effect, AAMode mode)
    {
        effect.mode = mode;
        // The log is cleared first so that the array holds only this frame's blits, drawn in the
        // given mode.
        Graphics.Blits.Clear();
        PlayerLoop.Frame(0.1f);
        return Graphics.Blits.ToArray();
    }

    [Fact]
    public void EachModeDrawsWithItsOwnMaterial()
    {
        AntialiasingEffect effect = Effect();
        Graphics.BlitCall fxaa3 = Assert.Single(Draw(effect, AAMode.FXAA3Console));
        Assert.Equal("Hidden/FXAA III", fxaa3.Material.shader.name);
        Assert.Equal(0.05f, fxaa3.Material.GetFloat("_EdgeThresholdMin"));
        Assert.Equal(0.2f, fxaa3.Material.GetFloat("_EdgeThreshold"));
        Assert.Equal(4f, fxaa3.Material.GetFloat("_EdgeSharpness"));
        Assert.Equal("Hidden/FXAA II", Assert.Single(Draw(effect, AAMode.FXAA2)).Material.shader.name);
        Graphics.BlitCall presetA = Assert.Single(Draw(effect, AAMode.FXAA1PresetA));
        Assert.Equal("Hidden/FXAA Preset 2", presetA.Material.shader.name);
        // SourceAnisoLevel is captured at blit time. Reading 4 then, and 0 afterward, shows the
        // effect raises the source's aniso level only for the draw.
        Assert.Equal(4, presetA.SourceAnisoLevel);
        Assert.Equal(0, presetA.Source.anisoLevel);
        Assert.Equal("Hidden/FXAA Preset 3", Assert.Single(Draw(effect, AAMode.FXAA1PresetB)).Material.shader.name);
        Assert.Equal("Hidden/SSAA", Assert.Single(Draw(effect, AAMode.SSAA)).Material.shader.name);

        // DLAA draws twice. Pass 0 writes into an intermediate texture that is the second blit's
        // source, and the second blit uses pass 1, or pass 2 once dlaaSharp is set.
        Graphics.BlitCall[] dlaa = Draw(effect, AAMode.DLAA);
        Assert.Equal(2, dlaa.Length);
        Assert.Equal("Hidden/DLAA", dlaa[0].Material.shader.name);
        Assert.Equal(0, dlaa[0].Pass);
        Assert.Same(dlaa[0].Destination, dlaa[1].Source);
        Assert.Equal(1, dlaa[1].Pass);
        effect.dlaaSharp = true;
        Assert.Equal(2, Draw(effect, AAMode.DLAA)[1].Pass);

        Graphics.BlitCall nfaa = Assert.Single(Draw(effect, AAMode.NFAA));
        Assert.Equal(0.2f, nfaa.Material.GetFloat("_OffsetScale"));
        Assert.Equal(18f, nfaa.Material.GetFloat("_BlurRadius"));
        Assert.Equal(0, nfaa.Pass);
        effect.showGeneratedNormals = true;
        Assert.Equal(1, Assert.Single(Draw(effect, AAMode.NFAA)).Pass);
    }

    [Fact]
    public void WithoutSsaaSupportItCopiesOnceAndTurnsOff()
    {
        AntialiasingEffect effect = Effect();
        effect.ssaaShader.isSupported = false;
        // With SSAA unsupported, the frame makes one plain copy without a material and the effect
        // disables itself, so the next frame blits nothing.
        Graphics.BlitCall copy = Assert.Single(Draw(effect, AAMode.FXAA3Console));
        Assert.Null(copy.Material);
        Assert.False(effect.enabled);
        Assert.Empty(Draw(effect, AAMode.FXAA3Console));
    }

    [Fact]
    public void DestroyingItDestroysItsMaterials()
    {
        AntialiasingEffect effect = Effect();
        // There is one material per AAMode value, cast from 0 to 6. The checks use == because
        // Object's equality treats a destroyed object as null, which Assert.Null would not see.
        Material[] materials = new Material[7];
        for (int i = 0; i < materials.Length; i++)
        {
            effect.mode = (AAMode)i;
            materials[i] = effect.CurrentAAMaterial();
            Assert.True(materials[i] != null);
        }
        Object.Destroy(effect.gameObject);
        // Destroy is deferred, so a frame must run before the materials read as destroyed.
        PlayerLoop.Frame(0.1f);
        Assert.All(materials, material => Assert.True(material == null));
    }
}
