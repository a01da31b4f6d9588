/*
 * Static helpers for the host application: reading and writing a per-product registry key,
 * resolving install folders, and string and version utilities. The install folders form a chain:
 * AssembliesPath comes from the running assembly, PowerPlatformPath prefers the _ROOTDIR
 * configuration variable and falls back to AssembliesPath, and the Icons and Electrical folders
 * hang off it. ReplaceName turns a wildcard rename rule into a regular expression. DBVerToLong
 * packs dotted versions into comparable numbers for IsPermitUpgradeDB.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace BaseUtility
{
    public class Utility
    {
      /// <summary>
      /// Optional hook that SmartMove invokes as a static method with a single List&lt;double&gt;
      /// argument. While it is null, SmartMove leaves the coordinates unchanged.
      /// </summary>
      public static MethodInfo CallBackSmartMove;
      static string m_strApplicationPath;
      static string m_strAssembliesPath;

        /// <summary>
        /// The coordinates are boxed in a list so the callback can change them in place, and they
        /// are read back from index 0 and 1 after the call.
        /// </summary>
        public static void SmartMove(ref double x, ref double y)
        {
            if (CallBackSmartMove != null)
            {
                List<double> listxy = new List<double>();
                listxy.Add(x);
                listxy.Add(y);
                CallBackSmartMove.Invoke(null, new object[] { listxy });
                x = listxy[0];
                y = listxy[1];
            }
        }

        /// <summary>
        /// Opening the key read-only and creating it when absent means a read can leave an empty
        /// key behind. The return is null when the value is not there.
        /// </summary>
        public static object ReadRegistryValue(string strValueName)
        {
            RegistryKey HKCU = Registry.CurrentUser;
            RegistryKey subkey = HKCU.OpenSubKey("SOFTWARE\\Bentley\\" + ApplicationConfiguration.ProductName_MajorVersion_PlatformShortName, false);
            if (subkey == null)
                subkey = HKCU.CreateSubKey("SOFTWARE\\Bentley\\" + ApplicationConfiguration.ProductName_MajorVersion_PlatformShortName);
            object oKeyValue = subkey.GetValue(strValueName);
            subkey.Close();
            return oKeyValue;

        }

        public static void WriteRegistryValue(string strValueName, object oValueValue)
        {
            RegistryKey HKCU = Registry.CurrentUser;
            RegistryKey subkey = HKCU.OpenSubKey("SOFTWARE\\Bentley\\" + ApplicationConfiguration.ProductName_MajorVersion_PlatformShortName, true);
            if (subkey == null)
                subkey = HKCU.CreateSubKey("SOFTWARE\\Bentley\\" + ApplicationConfiguration.ProductName_MajorVersion_PlatformShortName);
            // A null value removes the entry. The false argument keeps DeleteValue from throwing
            // when the entry does not exist.
            if (oValueValue == null)
            {
                subkey.DeleteValue(strValueName, false);
            }
            else
            {
                subkey.SetValue(strValueName, oValueValue);
            }
            subkey.Close();

        }

        [System.Obsolete("For the path to the main .exe, use PowerPlatformPath instead.  For the path to Assemblies, use AssembliesPath.")]
        public static string ApplicationPath
        {
            get
            {
                if (m_strApplicationPath == null)
                {
                    Module thisModule = Assembly.GetExecutingAssembly().GetModules()[0];

                    m_strApplicationPath = Directory.GetParent(thisModule.FullyQualifiedName).FullName;
                }
                return m_strApplicationPath;
            }
        }

        /// <summary>
        /// Computed once from the folder of the executing assembly's first module and cached;
        /// ApplicationPath computes the same folder.
        /// </summary>
        public static string AssembliesPath
        {
            get
            {
                if (m_strAssembliesPath == null)
                {
                    Module thisModule = Assembly.GetExecutingAssembly().GetModules()[0];

                    m_strAssembliesPath = Directory.GetParent(thisModule.FullyQualifiedName).FullName;
                }
                return m_strAssembliesPath;
            }

        }

        /// <summary>
        /// Not cached: _ROOTDIR is checked on every call, so a later definition of the variable
        /// takes effect.
        /// </summary>
        public static string PowerPlatformPath
        {
            get
            {
                if (!Bentley.DgnPlatformNET.ConfigurationManager.IsVariableDefined("_ROOTDIR"))
                    return AssembliesPath;
                return Bentley.DgnPlatformNET.ConfigurationManager.GetVariable("_ROOTDIR");
            }
        }

        public static string IconsPath
        {
            get
            {
                return Path.Combine(PowerPlatformPath, "Icons");
            }
        }

        public static string ElectricalPath
        {
            get
            {
                return Path.Combine(PowerPlatformPath, "Electrical");
            }
        }

        public static string ElectricalSqlScriptsPath
        {
            get
            {
                return Path.Combine(ElectricalPath, "SqlScripts");
            }
        }

        /// <summary>
        /// The test is strict, so a difference exactly equal to dTol counts as unequal.
        /// </summary>
        public static bool IsEqual(double d1, double d2, double dTol)
        {
            if (Math.Abs(d1 - d2) < dTol)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drops empty and repeated names with case-sensitive comparison, and the result always
        /// starts and ends with ';', e.g. "A;B;A;;C" gives ";A;B;C;" and "" gives ";".
        /// </summary>
        public static string DistinctSymbolNames(string symbolNames)
        {
            string retSymbolNames = ";";
            string[] splitNames = symbolNames.Split(';');
            List<string> listNames = new List<string>();
            foreach (string name in splitNames)
            {
                if (name == string.Empty)
                    continue;
                if (!listNames.Contains(name))
                {
                    listNames.Add(name);
                    retSymbolNames += name + ";";
                }
            }
            return retSymbolNames;
        }

        /// <summary>
        /// Shows the popup unless the key exists and holds the int 1 under HideProjectManager.
        /// </summary>
        public static bool IsPopupProjectManager()
        {
            bool bIsPopup = true;
            string keyAdd = "Software\\Bentley\\Bentley Substation China";
            RegistryKey key = Registry.CurrentUser.OpenSubKey(keyAdd, false);
            if (key == null)
                return bIsPopup;
            object objVal = key.GetValue("HideProjectManager");
            key.Close();
            if (objVal == null)
                return bIsPopup;
            if (objVal is int)
            {
                if ((int)objVal == 1)
                {
                    return false;
                }
                else
                {
                    return bIsPopup;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Only the text before the first dot is parsed, e.g. "10.50.1600" gives 10 and is
        /// supported and "9.00" is not. A version with no dot is rejected, and a non-numeric prefix
        /// makes int.Parse throw.
        /// </summary>
        public static bool IsSupportedSqlVersion(string SqlVersion)
        {
            int iDotStartIndex = SqlVersion.IndexOf(".");
            if (iDotStartIndex < 0)
                return false;
            else
            {
                int iMajorVersion = int.Parse(SqlVersion.Substring(0, iDotStartIndex));
                if (iMajorVersion >= 10)
                    return true;
                else
                    return false;
            }
        }

        public static void TestReplaceName()
        {
            string out1;
            ReplaceName("AB1", "AB*", "*GH5", false, false, out out1);
            ReplaceName("AB1", "AB*", "*GH5*", false, false, out out1);
            ReplaceName("CD1", "*D1", "JK6*", false, false, out out1);
            ReplaceName("APBPC", "*P*", "*XYZ*", false, false, out out1);

        }

        /// <summary>
        /// Trailing CR and LF are trimmed first, and the trimmed input is what comes back on
        /// failure. An empty oldname matches only an empty input and then yields newname.
        /// </summary>
        public static bool ReplaceName(string input, string oldname, string newname, bool bCaseSense, bool wildMatch, out string output)
        {
            input = input.TrimEnd('\r', '\n');
            if (oldname.Length == 0)
            {
                if (input.Length == 0 && newname.Length > 0)
                {
                    output = newname;
                    return true;
                }
            }
            else
            {
                // Without wildMatch, a leading or trailing '*' in newname is kept only if oldname
                // has one in the same place: ("AB1", "AB*", "*GH5") strips the first star and
                // gives "GH5".
                if (!wildMatch && newname.Length > 0)
                {
                    if (newname[0] == '*' && oldname[0] != '*')
                    {
                        newname = newname.Substring(1);
                    }
                    if (newname.Length > 0 && newname[newname.Length - 1] == '*' && oldname[oldname.Length - 1] != '*')
                    {
                        newname = newname.Substring(0, newname.Length - 1);
                    }
                    // A star at both ends of both names turns the rule into an unanchored
                    // substring replace: ("APBPC", "*P*", "*XYZ*") becomes "P"→"XYZ" and gives
                    // "AXYZBXYZC".
                    if (newname.Length > 1 && oldname.Length > 1 && newname[0] == '*' && oldname[0] == '*' && newname[newname.Length - 1] == '*' && oldname[oldname.Length - 1] == '*')
                    {
                        oldname = oldname.Substring(1, oldname.Length - 2);
                        newname = newname.Substring(1, newname.Length - 2);
                        wildMatch = true;
                    }
                }

                // Each '*' becomes a numbered capture group, and the listed characters are escaped
                // so they match literally.
                oldname = oldname.Replace("*", "(.*)");
                oldname = oldname.Replace("?", @"\?");
            oldname = oldname.Replace("+", @"\+");
            oldname = oldname.Replace("{", @"\{");
            oldname = oldname.Replace("$", @"\$");
            oldname = oldname.Replace("^", @"\^");
            if (!wildMatch)
                    oldname = "^" + oldname + "$";

                // The stars in newname are replaced in order by ${1} to ${9}, so ("AB1", "AB*",
                // "*GH5*") becomes "GH5${1}" and yields "GH51". Any star after the ninth stays
                // literal.
                for (int i = 1, newindex = newname.IndexOf('*'); newindex > -1 && i < 10; i++, newindex = newname.IndexOf('*'))
                {
                    newname = newname.Substring(0, newindex) + "${" + i + "}" + newname.Substring(newindex + 1);
                }
                if (bCaseSense)
                {
                    newname = System.Text.RegularExpressions.Regex.Replace(input, oldname, newname);
                }
                else
                {
                    newname = System.Text.RegularExpressions.Regex.Replace(input, oldname, newname, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                // An unchanged result counts as no match.
                if (newname != input)
                {
                    output = newname;
                    return true;
                }
            }
            output = input;
            return false;
        }

        public static bool IsDesignTime()
        {
            return false;
        }

        /// <summary>
        /// Each of up to four parts is padded to four digits, and missing parts become "0000":
        /// "10.0.0" gives "0010000000000000", i.e. 10^13. More than four parts, a part over four
        /// characters, or non-numeric text gives 0.
        /// </summary>
        public static long DBVerToLong(string dbVer)
        {
            string[] s = dbVer.Split('.');
            if (s.Length == 0 || s.Length > 4)
                return 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i].Length > 4)
                    return 0;
                sb.Append(s[i].PadLeft(4, '0'));
            }
            for (int i = s.Length; i < 4; i++)
                sb.Append("0000");
            long result = 0;
            if (!long.TryParse(sb.ToString(), out result))
                return 0;
            return result;
        }

        /// <summary>
        /// "9.5" packs to 9×10^12 and is refused. Anything that DBVerToLong turns into 0 is refused
        /// as well.
        /// </summary>
        public static bool IsPermitUpgradeDB(string dbVersion)
        {
            //Only surpport upgrade to 10.0
            if (DBVerToLong(dbVersion) < DBVerToLong("10.0.0"))/*min*/
                return false;
            return true;
        }

    }
}
