/*
 * Moves files between an FTP server and local folders for an update and backup process, using
 * FtpWebRequest for listing, sizing and downloading, and SharpZipLib for unpacking. Every FTP call
 * builds a fresh request through CreateFtpWebRequest, so no connection or state is shared between
 * them. UnZipFile extracts an archive, keeping only entries whose paths stay under the extraction
 * root. It then spreads the files of a copy-source folder into the extraction folder and an
 * updater folder. BackupData copies a directory tree recursively with name-based exclusions, and
 * BackupDataConsole hands the backup to an external executable and waits for it.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.AccessControl;
using System.Security.Principal;

namespace SolroNor
{
    public class DownLoadService
    {
        /// <summary>
        /// Downloads a file to a MemoryStream
        /// </summary>
        /// <param name="uri">The address of the file to download</param>
        /// <param name="ftpUserId">The FTP user ID</param>
        /// <param name="ftpPassword">The FTP password</param>
        /// <returns></returns>
        public MemoryStream Download(string uri, string ftpUserId, string ftpPassword)
        {
            // The file is read to its end into this stream, which ends up positioned after the
            // last byte written, so callers need to rewind it before reading.
            MemoryStream buffer = new MemoryStream();
            long totalBytes = GetFtpFileSize(uri, ftpUserId, ftpPassword);
            FtpWebRequest ftpWebRequest = CreateFtpWebRequest(uri, ftpUserId, ftpPassword);
            ftpWebRequest.Method = WebRequestMethods.Ftp.DownloadFile;
            // The caller holds no reference to the response; both it and its stream are closed in
            // the finally block even if a read fails.
            FtpWebResponse ftpWebResponse = (FtpWebResponse)ftpWebRequest.GetResponse();
            Stream stream = ftpWebResponse.GetResponseStream();
            int bufferSize = 2048;
            int readCount;
            byte[] buffers = new byte[bufferSize];
            try
            {
                while ((readCount = stream.Read(buffers, 0, bufferSize)) > 0)
                {
                    buffer.Write(buffers, 0, readCount);
                }
            }
            finally
            {
                stream.Close();
                ftpWebResponse.Close();
            }

            return buffer;
        }

        /// <summary>
        /// Gets the list of files in an FTP directory
        /// </summary>
        /// <param name="uri">FTP directory URL, e.g. ftp://ip/folder/</param>
        /// <param name="ftpUserId"></param>
        /// <param name="ftpPassword"></param>
        /// <returns>Entries in the form name&gt;size</returns>
        public string[] GetFileList(string uri, string ftpUserId, string ftpPassword)
        {
            FtpWebRequest ftpWebRequest = CreateFtpWebRequest(uri, ftpUserId, ftpPassword);

            List<string> result = new List<string>();
            ftpWebRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;

            WebResponse response = ftpWebRequest.GetResponse();
            StreamReader reader = new StreamReader(response.GetResponseStream());

            string line = string.Empty;
            string[] fileArr = null;
            try
            {
                while ((line = reader.ReadLine()) != null)
                {
                    // Runs of spaces are collapsed so that each field of a Unix-style listing line
                    // is separated by exactly one space.
                    line = Regex.Replace(line, @" {1,}", " ");
                    // The split is capped at nine parts so the ninth field, the name, keeps any
                    // spaces it contains; field index 4 is the size in that layout.
                    fileArr = line.Split(new string[] { " " }, 9, StringSplitOptions.RemoveEmptyEntries);
                    try
                    {
                        result.Add(fileArr[8] + ">" + fileArr[4]);
                    }
                    catch (Exception e)
                    {
                        // Lines with fewer than nine fields make the index throw, so the last
                        // field is taken as the name and the size is reported as 0.
                        result.Add(fileArr[fileArr.Length - 1] + ">0");
                    }
                }
            }
            finally
            {
                reader.Close();
                response.Close();
            }
            return result.ToArray();
        }

        #region Get file size help method 
        /// <summary>
        /// Gets the size of a file on the FTP server
        /// </summary>
        /// <param name="uri">Full FTP file path, e.g. ftp://ip/folder/file</param>
        /// <param name="ftpUserId"></param>
        /// <param name="ftpPassword"></param>
        /// <returns>The file size in bytes</returns>
        public long GetFtpFileSize(string uri, string ftpUserId, string ftpPassword)
        {
            FtpWebRequest ftpWebRequest = CreateFtpWebRequest(uri, ftpUserId, ftpPassword);

            ftpWebRequest.Method = WebRequestMethods.Ftp.GetFileSize;
            WebResponse ftpWebResponse = ftpWebRequest.GetResponse();
            // ContentLength carries the size the server returned for the SIZE command.
            long fileSize = ftpWebResponse.ContentLength;
            ftpWebResponse.Close();
            return fileSize;
        }
        #endregion
        /// <summary>
        /// Create an FtpWebRequest object
        /// </summary>
        /// <param name="uri">FTP file path</param>
        /// <param name="ftpUserId">FTP user name</param>
        /// <param name="ftpPassword">password</param>
        /// <returns type="FtpWebRequest">return FtpWebRequest object</returns>
        private FtpWebRequest CreateFtpWebRequest(string uri, string ftpUserId, string ftpPassword)
        {
            // Every request is configured the same way: no proxy, binary transfer, passive mode,
            // and KeepAlive off so the connection closes once the request completes.
            FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(new System.Uri(uri));
            ftpWebRequest.Proxy = null;
            ftpWebRequest.UseBinary = true;
            ftpWebRequest.Credentials = new NetworkCredential(ftpUserId, ftpPassword);
            ftpWebRequest.KeepAlive = false;
            ftpWebRequest.UsePassive = true;
            return ftpWebRequest;
        }
        /// <summary>
        /// Gets the server response for downloading a file
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="ftpUserId"></param>
        /// <param name="ftpPassword"></param>
        /// <returns></returns>
        public FtpWebResponse GetWebResponse(string uri, string ftpUserId, string ftpPassword)
        {
            FtpWebRequest downloadRequest = CreateFtpWebRequest(uri, ftpUserId, ftpPassword);
            downloadRequest.Method = WebRequestMethods.Ftp.DownloadFile;
            // The open response is returned, so the caller owns it and must close it along with
            // its stream.
            FtpWebResponse downloadResponse = (FtpWebResponse)downloadRequest.GetResponse();
            return downloadResponse;
        }

        /// <summary>
        /// Decompress files
        /// </summary>
        /// <param name="ZipFilePath">Compressed package name</param>
        /// <param name="UnZipPath">Extract the storage path</param>
        /// <param name="CopySourcePath">Folder whose files are copied into the storage path</param>
        /// <param name="outputUpdaterPath">Destination for the updater files</param>
        public void UnZipFile(string ZipFilePath, string UnZipPath, string CopySourcePath, string outputUpdaterPath)
        {
            if (Directory.Exists(CopySourcePath))
            {
                // The copy-source folder is removed before extraction, so the copy below only sees
                // what the archive recreates there; if the archive does not recreate it,
                // Directory.GetFiles throws.
                Directory.Delete(CopySourcePath, true);
            }
            // The root is made absolute and given a trailing separator so the prefix test in
            // IsInsideFolder cannot match a sibling folder such as C:\app2 against C:\app.
            string unZipRoot = Path.GetFullPath(UnZipPath + @"\");
            if (!unZipRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                unZipRoot += Path.DirectorySeparatorChar;
            using (ZipInputStream s = new ZipInputStream(File.OpenRead(ZipFilePath)))
            {
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // Entries that resolve outside the root are skipped, e.g. with root C:\app\
                    // the entry ..\x.dll resolves to C:\x.dll and is not extracted.
                    if (!IsInsideFolder(unZipRoot, UnZipPath + @"\" + theEntry.Name))
                        continue;

                    string directoryName = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);
                    if (directoryName.Length > 0)
                        Directory.CreateDirectory(UnZipPath + @"\" + directoryName);
                    // Directory entries have an empty file name and only create the folder above.
                    if (fileName != string.Empty)
                    {
                        using (FileStream streamWriter = File.Create(UnZipPath + @"\" + theEntry.Name))
                        {

                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                // ZipInputStream.Read returns the current entry's data only and
                                // returns 0 at the end of that entry, which ends this loop.
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else

                                {
                                    break;
                                }
                            }
                            streamWriter.Close();
                        }
                    }

                }
            }

            // Only top-level files are copied, each overwriting any existing file; a failure on
            // one file is swallowed and the rest still copy.
            string[] sourceFiles = Directory.GetFiles(CopySourcePath);
            foreach (string srcFile in sourceFiles)
            {
                try
                {
                    string fileName = Path.GetFileName(srcFile);
                    string destination = Path.Combine(UnZipPath, fileName);
                    File.Copy(srcFile, destination, true);
                }
                catch (Exception e) { }

            }

            // Files in the Updater subfolder go to a separate destination, with the same overwrite
            // and ignore-failure behaviour.
            if (Directory.Exists(CopySourcePath + @"\Updater"))
            {
                sourceFiles = Directory.GetFiles(CopySourcePath + @"\Updater");
                foreach (string srcFile in sourceFiles)
                {
                    try
                    {
                        string fileName = Path.GetFileName(srcFile);
                        string destination = Path.Combine(outputUpdaterPath, fileName);
                        File.Copy(srcFile, destination, true);
                    }
                    catch (Exception e) { }

                }
            }
        }
        /// <summary>
        /// Renames a directory in place, with an existing sibling of the target name deleted
        /// recursively first; e.g. C:\a\old renamed to "new" removes C:\a\new and then moves old
        /// there.
        /// </summary>
        public void RenameTo(DirectoryInfo di, string name)
        {
            if (Directory.Exists(string.Format(@"{0}\{1}", di.Parent.FullName, name)))
            {
                DirectoryInfo dtemp = new DirectoryInfo(string.Format(@"{0}\{1}", di.Parent.FullName, name));
                dtemp.Delete(true);
            }
            di.MoveTo(Path.Combine(di.Parent.FullName, name));
        }
        /// <summary>
        /// Recursively mirrors source into destination, overwriting files, creating missing folders
        /// as it goes, and rethrowing any failure.
        /// </summary>
        public void BackupData(DirectoryInfo source, DirectoryInfo destination)
        {
            try
            {
                if (!destination.Exists)
                {
                    destination.Create();
                }
                FileInfo[] files = source.GetFiles();
                foreach (FileInfo file in files)
                {
                    // Permissions on CommonAccess.SPEQTAGSTApp_Path are set again before each
                    // file, so a folder with no files never triggers the call.
                    FullPermission(CommonAccess.SPEQTAGSTApp_Path);
                    // alive.exe is skipped whatever its case, because the name is lowered before
                    // comparing.
                    if (!file.Name.ToLower().Equals("alive.exe"))
                    {
                        file.CopyTo(Path.Combine(destination.FullName, file.Name), true);
                    }

                }
                DirectoryInfo[] dirs = source.GetDirectories();
                foreach (DirectoryInfo dir in dirs)
                {
                    // Subfolders are excluded by case-sensitive substring, so any name containing
                    // _V3, _localDataCache or License is left out along with its whole subtree.
                    if (!dir.Name.Contains("_V3") && !dir.Name.Contains("_localDataCache") && !dir.Name.Contains("License"))
                    {
                        string destinationDir = Path.Combine(destination.FullName, dir.Name);
                        BackupData(dir, new DirectoryInfo(destinationDir));
                    }
                    
                }
            }
            catch (Exception Ex)
            {

                throw Ex;
            }

        }
        public void BackupDataConsole(string Source,string destination)
        {
            if (!Directory.Exists(destination))
                Directory.CreateDirectory(destination);
            // The relative executable path resolves against the current working directory, not
            // against this assembly's location.
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                CreateNoWindow = false,
                UseShellExecute = false,
                FileName = @".\Support\backupDatabase.exe",
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = "-d " + QuoteArgument(Source) + " -o " + QuoteArgument(destination) + " -zip"

            };
            try
            {
                using (Process exeProcess = Process.Start(startInfo))
                {
                    // Blocks until the external backup exits; its exit code is not read, so a
                    // failed backup does not raise an exception here.
                    exeProcess.WaitForExit();
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// Checks that a path resolves to a location within the given root folder
        /// </summary>
        private static bool IsInsideFolder(string rootWithSeparator, string path)
        {
            // GetFullPath resolves any .. segments before the comparison, so the prefix test sees
            // the real target location.
            string fullPath = Path.GetFullPath(path);
            // The second test accepts a path equal to the root itself, which has no trailing
            // separator after GetFullPath.
            return fullPath.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase)
                || string.Equals(fullPath + Path.DirectorySeparatorChar, rootWithSeparator, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Quotes a value as a single command-line argument
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // An empty or null value becomes an explicit empty quoted argument, so the argument
            // positions that follow do not shift.
            if (string.IsNullOrEmpty(value))
                return "\"\"";
            StringBuilder sb = new StringBuilder("\"");
            // Backslashes are counted rather than written at once, because under the Windows
            // argument rules their meaning depends on whether a quote follows.
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    // Backslashes before a quote are doubled and one more is added to escape the
                    // quote, e.g. a\"b becomes a\\\"b inside the quotes.
                    sb.Append('\\', backslashes * 2 + 1);
                    sb.Append('"');
                }
                else
                {
                    // Backslashes not followed by a quote are literal and are copied unchanged.
                    sb.Append('\\', backslashes);
                    sb.Append(c);
                }
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote is not escaped, e.g. C:\dir\
            // becomes "C:\dir\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// Gives the user running the updater full control of a directory
        /// </summary>
        /// <param name="InDir"></param>
        private bool FullPermission(string InDir)
        {
            DirectoryInfo di = new DirectoryInfo(InDir);
            DirectorySecurity directorySecurity = di.GetAccessControl();
            // The rule grants full control to the current Windows user, inherited by subfolders
            // and files; NoPropagateInherit limits inheritance to immediate children only.
            directorySecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
            di.SetAccessControl(directorySecurity);
            // The method returns true whenever it completes; a failure surfaces as an exception
            // instead of a false result.
            return true;
        }

    }
}
