/*
 * Enumerates asset states; only NotReady is defined.
 */
namespace Engine
{
    public enum AssetStatus
    {
        NotReady
    }
}
