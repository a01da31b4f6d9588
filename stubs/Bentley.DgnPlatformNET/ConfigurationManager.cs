// Stand-in for MicroStation's Bentley.DgnPlatformNET.ConfigurationManager (MicroStation, a CAD host,
// is not rebuilt): a configuration variable is read from the process environment.
using System;

namespace Bentley.DgnPlatformNET
{
    public static class ConfigurationManager
    {
        public static string GetVariable(string name)
        {
            // MicroStation's ConfigurationManager reads its own configuration variables. This stub
            // reads the process environment instead.
            return Environment.GetEnvironmentVariable(name);
        }

        public static bool IsVariableDefined(string name)
        {
            return GetVariable(name) != null;
        }
    }
}
