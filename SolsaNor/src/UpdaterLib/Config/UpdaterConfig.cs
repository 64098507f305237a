using System;
using System.IO;

namespace UpdaterLib.Config
{
    public static class UpdaterConfig
    {
        /// <summary>Base URL of the update site; update.xml and the version folders lie under it.</summary>
        public static string UPDATER_WEB_URL;

        /// <summary>
        /// Local folder of an update target, without a trailing separator:
        /// "ROOT" is the program folder, "CUSTOM:&lt;path&gt;" (or "CUSTOM|&lt;path&gt;") is that path
        /// with environment variables expanded, any other name is a sub-folder of the program folder.
        /// </summary>
        public static string GetFullDirectoryName(string targetDirectory)
        {
            if (targetDirectory.StartsWith("CUSTOM"))
            {
                string path = Environment.ExpandEnvironmentVariables(targetDirectory.Substring("CUSTOM".Length).TrimStart(':', '|'));
                if (path.Length == 0)
                {
                    throw new ArgumentException("CUSTOM target without a path", "targetDirectory");
                }
                return path.TrimEnd('\\', '/');
            }
            if (targetDirectory == "ROOT")
            {
                return Environment.CurrentDirectory;
            }
            return Path.Combine(Environment.CurrentDirectory, targetDirectory);
        }
    }
}
