using System;
using System.IO;

namespace PellaTor.Tests
{
    /// <summary>
    /// Points the app's database folder (MyDocuments, under HOME) at a fresh temporary folder.
    /// </summary>
    static class TestHome
    {
        static string sHome;

        public static string Use()
        {
            if (sHome == null)
            {
                sHome = Path.Combine(Path.GetTempPath(), "pellator-tests-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(sHome);
                Environment.SetEnvironmentVariable("HOME", sHome);
            }
            return sHome;
        }
    }
}
