using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace StarSoundConverter
{
    public class Util
    {
        public static string VersionString
        {
            get
            {
                var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                var major = versionInfo.FileMajorPart;
                var minor = versionInfo.FileMinorPart;
                var build = versionInfo.FileBuildPart;

                return major.ToString() + '.' + minor.ToString() + '.' + build.ToString();
            }
        }

        /// <summary>
        /// Throws NullReferenceException when the assembly has no AssemblyCopyright attribute.
        /// </summary>
        public static string CopyrightString { get { return ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute))).Copyright; } }

        public static void CreateDirectoryIfNotExists(string path)
        {
            // Directory.CreateDirectory also builds missing parents.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }
    }
}
