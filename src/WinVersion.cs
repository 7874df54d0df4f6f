/*
 * The operating system the configurator runs on, for the report.
 */
using System;

namespace WindowsInfo
{
    /// <summary>
    /// Wraps Environment.OSVersion.
    /// </summary>
    public class WinVersion
    {
        private OperatingSystem _os;

        public static WinVersion Discover()
        {
            return new WinVersion { _os = Environment.OSVersion };
        }

        /// <summary>
        /// The full name of the OS, with its version and service pack.
        /// </summary>
        public string FullName()
        {
            return _os.VersionString;
        }
    }
}
