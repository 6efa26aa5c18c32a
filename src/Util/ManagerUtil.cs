/*
 * Holds the shared install root that database paths are built from, and finds the directory of
 * this assembly.
 */
using System.IO;

namespace EC.Activacion.Util
{
    public static class ManagerUtil
    {
        public static class Variables
        {
            public static string RutaInstalacionHR;
        }

        public static string GetInstallPath()
        {
            return Path.GetDirectoryName(typeof(ManagerUtil).Assembly.Location);
        }
    }
}
