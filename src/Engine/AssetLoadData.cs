/*
 * Holds the load record for one asset: its path, the loaded object, its load status and its
 * AssetBundle. Dispose sets the path, object and status back to their initial values, so the
 * status reads NotReady again.
 */
using UnityEngine;

namespace Engine
{
    /// <summary>
    /// 资源加载数据类
    /// </summary>
    public class AssetLoadData
    {
        public string m_strAssetPath = string.Empty;             // 资源路径
        public Object m_assetObject = null;                      // 资源对象
        public AssetStatus m_loadedStatus = AssetStatus.NotReady;// 资源加载状态
        public AssetBundle m_assetBundle = null;                 // ab资源对象
        /// <summary>
        /// 退出释放
        /// </summary>
        public void Dispose()
        {
            m_strAssetPath = string.Empty;
            m_assetObject = null;
            m_loadedStatus = AssetStatus.NotReady;
        }
    }
}
