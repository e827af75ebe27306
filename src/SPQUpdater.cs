/*
 * Runs a desktop application update from a borderless window. Its constructor stops the running
 * application, loads release notes and update details from a web API, and shows the update button
 * when a version is offered. The update handler checks the licence, backs up the install folder as
 * a zip, and gets the new package by LAN copy or download. It then unpacks the package, runs SQL
 * scripts against the company and branch SQLite databases, records the version, and restarts the
 * application. On a failure, or on cancel, it restores from the backup zip and restarts the old
 * version.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Net;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Collections.Generic;
using Ionic.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Strings;

namespace SolroNor
{
    public partial class SPQUpdater : Form
    {
        /// <summary>
        /// Static, so every instance shares it. The restore paths in the failure handlers and in
        /// btnCancel_Click add the zip suffix to it. The result equals the zip path that CreateZip
        /// writes, because both are built from BackupFolder_Path plus backUpFname.
        /// </summary>
        public static string backupFolderPath = string.Empty;
        /// <summary>
        /// Does the folder copy into the backup (BackupDataConsole) and unpacks the update package
        /// (UnZipFile) during btnUpdate_Click.
        /// </summary>
        DownLoadService downloadService = new DownLoadService();
        /// <summary>
        /// Command line used to relaunch the application. It is rebuilt from SPEQTAGSTApp_Path just
        /// before each Process.Start, so an earlier value is never reused.
        /// </summary>
        private string appStartPath = string.Empty;
        /// <summary>
        /// Backup name: a fixed prefix plus the current time in the GetString58 format. The folder
        /// and its zip both take this name.
        /// </summary>
        private string backUpFname = string.Empty;
        /// <summary>
        /// InitializeComponent must run first, because the later calls set properties on btnUpdate
        /// and browser1. The two web calls run during construction, before the window appears.
        /// Stopping the application first also gives the later backup and overwrite steps files
        /// that are no longer held open.
        /// </summary>
        public SPQUpdater()
        {
            InitializeComponent();
            _Kill_Process();
            GetBenner();
            CheckUpdateAvailable();
        }

        /// <summary>
        /// Makes sure the backup root exists. BackupDataConsole and CreateZip later write the
        /// timestamped folder and zip inside it.
        /// </summary>
        private void SPQUpdater_Load(object sender, EventArgs e)
        {
            this.Text = StringTable.GetString44();
            if (!Directory.Exists(CommonAccess.BackupFolder_Path))
                Directory.CreateDirectory(CommonAccess.BackupFolder_Path);
        }
        /// <summary>
        /// Database path read from the XML settings file. btnUpdate_Click sets it before calling
        /// ValidateLicenseDatabase, which opens its DataAccessSQLite connection with it.
        /// </summary>
        string New_DatabasePath;
        /// <summary>
        /// A marker file in the startup folder requests an unattended update. The marker is deleted
        /// before the update starts, so a later launch does not start another one. The version row
        /// is updated, and the update button handler is called directly with null arguments, which
        /// it never reads.
        /// </summary>
        private void SPQUpdater_Shown(object sender, EventArgs e)
        {
            if (File.Exists(Application.StartupPath + StringTable.GetString45()))
            {
                File.Delete(Application.StartupPath + StringTable.GetString45());
                DataAccessSQLite.UpdateDataGetID((StringTable.GetString46() + CommonAccess.VersionId), StringTable.GetString47());
                this.btnUpdate_Click(null, null);
            }
        }
        /// <summary>
        /// Returns true when the path starts with either of the two prefixes; btnUpdate_Click then
        /// copies the package from that location instead of downloading it. Any exception also
        /// gives true; a null path, for example, throws NullReferenceException on StartsWith. The
        /// error is logged and shown first.
        /// </summary>
        public bool IsLanPc(string path)
        {
            bool result = false;
            try
            {
                if (!(path.StartsWith(StringTable.GetString48()) ||
             path.StartsWith(StringTable.GetString18())))
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = true;
                string messageString = string.Format(StringTable.GetString4(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
                MessageBox.Show(ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Doubles each single quote so a value placed inside a quoted SQL literal cannot end it
        /// early. For example, it's becomes it''s. A null value is returned as null, which string
        /// concatenation then treats as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
        /// <summary>
        /// Runs the whole update on the window's thread. The repeated DoEvents calls let the window
        /// repaint and handle input between the long blocking steps.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            Application.DoEvents();
            try
            {
                if (!CommonAccess.CheckNetConnection())
                {
                    MessageBox.Show(StringTable.GetString49(), StringTable.GetString50(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The database path keeps the GetString3 default unless the XML settings file
                // exists and holds a matching element.
                XmlDataDocument xmldoc = new XmlDataDocument();
                string AppDBPath = StringTable.GetString3();
                Application.DoEvents();
                string rData = Application.StartupPath + StringTable.GetString51();
                bool isReqData = File.Exists(rData);
                if (isReqData)
                {
                    int xCount = 0;
                    FileStream XMLFile = new FileStream(StringTable.GetString52(), FileMode.Open, FileAccess.Read);
                    xmldoc.Load(XMLFile);
                    XmlNodeList xmlnode = xmldoc.GetElementsByTagName(StringTable.GetString53());
                    xCount = 0;
                    // Each matching element overwrites AppDBPath with the trimmed text of its
                    // first child. With two elements the second one wins; with none the default
                    // stays and the next check stops the update.
                    while (xCount <= xmlnode.Count - 1)
                    {
                        Application.DoEvents();
                        AppDBPath = xmlnode[xCount].ChildNodes.Item(0).InnerText.Trim();
                        xCount++;
                    }
                    XMLFile.Close();
                }
                Application.DoEvents();
                // A path still equal to the default means none was configured. The update stops
                // with a message before anything is backed up or changed.
                if (AppDBPath == StringTable.GetString3())
                {
                    MessageBox.Show(StringTable.GetString54(), StringTable.GetString50(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                New_DatabasePath = AppDBPath;
                // The licence check reads New_DatabasePath, so the assignment above must come
                // first. A refused licence writes one log entry and returns, with nothing yet
                // killed, backed up or changed.
                isReqData = ValidateLicenseDatabase();
                if (!isReqData)
                {
                    string iString = string.Format(StringTable.GetString55());
                    StreamWriter _wrErrorLo = new StreamWriter(StringTable.GetString17(), true);
                    _wrErrorLo.Write(iString);
                    _wrErrorLo.Close();
                    return;
                }

                Application.DoEvents();
                // Stops the application again, in case it was started after the constructor ran,
                // before its folder is copied and later overwritten.
                _Kill_Process();

                Application.DoEvents();
                loadingBox.Visible = true;
                picbanner.Visible = true;
                Application.DoEvents();
                UpdateStatus(StringTable.GetString56());
                backUpFname = StringTable.GetString57() + System.DateTime.Now.ToString(StringTable.GetString58());
                // Full path of the uncompressed backup folder. With the zip suffix added, it also
                // names the archive that every restore path extracts.
                backupFolderPath = CommonAccess.BackupFolder_Path + backUpFname;
                DirectoryInfo dir = new DirectoryInfo(CommonAccess.SPEQTAGSTApp_Path);
                DirectoryInfo BackupFolder = new DirectoryInfo(backupFolderPath);
                Application.DoEvents();
                downloadService.BackupDataConsole(dir.FullName, BackupFolder.FullName);

                Application.DoEvents();
                UpdateStatus(StringTable.GetString59());
                Application.DoEvents();
                // Compresses the copied folder into a zip beside it. CreateZip rethrows zip
                // errors, so a failed backup goes to the outer catch before any file is replaced.
                CreateZip(backupFolderPath, CommonAccess.BackupFolder_Path + backUpFname + StringTable.GetString60());

                Application.DoEvents();
                UpdateStatus(StringTable.GetString61());
                Application.DoEvents();
                DirectoryInfo directoryPath = new DirectoryInfo(backupFolderPath);
                // Only the zip is kept. Deleting the uncompressed copy removes the whole tree.
                directoryPath.Delete(true);
                UpdateStatus(StringTable.GetString62());
                Application.DoEvents();
                Application.DoEvents();
                Application.DoEvents();

                // Builds the insert for the new version row from the values CheckUpdateAvailable
                // stored. String.Concat formats DateTime.Now with the current culture, and the
                // quoted values pass through EscapeSql.
                string query = string.Concat(new object[] { StringTable.GetString63(), StringTable.GetString64(), EscapeSql(CommonAccess.VersionDate), StringTable.GetString65(), System.DateTime.Now, StringTable.GetString65(), EscapeSql(CommonAccess.ExeVersion), StringTable.GetString66() });
                string query2 = StringTable.GetString47();
                int _insertSTARUpdUpdateTableValue = DataAccessSQLite.InsertDataGetID(query, query2);
                // Only a positive returned id replaces CommonAccess.VersionId. The completion
                // update and every failure update later target that id, so a failed insert leaves
                // them on the previous id.
                if (_insertSTARUpdUpdateTableValue > 0)
                    CommonAccess.VersionId = _insertSTARUpdUpdateTableValue;
                Application.DoEvents();
                string strBackUpPath = CommonAccess.SPEQTAGSTApp_Path + StringTable.GetString67();
                DirectoryInfo dir2 = new DirectoryInfo(strBackUpPath);
                // Empties the package extraction folder so old files are not mixed into the new
                // unpack. If deleting or creating it fails, the error is only logged and the
                // update goes on.
                try
                {
                    if (Directory.Exists(strBackUpPath)) dir2.Delete(true);
                    Directory.CreateDirectory(strBackUpPath);
                }
                catch (Exception ex2)
                {
                    string messageString = string.Format(StringTable.GetString4(), ex2.Message, Environment.NewLine, ex2.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                    StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                    _wrErrorLog.Write(messageString);
                    _wrErrorLog.Close();
                }
                Application.DoEvents();

                // A configured path that IsLanPc accepts is treated as a network share. The
                // package is copied from beside the database, with one part of that path swapped
                // for the package file name. Any other path downloads the package over the web.
                if (AppDBPath != StringTable.GetString3() && IsLanPc(AppDBPath))
                {
                    UpdateStatus(StringTable.GetString68());
                    if (!Directory.Exists(CommonAccess.LetestUpdate_Path))
                        Directory.CreateDirectory(CommonAccess.LetestUpdate_Path);
                    else
                    {
                        // In an existing latest-update folder, a leftover file of the GetString69
                        // name is removed before the new package arrives.
                        if (File.Exists(CommonAccess.LetestUpdate_Path + StringTable.GetString69())) File.Delete(CommonAccess.LetestUpdate_Path + StringTable.GetString69());
                    }
                    Application.DoEvents();
                    string getLatestFromPathCopy = AppDBPath.Replace(StringTable.GetString70(), StringTable.GetString71());
                    string toLatestFromPathCopy = CommonAccess.SPEQTAGSTApp_Path + StringTable.GetString71();
                    Application.DoEvents();
                    // File.Copy without the overwrite flag throws IOException when the destination
                    // already exists. The outer catch then restores the backup.
                    File.Copy(getLatestFromPathCopy, toLatestFromPathCopy);
                    Application.DoEvents();
                }
                else
                {
                    UpdateStatus(StringTable.GetString72());
                    StartDownloadingzipfile(CommonAccess.SPEQTAGSTApp_Path);
                }
                UpdateStatus(StringTable.GetString73());
                UpdateStatus(StringTable.GetString74());

                // UnZipFile receives the package location, the install folder it extracts into,
                // the cleared extraction folder, and the updater's own path.
                string targetPath = CommonAccess.LetestUpdate_Path + StringTable.GetString75();
                string extractPath = CommonAccess.SPEQTAGSTApp_Path;
                string updaterAppPath = CommonAccess.UpdaterApp_Path;
                string zipExtractFilePath = CommonAccess.SPEQTAGSTApp_Path + StringTable.GetString67();
                downloadService.UnZipFile(targetPath, extractPath, zipExtractFilePath, updaterAppPath);
                UpdateStatus(StringTable.GetString76());
                Application.DoEvents();

                Application.DoEvents();
                UpdateStatus(StringTable.GetString77());
                DataTable companyTable = new DataTable();
                string DBConnPath = string.Empty;

                // Update Company database
                if (File.Exists(CommonAccess.SPEQTAGSTApp_Path + StringTable.GetString78()))
                {
                    try
                    {
                        List<string> queries = SqliteQuerys(CommonAccess.SPEQTAGSTApp_Path + StringTable.GetString78());

                        DBConnPath = StringTable.GetString15() + CommonAccess.Database_Path + StringTable.GetString27();
                        Application.DoEvents();
                        DataAccessSQLite.RunBulkQuery(queries, DBConnPath);

                        UpdateStatus(StringTable.GetString79());
                        string responseDbWrite = string.Format(StringTable.GetString80(), Environment.NewLine, DateTime.Now);
                        StreamWriter _responseDbWrite = new StreamWriter(StringTable.GetString17(), true);
                        _responseDbWrite.Write(responseDbWrite);
                        _responseDbWrite.Close();
                        Application.DoEvents();
                        File.Delete(CommonAccess.SPEQTAGSTApp_Path + StringTable.GetString78());
                    }
                    catch (Exception ex3)
                    {
                        MessageBox.Show(ex3.Message);

                        DataAccessSQLite.UpdateDataGetID((StringTable.GetString46() + CommonAccess.VersionId), StringTable.GetString47());
                        var _errorLog = string.Format(StringTable.GetString81(), ex3.Message, Environment.NewLine, ex3.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                        StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                        _wrErrorLog.Write(_errorLog);
                        _wrErrorLog.Close();
                        UpdateStatus(StringTable.GetString82());
                        ExtractZip(backupFolderPath + StringTable.GetString60(), CommonAccess.SPEQTAGSTApp_Path);

                        UpdateStatus(StringTable.GetString83());
                        UpdateStatus(StringTable.GetString84());
                        progressInstall.Value = progressInstall.Maximum;
                        progressInstall.Refresh();
                        var responseDbWrite = string.Format(StringTable.GetString85());
                        StreamWriter _responseDbWrite = new StreamWriter(StringTable.GetString17(), true);
                        _responseDbWrite.Write(responseDbWrite);
                        _responseDbWrite.Close();

                        appStartPath = string.Format(StringTable.GetString86(), CommonAccess.SPEQTAGSTApp_Path);
                        Process.Start(appStartPath);
                        Close();
                        return;
                    }
                }

                #region "Thread"
                // Update Branch databse
                if (File.Exists(CommonAccess.SPEQTAGSTApp_Path + StringTable.GetString87()))
                {
                    try
                    {
                        List<string> queries = SqliteQuerys(CommonAccess.SPEQTAGSTApp_Path + StringTable.GetString87());
                        // The company list is read before the branch script runs on the main
                        // database. Each row gives a folder name (GetString91 column) and a
                        // display name (GetString93 column).
                        companyTable = DataAccessSQLite.GetDataTable(StringTable.GetString88());
                        DBConnPath = StringTable.GetString15() + CommonAccess.Database_Path + StringTable.GetString89();
                        Application.DoEvents();
                        DataAccessSQLite.RunBulkQuery(queries, DBConnPath);

                        UpdateStatus(StringTable.GetString90());
                        Application.DoEvents();

                        // With no company rows only the main branch database gets the script. The
                        // script file is still deleted at 547.
                        if (companyTable != null && companyTable.Rows.Count > 0)
                        {
                            // Up to four companies are updated one after another on this thread.
                            // Company folders that do not exist are skipped.
                            if (companyTable.Rows.Count < 5)
                            {
                                foreach (DataRow dr in companyTable.Rows)
                                {
                                    string companyFolder = CommonAccess.Database_Path + dr[StringTable.GetString91()].ToString() + StringTable.GetString18();
                                    if (Directory.Exists(companyFolder))
                                    {
                                        DBConnPath = (StringTable.GetString15() + companyFolder + StringTable.GetString89());
                                        Application.DoEvents();
                                        DataAccessSQLite.RunBulkQuery(queries, DBConnPath);

                                        Application.DoEvents();
                                        UpdateStatus(StringTable.GetString92() + Convert.ToString(dr[StringTable.GetString93()]) + StringTable.GetString94());
                                        string responseDbWrite = string.Format(StringTable.GetString95(), Environment.NewLine, DateTime.Now);
                                        StreamWriter _responseDbWrite = new StreamWriter(StringTable.GetString17(), true);
                                        _responseDbWrite.Write(responseDbWrite);
                                        _responseDbWrite.Close();
                                        Application.DoEvents();
                                    }
                                }
                            }
                            else
                            {
                                // Five or more companies are split over four threads by integer
                                // division. For example, with 10 rows each share is 2: the threads
                                // get rows 0–1, 2–3 and 4–5, and the fourth thread gets 6–9,
                                // taking the remainder. The smallest case, 5 rows, gives shares of
                                // 1 and a fourth range of 3–4.
                                int DB_In_OneThread = companyTable.Rows.Count / 4;

                                Thread minionRunFirst = new Thread(() => runFirst(0, DB_In_OneThread - 1, companyTable, queries, CommonAccess.Database_Path));
                                minionRunFirst.Start();

                                Thread minionRunSecond = new Thread(() => runSecond(DB_In_OneThread, DB_In_OneThread * 2 - 1, companyTable, queries, CommonAccess.Database_Path));
                                minionRunSecond.Start();

                                Thread minionRunThird = new Thread(() => runThird(DB_In_OneThread * 2, DB_In_OneThread * 3 - 1, companyTable, queries, CommonAccess.Database_Path));
                                minionRunThird.Start();

                                Thread minionRunFourth = new Thread(() => runFourth(DB_In_OneThread * 3, companyTable.Rows.Count - 1, companyTable, queries, CommonAccess.Database_Path));
                                minionRunFourth.Start();

                                // Wait for the thread to finish. 
                                minionRunFirst.Join();
                                // The window's thread blocks here until all four threads finish.
                                // That is why UpdateStatus posts its text instead of waiting on
                                // the window.
                                minionRunSecond.Join();
                                minionRunThird.Join();
                                minionRunFourth.Join();
                            }
                        }
                        // Deleting the branch script only after every database is done means a
                        // failure leaves the script in place.
                        File.Delete(CommonAccess.SPEQTAGSTApp_Path + StringTable.GetString87());

                    }
                    catch (Exception ex3)
                    {
                        MessageBox.Show(ex3.Message);

                        DataAccessSQLite.UpdateDataGetID((StringTable.GetString46() + CommonAccess.VersionId), StringTable.GetString47());
                        var _updateDBAllLog = string.Format(StringTable.GetString96(), ex3.Message, Environment.NewLine, ex3.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                        StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                        _wrErrorLog.Write(_updateDBAllLog);
                        _wrErrorLog.Close();
                        UpdateStatus(StringTable.GetString82());
                        ExtractZip(backupFolderPath + StringTable.GetString60(), CommonAccess.SPEQTAGSTApp_Path);

                        UpdateStatus(StringTable.GetString83());
                        UpdateStatus(StringTable.GetString97());
                        progressInstall.Value = progressInstall.Maximum;
                        progressInstall.Refresh();
                        string responseDbWrite2 = string.Format(StringTable.GetString98());
                        StreamWriter _responseDbWrite2 = new StreamWriter(StringTable.GetString17(), true);
                        _responseDbWrite2.Write(responseDbWrite2);
                        _responseDbWrite2.Close();

                        appStartPath = string.Format(StringTable.GetString86(), CommonAccess.SPEQTAGSTApp_Path);
                        Process.Start(appStartPath);
                        Close();
                        return;
                    }
                }
                #endregion

                UpdateStatus(StringTable.GetString99());
                Application.DoEvents();

                // The completion update writes the finish time and the new version into the row
                // whose id is CommonAccess.VersionId.
                string query5 = string.Concat(new object[] { StringTable.GetString100(), DateTime.Now, StringTable.GetString101(), EscapeSql(CommonAccess.ExeVersion), StringTable.GetString102(), CommonAccess.VersionId });

                Application.DoEvents();
                DataAccessSQLite.UpdateDataGetID(query5, query2);

                UpdateStatus(StringTable.GetString103());
                progressInstall.Value = progressInstall.Maximum;
                progressInstall.Refresh();
                string logWrite = string.Format(StringTable.GetString104());
                StreamWriter _logWrite = new StreamWriter(StringTable.GetString17(), true);
                _logWrite.Write(logWrite);
                _logWrite.Close();

                // After a successful update the application is relaunched from the install folder
                // and the updater closes.
                appStartPath = string.Format(StringTable.GetString86(), CommonAccess.SPEQTAGSTApp_Path);
                Process.Start(appStartPath);
                Close();
            }
            catch (Exception ex3)
            {
                DataAccessSQLite.UpdateDataGetID((StringTable.GetString46() + CommonAccess.VersionId), StringTable.GetString47());
                var _updateLog = string.Format(StringTable.GetString4(), ex3.Message, Environment.NewLine, ex3.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(_updateLog);
                _wrErrorLog.Close();
                MessageBox.Show(ex3.Message);
                UpdateStatus(StringTable.GetString105());
                ExtractZip(backupFolderPath + StringTable.GetString60(), CommonAccess.SPEQTAGSTApp_Path);

                UpdateStatus(StringTable.GetString106());
                UpdateStatus(StringTable.GetString107());
                progressInstall.Value = progressInstall.Maximum;
                progressInstall.Refresh();
                string logWrite = string.Format(StringTable.GetString108());
                StreamWriter _wrlogWrite = new StreamWriter(StringTable.GetString17(), true);
                _wrlogWrite.Write(logWrite);
                _wrlogWrite.Close();

                appStartPath = string.Format(StringTable.GetString86(), CommonAccess.SPEQTAGSTApp_Path);
                Process.Start(appStartPath);
                Close();
            }
            finally
            {
                // Runs on every exit path, including the early returns and after Close, so the
                // loading image and banner are always hidden again.
                loadingBox.Visible = false;
                picbanner.Visible = false;
            }
        }
        /// <summary>
        /// Applies the branch script to each company from intStart to intEnd, both ends included.
        /// The DBConnPath argument is replaced before its first use, so the value passed in is
        /// never read. runSecond, runThird and runFourth are the same loop and differ only in the
        /// log prefix string.
        /// </summary>
        public void runFirst(int intStart, int intEnd, DataTable DtComp, List<string> list, string DBConnPath)
        {
            for (int i = intStart; i <= intEnd; i++)
            {
                string companyFolder = CommonAccess.Database_Path + DtComp.Rows[i][StringTable.GetString91()].ToString() + StringTable.GetString18();
                if (Directory.Exists(companyFolder))
                {
                    DBConnPath = (StringTable.GetString15() + companyFolder + StringTable.GetString89());
                    Application.DoEvents();
                    DataAccessSQLite.RunBulkQuery(list, DBConnPath);

                    // Called from a worker thread, so UpdateStatus posts the text to the window
                    // through BeginInvoke.
                    UpdateStatus(StringTable.GetString92() + Convert.ToString(DtComp.Rows[i][StringTable.GetString93()]) + StringTable.GetString94());
                    string responseDbWrite = string.Format(StringTable.GetString109() + Convert.ToString(DtComp.Rows[i][StringTable.GetString93()]) + StringTable.GetString110(), Environment.NewLine, DateTime.Now);
                    // All four threads append to the same log file. The shared lock keeps two
                    // StreamWriters from opening it at once and mixing or losing entries.
                    lock (DataAccessSQLite.LogFileLock)
                    {
                        StreamWriter _responseDbWrite = new StreamWriter(StringTable.GetString17(), true);
                        _responseDbWrite.Write(responseDbWrite);
                        _responseDbWrite.Close();
                    }
                }
            }
        }
        #region "Thread Updater"
        /// <summary>
        /// DataBase Update Second
        /// </summary>
        public void runSecond(int intStart, int intEnd, DataTable DtComp, List<string> list, string DBConnPath)
        {
            for (int i = intStart; i <= intEnd; i++)
            {
                string companyFolder = CommonAccess.Database_Path + DtComp.Rows[i][StringTable.GetString91()].ToString() + StringTable.GetString18();
                if (Directory.Exists(companyFolder))
                {
                    DBConnPath = (StringTable.GetString15() + companyFolder + StringTable.GetString89());
                    Application.DoEvents();
                    DataAccessSQLite.RunBulkQuery(list, DBConnPath);

                    UpdateStatus(StringTable.GetString92() + Convert.ToString(DtComp.Rows[i][StringTable.GetString93()]) + StringTable.GetString94());
                    string responseDbWrite = string.Format(StringTable.GetString111() + Convert.ToString(DtComp.Rows[i][StringTable.GetString93()]) + StringTable.GetString110(), Environment.NewLine, DateTime.Now);
                    lock (DataAccessSQLite.LogFileLock)
                    {
                        StreamWriter _responseDbWrite = new StreamWriter(StringTable.GetString17(), true);
                        _responseDbWrite.Write(responseDbWrite);
                        _responseDbWrite.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Database Update Third
        /// </summary>
        public void runThird(int intStart, int intEnd, DataTable DtComp, List<string> list, string DBConnPath)
        {
            for (int i = intStart; i <= intEnd; i++)
            {
                string companyFolder = CommonAccess.Database_Path + DtComp.Rows[i][StringTable.GetString91()].ToString() + StringTable.GetString18();
                if (Directory.Exists(companyFolder))
                {
                    DBConnPath = (StringTable.GetString15() + companyFolder + StringTable.GetString89());
                    Application.DoEvents();
                    DataAccessSQLite.RunBulkQuery(list, DBConnPath);

                    UpdateStatus(StringTable.GetString92() + Convert.ToString(DtComp.Rows[i][StringTable.GetString93()]) + StringTable.GetString94());
                    string responseDbWrite = string.Format(StringTable.GetString112() + Convert.ToString(DtComp.Rows[i][StringTable.GetString93()]) + StringTable.GetString110(), Environment.NewLine, DateTime.Now);
                    lock (DataAccessSQLite.LogFileLock)
                    {
                        StreamWriter _responseDbWrite = new StreamWriter(StringTable.GetString17(), true);
                        _responseDbWrite.Write(responseDbWrite);
                        _responseDbWrite.Close();
                    }
                }
            }
        }
        /// <summary>
        /// We have to update more then4 Database then data base divide into 4 tread
        /// </summary>
        public void runFourth(int intStart, int intEnd, DataTable DtComp, List<string> list, string DBConnPath)
        {
            for (int i = intStart; i <= intEnd; i++)
            {
                string companyFolder = CommonAccess.Database_Path + DtComp.Rows[i][StringTable.GetString91()].ToString() + StringTable.GetString18();
                if (Directory.Exists(companyFolder))
                {
                    DBConnPath = (StringTable.GetString15() + companyFolder + StringTable.GetString89());
                    Application.DoEvents();
                    DataAccessSQLite.RunBulkQuery(list, DBConnPath);

                    UpdateStatus(StringTable.GetString92() + Convert.ToString(DtComp.Rows[i][StringTable.GetString93()]) + StringTable.GetString94());
                    string responseDbWrite = string.Format(StringTable.GetString113() + Convert.ToString(DtComp.Rows[i][StringTable.GetString93()]) + StringTable.GetString110(), Environment.NewLine, DateTime.Now);
                    lock (DataAccessSQLite.LogFileLock)
                    {
                        StreamWriter _responseDbWrite = new StreamWriter(StringTable.GetString17(), true);
                        _responseDbWrite.Write(responseDbWrite);
                        _responseDbWrite.Close();
                    }
                }
            }
        }
        #endregion "Thread Updater"
        /// <summary>
        /// Checks the licence online. The MAC address and motherboard id go both in the query
        /// string and in two request headers. A response whose three fields all equal the
        /// GetString3 value is refused. Otherwise the current date from a time service is compared
        /// with the licence's inactive date. Any exception is logged to the GetString5 file and
        /// gives false.
        /// </summary>
        public bool ValidateLicense()
        {
            try
            {
                picbanner.Visible = true;
                Application.DoEvents();
                string macAddress = Convert.ToString(CommonAccess.GetMacAddress());
                string motherBoardID = Convert.ToString(CommonAccess.GetMotherBoardID());
                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(StringTable.GetString114() + macAddress + StringTable.GetString115() + motherBoardID);

                webrequest.Headers.Add(StringTable.GetString116(), macAddress);
                webrequest.Headers.Add(StringTable.GetString117(), motherBoardID);
                HttpWebResponse webResponse = (HttpWebResponse)webrequest.GetResponse();
                Stream responseStream = webResponse.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream, Encoding.UTF8);
                string result = reader.ReadToEnd();
                Application.DoEvents();
                // An empty or whitespace body counts as no licence, with the same message as every
                // other refusal.
                if (result.Trim() != string.Empty)
                {
                    Application.DoEvents();
                    JObject jobject = JObject.Parse(result);

                    if (jobject != null)
                    {
                        string _inactivedate = Convert.ToString(jobject[StringTable.GetString118()]);
                        string isactive = Convert.ToString(jobject[StringTable.GetString119()]);
                        string isDelete = Convert.ToString(jobject[StringTable.GetString120()]);
                        if ((isactive == StringTable.GetString3() && _inactivedate == StringTable.GetString3()) && isDelete == StringTable.GetString3())
                        {
                            MessageBox.Show(StringTable.GetString121(), StringTable.GetString50(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }
                        else
                        {
                            Application.DoEvents();
                            // Setting SecurityProtocol changes ServicePointManager for the whole
                            // process, so later web requests also use TLS 1.2.
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                            HttpWebRequest utctimereq = (HttpWebRequest)WebRequest.Create(StringTable.GetString122());
                            HttpWebResponse utctimeres = (HttpWebResponse)utctimereq.GetResponse();
                            Stream utctimeresS = utctimeres.GetResponseStream();
                            StreamReader utctimereader = new StreamReader(utctimeresS, Encoding.UTF8);
                            string utctimeresult = utctimereader.ReadToEnd();
                            JObject utctimejobject = JObject.Parse(utctimeresult);
                            string actualdate = Convert.ToString(utctimejobject[StringTable.GetString123()]);
                            // Only the first ten characters, the date part, are parsed. A shorter
                            // value makes Substring throw, which the catch turns into false.
                            actualdate = actualdate.Substring(0, 10);
                            Application.DoEvents();
                            DateTime act_date = DateTime.ParseExact(actualdate, StringTable.GetString124(), CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
                            Application.DoEvents();
                            DateTime UTC_date = DateTime.ParseExact(_inactivedate, StringTable.GetString125(), CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
                            // The licence is valid through its inactive date itself: equal dates
                            // return true, and only a later current date is refused.
                            if (act_date.Date <= UTC_date.Date)
                            {
                                return true;
                            }
                            else
                            {
                                MessageBox.Show(StringTable.GetString121(), StringTable.GetString50(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(StringTable.GetString121(), StringTable.GetString50(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }
                else
                {
                    MessageBox.Show(StringTable.GetString121(), StringTable.GetString50(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            catch (Exception ex)
            {
                string messageString = string.Format(StringTable.GetString7(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString5(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
                return false;
            }
            finally
            {
                picbanner.Visible = false;
            }
        }
        /// <summary>
        /// Checks the licence against the database at New_DatabasePath, which must be set first. A
        /// matching row whose status column is one of two blocked values is refused. The licence
        /// row must exist, and today's date, taken from the time service, must not be past the
        /// licence date. Each refusal shows a message and writes a log line.
        /// </summary>
        public bool ValidateLicenseDatabase()
        {
            try
            {
                picbanner.Visible = true;
                Application.DoEvents();
                string macAddress = Convert.ToString(CommonAccess.GetMacAddress());
                string motherBoardID = Convert.ToString(CommonAccess.GetMotherBoardID());

                string computerMacAddress = Environment.MachineName;
                string _inactivedate = StringTable.GetString3();
                DataAccessSQLite da = new DataAccessSQLite(New_DatabasePath);
                // Rows are matched on the motherboard id and the machine name, both escaped. The
                // MAC address read above is not used in this query.
                DataTable dt = da.New_GetDataTable(StringTable.GetString126() + EscapeSql(motherBoardID) + StringTable.GetString127() + EscapeSql(computerMacAddress) + StringTable.GetString24());
                if (dt.Rows.Count > 0)
                {
                    string isnactive = Convert.ToString(dt.Rows[0][StringTable.GetString120()]);
                    Application.DoEvents();
                    // Uppercasing makes the status check case-insensitive against the two blocked
                    // values.
                    if (isnactive.ToUpper() == StringTable.GetString128() || isnactive.ToUpper() == StringTable.GetString3())
                    {
                        MessageBox.Show(StringTable.GetString121(), StringTable.GetString50(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        var dWrite = string.Format(StringTable.GetString129());
                        StreamWriter _wrdWrite = new StreamWriter(StringTable.GetString17(), true);
                        _wrdWrite.Write(dWrite);
                        _wrdWrite.Close();
                        return false;
                    }
                    Application.DoEvents();
                }
                DataTable licence = da.New_GetDataTable(StringTable.GetString130() + EscapeSql(motherBoardID) + StringTable.GetString127() + EscapeSql(computerMacAddress) + StringTable.GetString24());
                // Without a licence row for this machine the check fails at 888.
                if (licence.Rows.Count > 0)
                {
                    _inactivedate = Convert.ToString(licence.Rows[0][StringTable.GetString119()]);
                    string utcDate = Convert.ToString(licence.Rows[0][StringTable.GetString118()]);
                    // Keeps the first ten characters of the licence date. A shorter value throws,
                    // which goes to the catch.
                    utcDate = utcDate.Substring(0, 10);

                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    HttpWebRequest utctimereq = (HttpWebRequest)WebRequest.Create(StringTable.GetString122());
                    HttpWebResponse utctimeres = (HttpWebResponse)utctimereq.GetResponse();
                    Stream utctimeresS = utctimeres.GetResponseStream();
                    StreamReader utctimereader = new StreamReader(utctimeresS, Encoding.UTF8);
                    string utctimeresult = utctimereader.ReadToEnd();
                    // When the time service response contains the GetString131 text, the local
                    // clock's date is used. Otherwise the date is parsed from the JSON. Either way
                    // it is formatted with GetString132 before it is split.
                    if (utctimeresult.Contains(StringTable.GetString131()))
                    {
                        _inactivedate = DateTime.Now.ToString(StringTable.GetString132());
                    }
                    else
                    {
                        JObject utctimejobject = JObject.Parse(utctimeresult);
                        DateTime inputDateForm = Convert.ToDateTime(utctimejobject[StringTable.GetString123()]);
                        _inactivedate = inputDateForm.ToString(StringTable.GetString132());
                    }


                    // The current date string is split on three separators. Piece 0 becomes the
                    // year, piece 1 the month and piece 2 the day, so the GetString132 format must
                    // put the year first. A different order makes the DateTime constructor throw
                    // or build the wrong date.
                    string[] _mDate = _inactivedate.Split(new string[] { StringTable.GetString133(), StringTable.GetString48(), StringTable.GetString134() }, StringSplitOptions.None);
                    int _m1 = Convert.ToInt32(_mDate[2]);
                    int _m2 = Convert.ToInt32(_mDate[1]);
                    int _m3 = Convert.ToInt32(_mDate[0]);
                    Application.DoEvents();
                    DateTime dbdate = new DateTime(_m3, _m2, _m1);
                    Application.DoEvents();
                    string[] _actDateGnr = utcDate.Split(new string[] { StringTable.GetString133(), StringTable.GetString48(), StringTable.GetString134() }, StringSplitOptions.None);
                    // The licence date is read the other way round: piece 0 is the day, piece 1
                    // the month, and the first four characters of piece 2 the year. The Substring
                    // drops anything that follows the year in that piece.
                    DateTime actdate = new DateTime(Convert.ToInt32(_actDateGnr[2].Substring(0, 4)), Convert.ToInt32(_actDateGnr[1]), Convert.ToInt32(_actDateGnr[0]));
                    // Passes when the current date is on or before the licence date. A current
                    // date one day past it is refused.
                    if (dbdate.Date <= actdate.Date)
                    {
                        return true;
                    }
                    else
                    {
                        MessageBox.Show(StringTable.GetString121(), StringTable.GetString50(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        string dWriteLog = string.Format(StringTable.GetString144());
                        StreamWriter _wrdWriteLog = new StreamWriter(StringTable.GetString17(), true);
                        _wrdWriteLog.Write(dWriteLog);
                        _wrdWriteLog.Close();
                        return false;
                    }
                }
                else
                {
                    MessageBox.Show(StringTable.GetString121(), StringTable.GetString50(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    string dWrite = string.Format(StringTable.GetString145());
                    StreamWriter _wrdWrite = new StreamWriter(StringTable.GetString17(), true);
                    _wrdWrite.Write(dWrite);
                    _wrdWrite.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // For errors whose message contains the GetString146 text, the method logs and
                // calls itself again with no retry limit. It repeats for as long as each attempt
                // fails with that message. Every other error is shown, logged and gives false.
                if (ex.Message.Contains(StringTable.GetString146()))
                {
                    string messageString = string.Format(StringTable.GetString7(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                    StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                    _wrErrorLog.Write(messageString);
                    _wrErrorLog.Close();
                    bool _isValid = false;
                    _isValid = ValidateLicenseDatabase();
                    return _isValid;
                }
                else
                {
                    string messageString = string.Format(StringTable.GetString7(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                    MessageBox.Show(messageString);
                    StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                    _wrErrorLog.Write(messageString);
                    _wrErrorLog.Close();
                    return false;
                }
            }
            finally
            {
                picbanner.Visible = false;
            }
        }

        /// <summary>
        /// Json.NET fills these properties by matching JSON keys to property names. GetBenner reads
        /// the Description as the HTML for the notes pane.
        /// </summary>
        public class AvlUpdDetailEntity
        {
            public long AvlUpdDescId
            {
                get;
                set;
            }
            public long AvlUpdateId
            {
                get;
                set;
            }
            public string Title
            {
                get;
                set;
            }
            public string Description
            {
                get;
                set;
            }
            public string Option
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Shape of one available-update record: version, dates, flags and a title and description.
        /// Json.NET fills it by matching property names.
        /// </summary>
        public class AvailabaleUpdate
        {
            public int AvlUpdateId
            {
                get;
                set;
            }
            public DateTime AvailableOn
            {
                get;
                set;
            }
            public string SoftwareVersion
            {
                get;
                set;
            }
            public DateTime InsertDate
            {
                get;
                set;
            }
            public DateTime UpdateDate
            {
                get;
                set;
            }
            public object DeleteDate
            {
                get;
                set;
            }
            public bool IsDBupdate
            {
                get;
                set;
            }
            public bool IsDeleted
            {
                get;
                set;
            }
            public object Option
            {
                get;
                set;
            }
            public int AvlUpdDescId
            {
                get;
                set;
            }
            public string Title
            {
                get;
                set;
            }
            public string Description
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Loads release notes from the API and writes them into the browser pane. An empty
        /// response leaves the pane as it is. Any error is shown in a stop message and logged to
        /// the GetString155 file instead of being thrown, so construction goes on.
        /// </summary>
        public void GetBenner()
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(StringTable.GetString147());
                request.Headers.Add(StringTable.GetString148(), StringTable.GetString8());
                request.Headers.Add(StringTable.GetString149(), StringTable.GetString150());
                string result = GetApi(request);

                if (result != null && !result.Trim().Equals(StringTable.GetString3()))
                {
                    // The version row update runs whenever the notes API returns a non-empty body,
                    // before the body is parsed.
                    DataAccessSQLite.UpdateDataGetID((StringTable.GetString46() + CommonAccess.VersionId), StringTable.GetString47());
                    result = result.Replace(StringTable.GetString151(), string.Empty).Replace(StringTable.GetString152(), string.Empty);
                    JsonSerializer _JsonSerializer = new JsonSerializer();
                    _JsonSerializer.NullValueHandling = NullValueHandling.Ignore;
                    _JsonSerializer.ObjectCreationHandling = ObjectCreationHandling.Replace;
                    _JsonSerializer.MissingMemberHandling = MissingMemberHandling.Ignore;
                    _JsonSerializer.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                    var stringReader = new StringReader(result);
                    var reader = new JsonTextReader(stringReader);
                    // The body is parsed into a generic JSON value first, after the two
                    // GetString151 and GetString152 substrings are removed. Its text form is then
                    // bound to AvlUpdDetailEntity. Unknown members and null values are ignored.
                    var _vJsonObject = _JsonSerializer.Deserialize(reader);
                    reader.Close();
                    AvlUpdDetailEntity AvlUpdDetailResult = JsonConvert.DeserializeObject<AvlUpdDetailEntity>(_vJsonObject.ToString());
                    // Descriptions of 50 characters or fewer are not shown.
                    if (AvlUpdDetailResult != null && AvlUpdDetailResult.Description != null && AvlUpdDetailResult.Description.Length > 50)
                    {
                        browser1.Refresh();

                        // Setting DocumentText first makes sure browser1.Document exists. OpenNew
                        // then starts a fresh document, and Write puts the description HTML into
                        // it.
                        browser1.DocumentText = StringTable.GetString8();
                        browser1.Document.OpenNew(true);
                        browser1.Document.Write(AvlUpdDetailResult.Description);
                        browser1.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.GetString153() + ex.Message, StringTable.GetString154(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                var _exceptionLog = string.Format(StringTable.GetString7(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrexceptionLog = new StreamWriter(StringTable.GetString155(), true);
                _wrexceptionLog.Write(_exceptionLog);
                _wrexceptionLog.Close();
            }
        }
        /// <summary>
        /// Asks the API for an available update. A response with a non-blank SoftwareVersion shows
        /// the update button and loads its description into the browser. The method then stores the
        /// version and its date, and btnUpdate_Click later writes both into the version table.
        /// Returns false after showing and logging any error.
        /// </summary>
        public bool CheckUpdateAvailable()
        {
            bool isAvailable = false;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(StringTable.GetString156());
                request.Headers.Add(StringTable.GetString148(), StringTable.GetString8());
                request.Headers.Add(StringTable.GetString149(), StringTable.GetString150());
                string result = GetApi(request);
                result = result.Replace(StringTable.GetString151(), string.Empty).Replace(StringTable.GetString152(), string.Empty);
                if (result != null && !result.Trim().Equals(StringTable.GetString3()))
                {
                    result = result.Replace(StringTable.GetString151(), string.Empty).Replace(StringTable.GetString152(), string.Empty);
                    JsonSerializer _JsonSerializer = new JsonSerializer();
                    _JsonSerializer.NullValueHandling = NullValueHandling.Ignore;
                    _JsonSerializer.ObjectCreationHandling = ObjectCreationHandling.Replace;
                    _JsonSerializer.MissingMemberHandling = MissingMemberHandling.Ignore;
                    _JsonSerializer.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                    var stringReader = new StringReader(result);
                    var reader = new JsonTextReader(stringReader);
                    var _vJsonObject = _JsonSerializer.Deserialize(reader);
                    reader.Close();
                    SolroNor.AvailabaleUpdate _AvailabaleUpdate = JsonConvert.DeserializeObject<SolroNor.AvailabaleUpdate>(_vJsonObject.ToString());
                    if (_AvailabaleUpdate != null && _AvailabaleUpdate.SoftwareVersion != null && _AvailabaleUpdate.SoftwareVersion.Trim() != StringTable.GetString3())
                    {
                        isAvailable = true;
                        btnUpdate.Visible = true;
                        browser1.Refresh();
                        browser1.DocumentText = _AvailabaleUpdate.Description;
                        // These values are read at 380 and 582 when the version row is inserted
                        // and completed. AvailableOn is kept as text in the current culture's
                        // format.
                        CommonAccess.ExeVersion = _AvailabaleUpdate.SoftwareVersion;
                        CommonAccess.VersionDate = Convert.ToString(_AvailabaleUpdate.AvailableOn);

                    }
                }
                return isAvailable;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                var _helpLog = string.Format(StringTable.GetString4(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrhelpLog = new StreamWriter(StringTable.GetString17(), true);
                _wrhelpLog.Write(_helpLog);
                _wrhelpLog.Close();
                return false;
            }
        }
        /// <summary>
        /// Returns the response body, or the body of an HTTP error response, so callers get the
        /// server's error text instead of an exception. A WebException without a response, such as
        /// a failed connection, returns the initial GetString3 value. Any other exception is
        /// rethrown with its original stack trace.
        /// </summary>
        public static string GetApi(HttpWebRequest request)
        {
            try
            {
                string _stResponseString = StringTable.GetString3();
                try
                {
                    using (HttpWebResponse _wResponse = request.GetResponse() as HttpWebResponse)
                    {

                        // HaveResponse together with the null check leaves the default value when
                        // no response body arrived.
                        if (request.HaveResponse && _wResponse != null)
                        {
                            using (StreamReader _wReader = new StreamReader(_wResponse.GetResponseStream()))
                            {
                                _stResponseString = _wReader.ReadToEnd();
                            }
                        }

                    }
                }
                catch (WebException _wexception)
                {
                    if (_wexception.Response != null)
                    {
                        using (HttpWebResponse errorResponse = (HttpWebResponse)_wexception.Response)
                        {
                            using (StreamReader reader = new StreamReader(errorResponse.GetResponseStream()))
                            {
                                _stResponseString = reader.ReadToEnd();
                            }
                        }
                    }
                }
                return _stResponseString;
            }
            catch (Exception)
            {
                throw;
            }

        }
        #region "Helper method"
        /// <summary>
        /// Downloads the update package to DownloadPath plus the package file name, in 2048-byte
        /// blocks, moving the progress bar as it goes. Errors are shown, logged and rethrown, so
        /// btnUpdate_Click's outer catch restores the backup.
        /// </summary>
        public void StartDownloadingzipfile(string DownloadPath)
        {
            try
            {
                UpdateStatus(StringTable.GetString157());

                Uri serverUri = new Uri(StringTable.GetString158());
                // Empties the download folder before the package is fetched, so no leftover file
                // from an earlier attempt remains.
                DeleteAndReCreateIfPreviouseFolderExists();
                WebRequest request = WebRequest.Create(serverUri);
                string sourceLen = GetFtpFileSize(serverUri);
                if (sourceLen != null || sourceLen != StringTable.GetString3())
                {
                    // The progress bar counts kibibytes. For example, a size of 5,242,880 bytes
                    // sets the maximum to 5120.
                    UpdateStatusBarProperties(0, (Convert.ToInt32(sourceLen) / 1024));
                    Stream ftpStream = request.GetResponse().GetResponseStream();
                    string destinationPath = DownloadPath + StringTable.GetString71();
                    FileStream localFileStream = new FileStream(destinationPath, FileMode.Create);

                    int bufferSize = 2048;
                    byte[] byteBuffer = new byte[bufferSize];
                    int bytesRead;
                    while ((bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize)) > 0)
                    {
                        localFileStream.Write(byteBuffer, 0, bytesRead);
                        // Each read adds its byte count divided by 1024, rounded down. A full
                        // 2048-byte block adds 2, and a final partial block under 1024 bytes adds
                        // nothing, so the bar stays a little short until the caller fills it.
                        UpdateStatusProgrress(string.Format(StringTable.GetString159(), progressInstall.Value, progressInstall.Maximum), (bytesRead / 1024));
                    }
                    ftpStream.Close();
                    localFileStream.Close();
                    request.Abort();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
                string messageString = string.Format(StringTable.GetString4(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
                throw;
            }
        }
        /// <summary>
        /// Sends a request with the GetString160 method and returns the GetString161 response
        /// header as a number in text form. Math.Round to two places leaves a whole byte count
        /// unchanged. On any error the method logs and returns the GetString3 value instead of
        /// throwing.
        /// </summary>
        private string GetFtpFileSize(Uri uri)
        {
            try
            {
                WebRequest request = WebRequest.Create(uri);
                request.Method = StringTable.GetString160();
                using (WebResponse response = request.GetResponse())
                {
                    string size = response.Headers.Get(StringTable.GetString161());
                    double mbSize = Math.Round(Convert.ToDouble(size), 2);
                    return mbSize.ToString();
                }
            }
            catch (Exception ex)
            {
                string messageString = string.Format(StringTable.GetString4(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
                return StringTable.GetString3();
            }
        }
        /// <summary>
        /// The folder is given by formatting GetString162 with SPEQTAGSTApp_Path. It is deleted
        /// with all its contents and recreated empty; if either step fails, the error is only
        /// logged.
        /// </summary>
        public void DeleteAndReCreateIfPreviouseFolderExists()
        {
            string strBackUpPath = string.Format(StringTable.GetString162(), CommonAccess.SPEQTAGSTApp_Path);
            DirectoryInfo dir2 = new DirectoryInfo(strBackUpPath);
            try
            {
                if (Directory.Exists(strBackUpPath)) dir2.Delete(true);
                Directory.CreateDirectory(strBackUpPath);
            }
            catch (Exception ex2)
            {
                string messageString = string.Format(StringTable.GetString4(), ex2.Message, Environment.NewLine, ex2.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
            }
        }
        /// <summary>
        /// Same block-copy loop as StartDownloadingzipfile, but it gets its response from
        /// downloadService.GetWebResponse and takes the size from the caller. Errors are logged and
        /// swallowed, so a caller cannot tell that the download failed.
        /// </summary>
        private void downloadFtpFile(string ftpUrrl, int sourceLen, string FileName)
        {
            try
            {
                UpdateStatusBarProperties(0, (sourceLen / 1024));
                FtpWebResponse response = downloadService.GetWebResponse(string.Format(StringTable.GetString163(), ftpUrrl), StringTable.GetString164(), StringTable.GetString165());
                Stream ftpStream = response.GetResponseStream();

                string destinationPath = string.Format(StringTable.GetString166(), CommonAccess.SPEQTAGSTApp_Path, FileName);
                FileStream localFileStream = new FileStream(destinationPath, FileMode.Create);

                int bufferSize = 2048;
                byte[] byteBuffer = new byte[bufferSize];
                int bytesRead;

                while ((bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize)) > 0)
                {
                    localFileStream.Write(byteBuffer, 0, bytesRead);
                    UpdateStatusProgrress(string.Format(StringTable.GetString167(), progressInstall.Value, progressInstall.Maximum), (bytesRead / 1024));
                }

                ftpStream.Close();
                localFileStream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                string messageString = string.Format(StringTable.GetString4(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
            }
        }
        /// <summary>
        /// Adds the whole directory tree and saves it to savezip. Only ZipException is logged
        /// before being rethrown; other exceptions pass through without a log entry.
        /// </summary>
        public void CreateZip(string adddirecoty, string savezip)
        {
            try
            {
                using (ZipFile zip = new ZipFile())
                {
                    zip.AddDirectory(adddirecoty);
                    Application.DoEvents();
                    zip.Save(savezip);
                    Application.DoEvents();
                }
            }
            catch (ZipException ex)
            {
                string messageString = string.Format(StringTable.GetString4(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
                throw;
            }
        }
        /// <summary>
        /// Restores by extracting every entry over the target folder and replacing files that
        /// exist. Files in the folder that are not in the zip stay. Errors are only logged, so the
        /// rollback paths go on to relaunch even when the zip is missing.
        /// </summary>
        public void ExtractZip(string targetPath, string extractPath)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(targetPath))
                {
                    zip.ExtractAll(extractPath, ExtractExistingFileAction.OverwriteSilently);
                }
            }
            catch (Exception ex)
            {
                string messageString = string.Format(StringTable.GetString4(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
            }

        }
        /// <summary>
        /// Sets the progress range on the window's thread. Invoke waits until the window has
        /// applied the values.
        /// </summary>
        private void UpdateStatusBarProperties(int min, int max)
        {
            try
            {
                if (this.progressInstall.InvokeRequired)
                {
                    progressInstall.Invoke(new Action<int, int>(UpdateStatusBarProperties), new object[] { min, max });
                }
                else
                {
                    this.progressInstall.Minimum = min;
                    this.progressInstall.Maximum = max;
                }
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                string messageString = string.Format(StringTable.GetString4(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
            }
        }
        /// <summary>
        /// Shows a status line. It may be called from the window's thread or from the branch update
        /// threads; the text is applied directly on the window's thread and repainted at once.
        /// </summary>
        public void UpdateStatus(string msg)
        {
            try
            {
                if (this.lblInstallationStatus.InvokeRequired)
                {
                    // The branch update threads call this while the window's thread waits for them in
                    // Join, so the text is posted to the window rather than sent.
                    lblInstallationStatus.BeginInvoke(new Action<string>(UpdateStatus), new object[] { msg });
                }
                else
                {
                    lblInstallationStatus.Text = msg;
                    lblInstallationStatus.Refresh();
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                string messageString = string.Format(StringTable.GetString4(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
            }
        }
        /// <summary>
        /// Shows a message and advances the progress bar by the given step, on the window's thread.
        /// </summary>
        public void UpdateStatusProgrress(string message, int increamentProgress)
        {
            try
            {
                if (this.progressInstall.InvokeRequired)
                {
                    progressInstall.Invoke(new Action<string, int>(UpdateStatusProgrress), new object[] { message, increamentProgress });
                }
                else
                {
                    lblInstallationStatus.Text = message;
                    // The value only moves while the sum stays below Maximum, so it never reaches
                    // the maximum here and never goes past it. With Maximum 100, Value 98 and a
                    // step of 2, the bar stays at 98. Callers set Value to Maximum themselves once
                    // they finish.
                    if (this.progressInstall.Maximum > (this.progressInstall.Value + increamentProgress))
                        this.progressInstall.Value = this.progressInstall.Value + increamentProgress;
                }
                progressInstall.Refresh();
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                string messageString = string.Format(StringTable.GetString4(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
            }
        }
        /// <summary>
        /// Reads a script file, removes the GetString168 and GetString169 text, and splits the rest
        /// on the GetString170 separator into separate statements for RunBulkQuery. Empty pieces
        /// are kept, so a separator at the end of the file adds an empty last statement.
        /// </summary>
        public List<string> SqliteQuerys(string path)
        {
            List<string> list_of_string = new List<string>();
            string query_with_sepper = File.ReadAllText(path);
            query_with_sepper = query_with_sepper.Replace(StringTable.GetString168(), StringTable.GetString3()).Replace(StringTable.GetString169(), StringTable.GetString3());
            foreach (string item in query_with_sepper.Split(new string[] { StringTable.GetString170() }, StringSplitOptions.None))
                list_of_string.Add(item);
            return list_of_string;
        }
        private void _Kill_Process()
        {
            try
            {
                // Every running process with the GetString171 name is killed. The one-second pause
                // after each gives it time to exit before its files are copied or overwritten. A
                // failed kill is logged, and the loop stops at that process.
                Process[] runing_spqt = Process.GetProcessesByName(StringTable.GetString171());
                if (runing_spqt != null && runing_spqt.Length > 0)
                {
                    foreach (Process p in runing_spqt)
                    {
                        p.Kill();
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception ex)
            {
                string messageString = string.Format(StringTable.GetString4(), ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine, DateTime.Now, Environment.NewLine);
                StreamWriter _wrErrorLog = new StreamWriter(StringTable.GetString17(), true);
                _wrErrorLog.Write(messageString);
                _wrErrorLog.Close();
            }
        }
        #endregion "Helper method"

        #region "Cancelled"
        /// <summary>
        /// After a Yes answer, marks the version row, restores the install folder from the backup
        /// zip, fills the progress bar, relaunches the application and closes. Before any update
        /// has run, backupFolderPath holds no backup, and ExtractZip only logs that the zip cannot
        /// be read.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(StringTable.GetString172(), StringTable.GetString173(), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                DataAccessSQLite.UpdateDataGetID((StringTable.GetString46() + CommonAccess.VersionId), StringTable.GetString47());
                UpdateStatus(StringTable.GetString174());
                ExtractZip(backupFolderPath + StringTable.GetString60(), CommonAccess.SPEQTAGSTApp_Path);

                UpdateStatus(StringTable.GetString175());
                UpdateStatus(StringTable.GetString176());
                progressInstall.Value = progressInstall.Maximum;
                progressInstall.Refresh();
                appStartPath = string.Format(StringTable.GetString86(), CommonAccess.SPEQTAGSTApp_Path);
                Process.Start(appStartPath);
                Close();
            }
        }
        /// <summary>
        /// Handles the browser's DocumentCompleted event with no action, so loading notes into the
        /// pane triggers nothing else.
        /// </summary>
        private void browser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
        }
        #endregion "Cancelled"
    }
}
