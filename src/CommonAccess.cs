/*
 * Holds application-wide paths built from the startup folder, version values that other code sets
 * and reads, and three machine probes. Two probes run WMI queries, one for a network adapter
 * address and one for a board identifier. The third checks reachability by opening a web resource.
 * The WMI probes catch every failure, append the message, stack trace and time to a log file, and
 * return a table string instead of throwing. The connection check turns any failure into false.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Management;
using System.Security.Cryptography;
using System.Data.SQLite;
using System.Net;

namespace SolroNor
{
    public class CommonAccess
    {
        /// <summary>
        /// Static initializers run in textual order, so this field must stay first. Every path
        /// below is this folder plus a table suffix, except the backup path, which starts from the
        /// folder's parent.
        /// </summary>
        public static string SPEQTAGSTApp_Path = Application.StartupPath;
        public static string Database_Path = SPEQTAGSTApp_Path + Strings.StringTable.GetString10();
        public static string Template_Path = SPEQTAGSTApp_Path + Strings.StringTable.GetString11();
        public static string UpdaterApp_Path = SPEQTAGSTApp_Path + Strings.StringTable.GetString12();
        public static string BackupFolder_Path = Directory.GetParent(SPEQTAGSTApp_Path).FullName + Strings.StringTable.GetString13();
        public static string LetestUpdate_Path = SPEQTAGSTApp_Path + Strings.StringTable.GetString14();
        
        /// <summary>
        /// No member of this class assigns these backing fields. They stay null or zero until a
        /// caller sets them through the properties.
        /// </summary>
        private static string m_VersionDate;
        private static int m_VersionId;
        private static string m_ExeVersion;
        public static string VersionDate { get => m_VersionDate; set => m_VersionDate = value; }
        public static int VersionId { get => m_VersionId; set => m_VersionId = value; }
        public static string ExeVersion { get => m_ExeVersion; set => m_ExeVersion = value; }

        public static string GetMacAddress()
        {
            try
            {
                // Walks every object the WMI query returns and skips any object whose address
                // property is null.
                ManagementObjectSearcher objMOS = new ManagementObjectSearcher(Strings.StringTable.GetString0());
                ManagementObjectCollection objMOC = objMOS.Get();

                string macAddress = String.Empty;
                foreach (ManagementObject objMO in objMOC)
                {
                    Object tempMacAddrObj = objMO[Strings.StringTable.GetString1()];

                    if (tempMacAddrObj == null)
                    {
                        continue;
                    }
                    if (macAddress == String.Empty) // only return MAC Address from first card  
                    {
                        macAddress = tempMacAddrObj.ToString();
                    }
                    objMO.Dispose();
                }
                // If no object had the property, macAddress is still String.Empty when this
                // replacement runs.
                macAddress = macAddress.Replace(Strings.StringTable.GetString2(), Strings.StringTable.GetString3());
                return macAddress;
            }
            catch (Exception ex)
            {
                // The format string gets the message, the stack trace and the current time, each
                // followed by a newline. The writer appends, so earlier log entries are kept.
                string strErrFrameworkVerion = String.Format(Strings.StringTable.GetString4(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString5(), true);
                SendErrorToText.Write(strErrFrameworkVerion);
                SendErrorToText.Close();
                return Strings.StringTable.GetString3();
            }
        }

        public static string GetMotherBoardID()
        {
            try
            {
                string info = string.Empty;
                ManagementObjectSearcher moSearch = new ManagementObjectSearcher(Strings.StringTable.GetString6());
                ManagementObjectCollection moCollection = moSearch.Get();

                foreach (ManagementObject mo in moCollection)
                {
                    foreach (PropertyData property in mo.Properties)
                    {
                        // Joins every property value of every returned object into one string, in
                        // enumeration order. A null value adds nothing, because C# concatenation
                        // treats null as empty.
                        info += property.Value;
                    }
                }
                moSearch.Dispose();
                return info;
            }
            catch (Exception ex)
            {
                string strErrFrameworkVerion = String.Format(Strings.StringTable.GetString7(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString5(), true);
                SendErrorToText.Write(strErrFrameworkVerion);
                SendErrorToText.Close();
                // Returns a different table string from GetMacAddress on failure, but logs to the
                // same file path.
                return Strings.StringTable.GetString8();
            }
        }

        public static bool CheckNetConnection()
        {
            try
            {
                // Opening a read stream on the table address is the whole test. Success returns
                // true, and the using blocks dispose the stream and the client. An exception of
                // any kind returns false.
                using (var client = new WebClient())

                using (var stream = client.OpenRead(Strings.StringTable.GetString9()))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }


    }
}
