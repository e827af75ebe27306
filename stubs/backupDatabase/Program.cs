// Stand-in for the outside backup tool .\Support\backupDatabase.exe, which
// DownLoadService.BackupDataConsole starts with -d <folder> -o <folder> -zip. It copies the files
// and subfolders of the -d folder into the -o folder; the updater zips that copy itself.
using System;
using System.IO;

namespace BackupDatabase
{
    static class Program
    {
        static void Main(string[] args)
        {
            CopyFolder(new DirectoryInfo(args[Array.IndexOf(args, "-d") + 1]), args[Array.IndexOf(args, "-o") + 1]);
        }

        static void CopyFolder(DirectoryInfo source, string destination)
        {
            Directory.CreateDirectory(destination);
            foreach (FileInfo file in source.GetFiles())
                file.CopyTo(Path.Combine(destination, file.Name), true);
            foreach (DirectoryInfo dir in source.GetDirectories())
                CopyFolder(dir, Path.Combine(destination, dir.Name));
        }
    }
}
