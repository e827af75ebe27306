/*
 * Creates a new, uniquely named folder under the system temp path on each call and returns its
 * path.
 */
using System;
using System.IO;

namespace SolroNor.Tests
{
    static class TempFolder
    {
        public static string Create()
        {
            string path = Path.Combine(Path.GetTempPath(), "spqtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
