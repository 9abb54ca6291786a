/*
 * An enum naming seven antialiasing modes.
 */
namespace UnityEngine.PostProcessing
{
    public enum AAMode
    {
        FXAA3Console,
        FXAA2,
        FXAA1PresetA,
        FXAA1PresetB,
        NFAA,
        SSAA,
        DLAA
    }
}
