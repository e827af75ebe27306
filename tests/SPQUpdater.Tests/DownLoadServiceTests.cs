/*
 * Tests DownLoadService against a live vsftpd on loopback and against real files in temp folders.
 * The FTP tests list, size and download served files and check that a refused login throws. The
 * file tests build a zip, a pair of folders or an app folder, run one service call and check where
 * each file ended up.
 */
using System.IO;
using System.Net;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace SolroNor.Tests
{
    public class DownLoadServiceTests
    {
        readonly DownLoadService service = new DownLoadService();

        [Fact]
        public void FtpListsSizesAndDownloadsAFile()
        {
            string served = TempFolder.Create();
            File.WriteAllText(Path.Combine(served, "update.zip"), "zip bytes");
            File.WriteAllText(Path.Combine(served, "notes.txt"), "notes");
            using (var server = new FtpServer(served))
            {
                string[] list = service.GetFileList(server.Address, "anonymous", "");
                // Each entry is a file name, '>' and its size in bytes: "notes" is 5 bytes and
                // "zip bytes" is 9.
                Assert.Equal(new[] { "notes.txt>5", "update.zip>9" }, list);
                Assert.Equal(9, service.GetFtpFileSize(server.Address + "update.zip", "anonymous", ""));
                // The downloaded bytes are read whole with ToArray and must match the served file
                // exactly.
                Assert.Equal("zip bytes", Encoding.ASCII.GetString(service.Download(server.Address + "update.zip", "anonymous", "").ToArray()));
            }
        }

        [Fact]
        public void FtpRefusedLoginThrows()
        {
            using (var server = new FtpServer(TempFolder.Create()))
            {
                // The server has local logins turned off, so a named user is refused and
                // GetFileList lets a WebException escape.
                Assert.Throws<WebException>(() => service.GetFileList(server.Address, "branch", "secret"));
            }
        }

        [Fact]
        public void UnZipFileExtractsCopiesAndKeepsInsideTheFolder()
        {
            string root = TempFolder.Create();
            string zipPath = Path.Combine(root, "update.zip");
            using (var zip = new ZipOutputStream(File.Create(zipPath)))
            {
                // Two entries sit under Latest, one at the root, and one climbs out of the target
                // with "../"; each entry's content is its own name, so the asserts can tell which
                // entry landed where.
                foreach (string name in new[] { "Latest/app.dll", "Latest/Updater/updater.dll", "readme.txt", "../outside.txt" })
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    byte[] bytes = Encoding.ASCII.GetBytes(name);
                    zip.Write(bytes, 0, bytes.Length);
                }
            }
            string app = Path.Combine(root, "app");
            string updater = Path.Combine(root, "updater");
            Directory.CreateDirectory(app);
            Directory.CreateDirectory(updater);

            // Arguments are the zip, the app folder, the Latest folder inside it and a separate
            // updater folder.
            service.UnZipFile(zipPath, app, Path.Combine(app, "Latest"), updater);

            // Entries are extracted under the app folder with their folder paths kept.
            Assert.Equal("Latest/Updater/updater.dll", File.ReadAllText(Path.Combine(app, "Latest", "Updater", "updater.dll")));
            Assert.Equal("readme.txt", File.ReadAllText(Path.Combine(app, "readme.txt")));
            // The files directly in Latest are also copied up into the app folder itself.
            Assert.Equal("Latest/app.dll", File.ReadAllText(Path.Combine(app, "app.dll")));
            // The contents of Latest/Updater are copied into the updater folder.
            Assert.Equal("Latest/Updater/updater.dll", File.ReadAllText(Path.Combine(updater, "updater.dll")));
            // The "../" entry must not be written above the app folder.
            Assert.False(File.Exists(Path.Combine(root, "outside.txt")));
        }

        [Fact]
        public void RenameToReplacesAFolderOfThatName()
        {
            string root = TempFolder.Create();
            Directory.CreateDirectory(Path.Combine(root, "Latest"));
            File.WriteAllText(Path.Combine(root, "Latest", "new.txt"), "new");
            Directory.CreateDirectory(Path.Combine(root, "Current"));
            File.WriteAllText(Path.Combine(root, "Current", "old.txt"), "old");

            // Latest is renamed to Current while a folder named Current already exists.
            service.RenameTo(new DirectoryInfo(Path.Combine(root, "Latest")), "Current");

            Assert.False(Directory.Exists(Path.Combine(root, "Latest")));
            Assert.True(File.Exists(Path.Combine(root, "Current", "new.txt")));
            // The old Current is gone entirely, not merged: old.txt does not survive.
            Assert.False(File.Exists(Path.Combine(root, "Current", "old.txt")));
        }

        [Fact]
        public void BackupDataConsoleCopiesTheFolder()
        {
            string root = TempFolder.Create();
            string source = Path.Combine(root, "app");
            Directory.CreateDirectory(Path.Combine(source, "Database"));
            File.WriteAllText(Path.Combine(source, "app.exe.config"), "config");
            File.WriteAllText(Path.Combine(source, "Database", "company.db"), "db");
            // Neither Backup nor Backup_1 exists yet, so the backup has to create both levels.
            string destination = Path.Combine(root, "Backup", "Backup_1");

            service.BackupDataConsole(source, destination);

            Assert.Equal("config", File.ReadAllText(Path.Combine(destination, "app.exe.config")));
            Assert.Equal("db", File.ReadAllText(Path.Combine(destination, "Database", "company.db")));
        }
    }
}
