/*
 * The numbered test types of a profile. A test's check, data and value mean, by type:
 *   1 Registry: check is a key with its hive (HKEY_CURRENT_USER\Software\Example), data the
 *     value's name, value the text it must hold.
 *   2 File: check is a file path whose file name may hold * and ?, value the FileVersion that a
 *     matching file must have.
 * An empty value asks only that the registry value or a file exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace Configurator
{
    /// <summary>
    /// A test type: TestAction sets IsGood of the first result for an item's test, and
    /// StatAction fills the results of a statistic.
    /// </summary>
    public class TestType
    {
        public string Name;
        public Func<TestParameters, TestParameters> TestAction;
        public Func<TestParameters, TestParameters> StatAction;

        private static readonly Dictionary<int, TestType> Types = new Dictionary<int, TestType>
        {
            { 1, new TestType { Name = "Registry", TestAction = RegistryTest, StatAction = RegistryStat } },
            { 2, new TestType { Name = "File", TestAction = FileTest, StatAction = FileStat } }
        };

        /// <summary>
        /// Gives the test type of that number, or null when there is none.
        /// </summary>
        public static explicit operator TestType(int type)
        {
            TestType tt;
            Types.TryGetValue(type, out tt);
            return tt;
        }

        /// <summary>
        /// Gives the name of the test type of that number, or null when there is none.
        /// </summary>
        public static string GetName(int type)
        {
            TestType tt = (TestType)type;
            return tt == null ? null : tt.Name;
        }

        private static bool Matches(string expected, string actual)
        {
            return string.IsNullOrEmpty(expected) || expected == actual;
        }

        private static TestParameters RegistryTest(TestParameters test)
        {
            object value = Registry.GetValue(test.Check, test.Data, null);
            test.Results[0].IsGood = value != null && Matches(test.Value, Convert.ToString(value));
            return test;
        }

        private static TestParameters RegistryStat(TestParameters test)
        {
            object value = Registry.GetValue(test.Check, test.Data, null);
            test.Results[0].Value = Convert.ToString(value);
            test.Results[0].IsGood = value != null;
            return test;
        }

        /// <summary>
        /// The files that match check; none when its folder does not exist.
        /// </summary>
        private static string[] FindFiles(string check)
        {
            string folder = Path.GetDirectoryName(check);
            if (!Directory.Exists(folder))
                return new string[0];
            return Directory.GetFiles(folder, Path.GetFileName(check));
        }

        private static TestParameters FileTest(TestParameters test)
        {
            test.Results[0].IsGood = FindFiles(test.Check)
                .Any(f => Matches(test.Value, FileVersionInfo.GetVersionInfo(f).FileVersion));
            return test;
        }

        /// <summary>
        /// The first result counts the matching files, and one result a file follows it.
        /// </summary>
        private static TestParameters FileStat(TestParameters test)
        {
            string[] files = FindFiles(test.Check);
            ProcessResult first = test.Results[0];
            first.Value = files.Length.ToString();
            first.IsGood = files.Length > 0;
            foreach (string f in files)
                test.Results.Add(new ProcessResult
                {
                    Type = "file",
                    Id = first.Id,
                    Name = Path.GetFileName(f),
                    Value = FileVersionInfo.GetVersionInfo(f).FileVersion,
                    IsGood = true
                });
            return test;
        }
    }
}
