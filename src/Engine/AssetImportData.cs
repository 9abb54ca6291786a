using UnityEngine;
namespace Engine
{
    /// <summary>
    /// 资源导入配置文件
    /// </summary>
    public class AssetImportData
    {
        public string m_assetsVersion =string.Empty;       //资源版本
        public bool m_bEncrypt = false;                    //是否加密
        public bool m_bCompress = false;                   //是否压缩
        /// <summary>
        /// Null until assigned, so readers must check it before iterating.
        /// </summary>
        public AssetBaseData[] m_assetBaseData = null;     //资源数据列表

    }

    /// <summary>
    /// 资源信息
    /// </summary>
    public class AssetBaseData
    {
        public string m_strAssetName=string.Empty;         //资源名称
        public string m_strAssetPath;                      //资源路径
        public string m_strCode = string.Empty;            //资源校验码
        public string m_assetExtension;                    //资源类型
    }
}
