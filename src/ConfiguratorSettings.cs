/*
 * The settings read from the engineer file (configurator.xml) and the working profile. Each
 * section is a small class of public fields, created with the settings.
 */
using System.IO;

namespace Configurator
{
    /// <summary>
    /// Settings for one engineer file; relative paths in it are resolved against its folder.
    /// </summary>
    public class ConfiguratorSettings
    {
        public ProfileSettings Profile = new ProfileSettings();
        public MaintainerSettings Maintainer = new MaintainerSettings();
        public EngineerSettings Engineer = new EngineerSettings();
        public LicenseSettings License = new LicenseSettings();
        public DatabaseSettings Database = new DatabaseSettings();
        public SiteSettings Site = new SiteSettings();

        private readonly string _engineerFile;

        public ConfiguratorSettings(string engineerFile)
        {
            _engineerFile = engineerFile;
        }

        /// <summary>
        /// Gives a rooted file as it is, else the file in the engineer file's folder.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public string BuildWithPath(string file)
        {
            if (Path.IsPathRooted(file))
                return file;
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_engineerFile)), file);
        }

        public class ProfileSettings
        {
            public string Type;
            public string Name;
            public string Id;
            public string Description;
            public string Version;
            public string Doc;
            public string DocType;
            public string DocDescription;
        }

        public class MaintainerSettings
        {
            public string Name;
            public string Email;
            public string Department;
        }

        public class EngineerSettings
        {
            public string Name;
            public string UserId;
            public string Department;
            public string Email;
            public bool IsProfileMaintainer;
        }

        public class LicenseSettings
        {
            public string Tag;
            public string Location;
            public string Fingerprint;
            public string Key;
            public string Activation;
        }

        public class DatabaseSettings
        {
            public string Host;
            public string Port;
            public string Catalog;
            public string User;
            public string Password;
        }

        /// <summary>
        /// The site name defaults to the machine name.
        /// </summary>
        public class SiteSettings
        {
            public string Name = ConfiguratorBase.MachineName();
            public string Id;
            public string Seats;
            public string ReportPath;
            public string MachineName = ConfiguratorBase.MachineName();
        }
    }
}
