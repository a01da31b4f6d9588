/*
 * Expands "$(name)" macros in paths and in the Data Source of connection strings, and turns a data
 * source in the workspace Databases folder back into macro form. ExpandMacrosPath does the
 * expansion through ConfigurationManager and ApplicationConfiguration. EvaluateDataSourceMacros
 * and GetEvaluatedDataSource find the Data Source with a shared pattern and pass it to
 * ExpandMacrosPath, while ContractPathToMacro goes the other way.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using Bentley.DgnPlatformNET;

namespace BaseUtility
{
    public static class MacroEvaluator
    {
        public static string ExpandMacrosPath(string macroPath)
        {
            if (string.IsNullOrEmpty(macroPath))
                return macroPath;

            // Lookbehind and lookahead keep the delimiters out of the match, so for "$(ROOT)x.dgn"
            // the match value is just "ROOT", the name given to GetVariable.
            string macroRegexFormat = "(?<={0})[^)]*(?={1})";
            string macroRegex = string.Format(macroRegexFormat, Regex.Escape("$("), Regex.Escape(")"));

            MatchCollection macroMatches = Regex.Matches(macroPath, macroRegex);

            string s = macroPath;
            string evaluatedMacroPath = string.Empty;

            foreach (Match m in macroMatches)
            {

                evaluatedMacroPath = ConfigurationManager.GetVariable(m.Value);

                #region PW macro path evaluate.
                evaluatedMacroPath = ApplicationConfiguration.GetPwFile(evaluatedMacroPath);
                #endregion

                // string.Replace changes every occurrence of this macro at once, so a later match
                // of the same name finds nothing left to replace.
                s = s.Replace("$(" + m.Value + ")", evaluatedMacroPath);
            }

            #region PW macro path evaluate.
            // Only after all macros are substituted is a path that IsPWPath accepts given
            // backslashes in place of forward slashes and passed to GetWorkingFile.
            if (ApplicationConfiguration.IsPWPath(s))
            {
                s = s.Replace(@"/", @"\");
                s = ApplicationConfiguration.GetWorkingFile(s);
            }
            #endregion

            return s;
        }

        public static string EvaluateDataSourceMacros(string connection)
        {
            if (string.IsNullOrEmpty(connection))
                return connection;

            // The value is captured lazily up to the next ';', and a ';' must also come before the
            // key, so a Data Source that starts the string, or ends it without ';', is not matched
            // and the connection is returned as it was.
            string dataSourceRegexPattern = ";\\s*Data\\s+Source\\s*=(.*?);";

            Match m = Regex.Match(connection, dataSourceRegexPattern, RegexOptions.IgnoreCase);
            if (!m.Success)
                return connection;

            return Regex.Replace(connection, Regex.Escape(m.Groups[1].ToString()), ExpandMacrosPath(m.Groups[1].ToString()));
        }

        public static string ContractPathToMacro(string connection)
        {
            if (string.IsNullOrEmpty(connection))
                return connection;

            string dataSourceRegexPattern = ";\\s*Data\\s+Source\\s*=(.*?);";

            Match m = Regex.Match(connection, dataSourceRegexPattern, RegexOptions.IgnoreCase);
            if (m.Success)
            {

                string databaseDir = Path.GetDirectoryName(m.Groups[1].ToString()) + "\\";


                if (!string.IsNullOrEmpty(databaseDir))
                {
                    string workingDir = ApplicationConfiguration.GetPwFile(ConfigurationManager.GetVariable("_USTN_WORKSPACESTANDARDS"));
                    string app = ConfigurationManager.GetVariable("_USTN_APPLICATION");

                    string databaseMacroDir = Path.Combine(workingDir, app, "Databases\\");

                    // The comparison is exact and case-sensitive, and the directory is built with
                    // a trailing backslash, so both sides must match in full.
                    if (databaseDir.Equals(databaseMacroDir))
                    {
                        string databaseName = Path.GetFileName(connection);
                        int index = databaseName.IndexOf(';');
                        if (index > 0)
                        {
                            databaseName = databaseName.Substring(0, index);
                        }
                        return Regex.Replace(connection, Regex.Escape(m.Groups[1].ToString()), "$(_USTN_WORKSPACESTANDARDS)$(_USTN_APPLICATION)/Databases/" + databaseName);
                    }

                }

            }

            return connection;
        }

        public static string GetEvaluatedDataSource(string connection)
        {
            if (string.IsNullOrEmpty(connection))
                return connection;

            string dataSourceRegexPattern = ";\\s*Data\\s+Source\\s*=(.*?);";

            Match m = Regex.Match(connection, dataSourceRegexPattern, RegexOptions.IgnoreCase);
            if (!m.Success)
                return Regex.Escape(m.Groups[1].ToString());

            return ExpandMacrosPath(m.Groups[1].ToString());
        }
    }
}
