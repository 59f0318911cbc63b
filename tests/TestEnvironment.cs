using System;
using System.IO;
using DependencyModule;

namespace Tests
{
    internal static class TestEnvironment
    {
        /// <summary>
        /// Points the module at the tests' own folder and at the archive server that stubs/with-stubs.sh serves.
        /// </summary>
        public static void Prepare()
        {
            DependencyProperties.CurrentDirectory = Path.GetDirectoryName(typeof(TestEnvironment).Assembly.Location);
            DependencyProperties.FTPServerUrl = Environment.GetEnvironmentVariable("ARCHIVE_SERVER_URL");
        }
    }
}
