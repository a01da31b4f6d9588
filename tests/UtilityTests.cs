/*
 * Exercises Utility's registry access, install-folder resolution, smart-move callback, wildcard
 * renaming and version checks, using real HKEY_CURRENT_USER keys and process environment
 * variables. Each test resets the static callback, environment variables or registry keys it
 * changes, so that later tests start from the default state. The private MoveToGrid method serves
 * only as a callback reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Example;
using Microsoft.Win32;
using Xunit;

// The tests set environment variables and registry values: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BaseUtility.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void RegistryValueIsWrittenUnderTheProductKeyReadBackAndDeletedByNull()
        {
            ApplicationConfiguration.ProductInforService = new ProductInforService();
            Utility.WriteRegistryValue("Connection", "Data Source=a.db;");
            // The value lands under "SOFTWARE\Bentley\" plus the product key built from the
            // registered service.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Bentley\\Bentley Substation Example_10_PS"))
            {
                Assert.Equal("Data Source=a.db;", key.GetValue("Connection"));
            }
            Assert.Equal("Data Source=a.db;", Utility.ReadRegistryValue("Connection"));
            // Writing null removes the value, so the read that follows returns null.
            Utility.WriteRegistryValue("Connection", null);
            Assert.Null(Utility.ReadRegistryValue("Connection"));
        }

        [Fact]
        public void ProjectManagerPopsUpUnlessHideProjectManagerIsOne()
        {
            const string keyName = "Software\\Bentley\\Bentley Substation China";
            // Passing false lets the delete succeed when the key is absent. The first assertion
            // then shows that a missing key means the manager pops up.
            Registry.CurrentUser.DeleteSubKeyTree(keyName, false);
            Assert.True(Utility.IsPopupProjectManager());
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
            {
                Assert.True(Utility.IsPopupProjectManager());
                // Integer 1 hides the manager while integer 2 does not.
                key.SetValue("HideProjectManager", 1);
                Assert.False(Utility.IsPopupProjectManager());
                key.SetValue("HideProjectManager", 2);
                Assert.True(Utility.IsPopupProjectManager());
                key.SetValue("HideProjectManager", "0");
                Assert.False(Utility.IsPopupProjectManager());
            }
            Registry.CurrentUser.DeleteSubKeyTree(keyName, false);
        }

        [Fact]
        public void InstallFoldersLieUnderRootDirOrElseTheAssembliesFolder()
        {
            // With _ROOTDIR unset, these root folders fall back to the directory of the assembly
            // containing Utility.
            Environment.SetEnvironmentVariable("_ROOTDIR", null);
            Assert.Equal(Path.GetDirectoryName(typeof(Utility).Assembly.Location), Utility.AssembliesPath);
#pragma warning disable 618
            Assert.Equal(Utility.AssembliesPath, Utility.ApplicationPath);
#pragma warning restore 618
            Assert.Equal(Utility.AssembliesPath, Utility.PowerPlatformPath);

            // With _ROOTDIR set, PowerPlatformPath is that value and the other folders are built
            // beneath it. SqlScripts, for example, sits two levels down under Electrical.
            Environment.SetEnvironmentVariable("_ROOTDIR", "/opt/substation");
            Assert.Equal("/opt/substation", Utility.PowerPlatformPath);
            Assert.Equal("/opt/substation/Icons", Utility.IconsPath);
            Assert.Equal("/opt/substation/Electrical", Utility.ElectricalPath);
            Assert.Equal("/opt/substation/Electrical/SqlScripts", Utility.ElectricalSqlScriptsPath);
            // The reset keeps later tests on the assembly-folder fallback.
            Environment.SetEnvironmentVariable("_ROOTDIR", null);
        }

        /// <summary>
        /// Callback in the shape SmartMove calls: it receives the point as a two-element list and
        /// changes it in place, so rounding 1.2 and 3.7 gives 1 and 4.
        /// </summary>
        static void MoveToGrid(List<double> xy)
        {
            xy[0] = Math.Round(xy[0]);
            xy[1] = Math.Round(xy[1]);
        }

        [Fact]
        public void SmartMoveGivesBackTheCallbacksPointAndKeepsItWithoutOne()
        {
            double x = 1.2, y = 3.7;
            // With no callback, SmartMove leaves the point untouched.
            Utility.CallBackSmartMove = null;
            Utility.SmartMove(ref x, ref y);
            Assert.Equal(1.2, x);
            Assert.Equal(3.7, y);

            // MoveToGrid is private and static, so GetMethod finds it only with both NonPublic and
            // Static flags.
            Utility.CallBackSmartMove = typeof(UtilityTests).GetMethod("MoveToGrid", BindingFlags.NonPublic | BindingFlags.Static);
            Utility.SmartMove(ref x, ref y);
            // The callback is cleared before asserting, so a failing assertion cannot leave it set
            // for other tests.
            Utility.CallBackSmartMove = null;
            Assert.Equal(1, x);
            Assert.Equal(4, y);
        }

        /// <summary>
        /// A "*" in the old name matches any run of text, and every match is replaced: "APBPC" with
        /// "*P*" to "*XYZ*" gives "AXYZBXYZC". "ab1" matches "AB*" only when caseSense is false. An
        /// empty old name matches only empty input. When no replacement happens, the method returns
        /// false and hands back the input unchanged.
        /// </summary>
        [Theory]
        [InlineData("AB1", "AB*", "*GH5*", false, true, "GH51")]
        [InlineData("CD1", "*D1", "JK6*", false, true, "JK6")]
        [InlineData("APBPC", "*P*", "*XYZ*", false, true, "AXYZBXYZC")]
        [InlineData("ab1", "AB*", "CD*", false, true, "CD1")]
        [InlineData("ab1", "AB*", "CD*", true, false, "ab1")]
        [InlineData("", "", "New", false, true, "New")]
        [InlineData("ab1", "", "New", false, false, "ab1")]
        [InlineData("CD1", "AB", "*", false, false, "CD1")]
        [InlineData("AB1", "*", "*", false, false, "AB1")]
        public void ReplaceNameReplacesWildcardMatches(string input, string oldName, string newName, bool caseSense, bool replaced, string output)
        {
            string result;
            Assert.Equal(replaced, Utility.ReplaceName(input, oldName, newName, caseSense, false, out result));
            Assert.Equal(output, result);
        }

        [Fact]
        public void DistinctSymbolNamesKeepsEachNameOnce()
        {
            // Empty entries are dropped, names keep their first-seen order, and the result is
            // wrapped in semicolons.
            Assert.Equal(";A;B;C;", Utility.DistinctSymbolNames("A;B;;A;C;B"));
        }

        [Fact]
        public void SqlServerVersionIsSupportedFromTen()
        {
            // A bare major part fails here, while the full "10.50.1600" passes.
            Assert.False(Utility.IsSupportedSqlVersion("10"));
            Assert.False(Utility.IsSupportedSqlVersion("9.00.5000"));
            Assert.True(Utility.IsSupportedSqlVersion("10.50.1600"));
        }

        [Fact]
        public void DatabaseVersionsAreComparedPartByPart()
        {
            // Each dotted part takes four digits: "10.2.3" becomes 10|0002|0003|0000 =
            // 10000200030000, with the missing fourth part counted as zero. More than four parts,
            // or a part longer than four digits, yields 0.
            Assert.Equal(10000200030000L, Utility.DBVerToLong("10.2.3"));
            Assert.Equal(0L, Utility.DBVerToLong("1.2.3.4.5"));
            Assert.Equal(0L, Utility.DBVerToLong("10.12345"));
            // In these cases versions from 10.0.0 up are accepted, and a four-part version
            // starting at 9 is not.
            Assert.False(Utility.IsPermitUpgradeDB("9.9.9"));
            Assert.True(Utility.IsPermitUpgradeDB("10.0.0"));
            Assert.True(Utility.IsPermitUpgradeDB("10.1"));
            Assert.False(Utility.IsPermitUpgradeDB("9.0.0.1"));
        }

        [Fact]
        public void IsEqualWithinTheTolerance()
        {
            // A difference of 0.0005 lies within the 0.001 tolerance, while 0.002 does not.
            Assert.True(Utility.IsEqual(1.0, 1.0005, 0.001));
            Assert.False(Utility.IsEqual(1.0, 1.002, 0.001));
        }
    }
}
