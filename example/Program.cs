/*
 * Registers a product-information implementation with ApplicationConfiguration, then takes a
 * connection string from the first command-line argument. It prints the string's data source with
 * macros evaluated, the whole string expanded, and the expanded string contracted back to macros.
 * Finally it stores the expanded string in the registry and reads it back. The registration must
 * happen first, because the key name printed at the end is read from that service.
 */
using System;
using BaseUtility;
using Bentley.Electrical.API.Service;

namespace Example
{
    /// <summary>
    /// Fixed answers to the product-information queries. SelectVersion "10.3" and PlatformShortName
    /// "PS" feed ApplicationConfiguration's key name, giving "Bentley Substation Example_10_PS".
    /// </summary>
    public class ProductInforService : IProductInforService
    {
        public string ProjectFolderIconPath { get { return "Icons"; } }
        public string ApplicationName { get { return "Substation"; } }
        public string ProductName { get { return "Bentley Substation Example"; } }
        public string ShortProductName { get { return "Substation"; } }
        public string DisplayProductName { get { return "Bentley Substation Example"; } }
        public string SelectVersion { get { return "10.3"; } }
        public string PlatformShortName { get { return "PS"; } }
        /// <summary>
        /// Unlike its neighbours, this returns a computed folder, the assemblies folder from
        /// Utility, rather than a literal.
        /// </summary>
        public string GetApplicationDataPath() { return Utility.AssembliesPath; }
        public string StartExeName { get { return "Example.exe"; } }
        public string SplashScreenImgFileName { get { return "Splash.png"; } }
        public string WelcomeBannerImgFileName { get { return "Welcome.png"; } }
        public string HelpFileName { get { return "Help.chm"; } }
        public bool IsSupportHydraulicMode { get { return false; } }
        public bool IsSupportPneumaticMode { get { return false; } }
    }

    class Program
    {
        static void Main(string[] args)
        {
            ApplicationConfiguration.ProductInforService = new ProductInforService();

            // Run with no arguments, this indexing throws IndexOutOfRangeException before anything
            // is printed.
            string connection = args[0];
            Console.WriteLine("Data Source: " + MacroEvaluator.GetEvaluatedDataSource(connection));
            string expanded = MacroEvaluator.EvaluateDataSourceMacros(connection);
            Console.WriteLine("Expanded: " + expanded);
            Console.WriteLine("Contracted: " + MacroEvaluator.ContractPathToMacro(expanded));

            // The expanded form is stored, not the macro form the user passed in.
            Utility.WriteRegistryValue("Connection", expanded);
            Console.WriteLine("Stored in " + ApplicationConfiguration.ProductName_MajorVersion_PlatformShortName + ": " + Utility.ReadRegistryValue("Connection"));
        }
    }
}
