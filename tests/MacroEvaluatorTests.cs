/*
 * Checks how MacroEvaluator expands $(NAME) macros and pw: paths, and how it expands and contracts
 * the Data Source part of a connection string. xUnit builds a new instance for each test, so the
 * constructor sets the environment variables the macros resolve from before every test.
 */
using System;
using Xunit;

namespace BaseUtility.Tests
{
    public class MacroEvaluatorTests
    {
        /// <summary>
        /// These two constants are one connection string before and after expansion with the
        /// constructor's variables. The contraction test checks the reverse direction.
        /// </summary>
        const string MacroConnection = "Provider=SQLite;Data Source=$(_USTN_WORKSPACESTANDARDS)$(_USTN_APPLICATION)/Databases/demo.db;Version=3;Pooling=True";
        const string ExpandedConnection = "Provider=SQLite;Data Source=/tmp/ws/Substation/Databases/demo.db;Version=3;Pooling=True";

        public MacroEvaluatorTests()
        {
            // The trailing slash matters: the two macros are concatenated with no separator, so
            // together they yield "/tmp/ws/Substation".
            Environment.SetEnvironmentVariable("_USTN_WORKSPACESTANDARDS", "/tmp/ws/");
            Environment.SetEnvironmentVariable("_USTN_APPLICATION", "Substation");
            Environment.SetEnvironmentVariable("PW_WORKDIR", "/tmp/pwwork");
            // A macro whose value is itself a pw: path is expanded further into the PW_WORKDIR
            // folder, as the second assertion below shows.
            Environment.SetEnvironmentVariable("PW_ROOT", "pw://server:ds/Documents/");
        }

        [Fact]
        public void ExpandMacrosPathExpandsVariablesAndProjectWisePaths()
        {
            Assert.Equal("/tmp/ws/Substation/a.dgn", MacroEvaluator.ExpandMacrosPath("$(_USTN_WORKSPACESTANDARDS)$(_USTN_APPLICATION)/a.dgn"));
            Assert.Equal("/tmp/pwwork/server:ds/Documents/a.dgn", MacroEvaluator.ExpandMacrosPath("$(PW_ROOT)a.dgn"));
            Assert.Equal("/tmp/pwwork/server:ds/Documents/a.dgn", MacroEvaluator.ExpandMacrosPath("pw://server:ds/Documents/a.dgn"));
            // Null and empty input pass through unchanged rather than throwing.
            Assert.Null(MacroEvaluator.ExpandMacrosPath(null));
            Assert.Equal("", MacroEvaluator.ExpandMacrosPath(""));
        }

        [Fact]
        public void DataSourceOfAConnectionIsExpanded()
        {
            Assert.Equal(ExpandedConnection, MacroEvaluator.EvaluateDataSourceMacros(MacroConnection));
            Assert.Equal("/tmp/ws/Substation/Databases/demo.db", MacroEvaluator.GetEvaluatedDataSource(MacroConnection));
            // Without a Data Source key the connection comes back untouched. The evaluated data
            // source is then an empty string, not null.
            Assert.Equal("Provider=SQLite;Version=3", MacroEvaluator.EvaluateDataSourceMacros("Provider=SQLite;Version=3"));
            Assert.Equal("", MacroEvaluator.GetEvaluatedDataSource("Provider=SQLite;Version=3"));
        }

        [Fact]
        public void DataSourceInTheWorkspaceDatabasesFolderIsContractedToMacros()
        {
            Assert.Equal(MacroConnection, MacroEvaluator.ContractPathToMacro(ExpandedConnection));
            string elsewhere = "Provider=SQLite;Data Source=/tmp/other/demo.db;Version=3";
            // A data source outside /tmp/ws/Substation/Databases is returned exactly as given.
            Assert.Equal(elsewhere, MacroEvaluator.ContractPathToMacro(elsewhere));
        }
    }
}
