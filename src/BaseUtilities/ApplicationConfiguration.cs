/*
 * Holds the process-wide product-information service and derives two things from it: a product key
 * such as "Bentley Substation Example_10_PS", and the local working copy of a "pw:" path.
 * ProductInforService must be set before the key property is read, or the getter dereferences
 * null.
 */
using System;
using System.IO;
using Bentley.DgnPlatformNET;
using Bentley.Electrical.API.Service;

namespace BaseUtility
{
    public static class ApplicationConfiguration
    {
        public static IProductInforService ProductInforService { get; set; }

        public static string ProductName_MajorVersion_PlatformShortName
        {
            get
            {
                // Only the text before the first dot is kept, so "10.3" gives "10". A version with
                // no dot is used whole.
                string majorVersion = ProductInforService.SelectVersion.Split('.')[0];
                return ProductInforService.ProductName + "_" + majorVersion + "_" + ProductInforService.PlatformShortName;
            }
        }

        public static bool IsPWPath(string path)
        {
            return path != null && path.StartsWith("pw:", StringComparison.OrdinalIgnoreCase);
        }

        public static string GetWorkingFile(string pwPath)
        {
            string documentPath = pwPath.Substring(3).TrimStart('/', '\\').Replace('\\', Path.DirectorySeparatorChar);
            return Path.Combine(ConfigurationManager.GetVariable("PW_WORKDIR"), documentPath);
        }

        public static string GetPwFile(string path)
        {
            if (!IsPWPath(path))
                return path;
            return GetWorkingFile(path);
        }
    }
}
