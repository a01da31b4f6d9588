namespace Bentley.Electrical.API.Service
{
    /// <summary>
    /// 产品一般信息的接口
    /// </summary>
    public interface IProductInforService
    {
        /// <summary>
        /// 项目目录的图标的路径
        /// </summary>
        string ProjectFolderIconPath { get;}

        /// <summary>
        /// 应用程序的名称
        /// </summary>
        string ApplicationName { get; }

        /// <summary>
        /// 产品名称
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// 产品简称
        /// </summary>
        string ShortProductName { get; }

        /// <summary>
        /// 产品实际显示的名称
        /// </summary>
        string DisplayProductName { get; }

        /// <summary>
        /// 版本号（例如：10.3）
        /// </summary>
        string SelectVersion { get; }

        /// <summary>
        /// 平台的简称（例如:PS）
        /// </summary>
        string PlatformShortName { get; }

        /// <summary>
        /// 获取程序数据路径
        /// </summary>
        string GetApplicationDataPath();

        /// <summary>
        /// 获取程序执行程序的名称
        /// </summary>
        string StartExeName { get; }

        /// <summary>
        /// Splash界面显示图片名称
        /// </summary>
        string SplashScreenImgFileName { get; }

        /// <summary>
        /// 欢迎图片名称
        /// </summary>
        string WelcomeBannerImgFileName { get; }

        /// <summary>
        /// 在线帮助文件的名称
        /// </summary>
        string HelpFileName { get; }

        /// <summary>
        /// 是否是支持液压模块
        /// </summary>
        bool IsSupportHydraulicMode { get; }

        /// <summary>
        /// 是否是支持气动模块
        /// </summary>
        bool IsSupportPneumaticMode { get; }
    }
}
