/*
 * Writes timestamped, severity-tagged log lines to a size-capped text file and rotates full files
 * into numbered backups, with optional Windows event log entries, alongside static helpers for
 * Base64, simple XML strings, dates, random strings and URL checks. FileLog.fnLogToFile reads its
 * settings from ConfigReader on every call, builds a fresh KEventLogger, writes one entry and
 * closes it. Because each call makes a new logger, the lock object and backup counter are static,
 * so rotation state survives between calls. KHelper.fnCaptureInfoToLogs and
 * fnCaptureExceptionToLogs route through fnLogToFile and swallow its failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Diagnostics;
using System.Net;

using System.Threading;
namespace KHelperFunctions
{
    /// <summary>
    /// Reads logging settings from configuration on every call and hands one message to a new
    /// KEventLogger, so no file handle stays open between calls.
    /// </summary>
    class FileLog
    {
        /// <summary>
        /// These values match the EventLogEntryType numbers Error, Warning and Information, so a
        /// severity can be cast straight to that enum.
        /// </summary>
        public static int ERROR = 1;
        public static int WARNING = 2;
        public static int INFO = 4;



        /// <summary>
        /// Returns the configured log path whether or not logging is enabled, or an empty string if
        /// none is configured or a settings read fails first; every exception is swallowed, so
        /// callers never see a logging failure.
        /// </summary>
        public static string fnLogToFile(string strMessage, int nSeverity = 4, bool bAuditable = false)
        {

            string strFileName = "";

            try
            {
                bool bEnableSysLog = false;
                bool bEnableLogging = false;
                string strLogFilePath = "";

                if (!String.IsNullOrEmpty(ConfigReader.ConfigReader.fnReadWebConfigData("enablelogging")))
                {
                    // Convert.ToBoolean accepts only "true" or "false" in any case, so any other
                    // text throws and ends the call through the empty catch.
                    bEnableLogging = Convert.ToBoolean(ConfigReader.ConfigReader.fnReadWebConfigData("enablelogging"));
                }


                if (!String.IsNullOrEmpty(ConfigReader.ConfigReader.fnReadWebConfigData("logfilepath")))
                {

                    strLogFilePath = ConfigReader.ConfigReader.fnReadWebConfigData("logfilepath");

                    strFileName = strLogFilePath;

                }

                if (!String.IsNullOrEmpty(ConfigReader.ConfigReader.fnReadWebConfigData("syslogenabled")))
                {
                    bEnableSysLog = Convert.ToBoolean(ConfigReader.ConfigReader.fnReadWebConfigData("syslogenabled"));
                }

                // Nothing is written unless logging is enabled and a path is set.
                if (bEnableLogging == true && !String.IsNullOrEmpty(strLogFilePath))
                {
                    KEventLogger kLogger = new KEventLogger(strLogFilePath);
                    // 2048 KB means the file rotates once it reaches 2,097,152 bytes.
                    kLogger.FileSizeInKb = 2048;
                    kLogger.NoOfBackups = 100;

                    // The false argument keeps this entry out of the Windows event log.
                    kLogger.fnLog(strMessage, nSeverity, false);
                    // Closing right after the write releases the file, since a new logger is built
                    // on every call.
                    kLogger.fnClose();
                }
            }
            catch (Exception ex)
            {

            }

            return strFileName;
        }


    }

    #region [Logging]

    /// <summary>
    ///  Store logs into Text File.
    /// </summary>
    public class KEventLogger
    {
        ///<Summary>
        ///Log Levels
        ///</Summary>


        public static int ERROR = 1;
        /// <summary>
        /// Used by fnLog to label lines; ERROR and WARNING get their own labels and every other
        /// value is written as Info.
        /// </summary>
        public static int WARNING = 2;
        public static int INFORMATION = 4;

        /// <summary>
        /// Stays zero unless FileSizeInKb is set, which makes the size limit zero and rotates the
        /// file after every write.
        /// </summary>
        private int m_nFileSizeinKB;
        private int m_nNoOfBackups;
        /// <summary>
        /// Static, so every logger instance shares one count of the backup files written so far; it
        /// runs from 1 up to NoOfBackups and then stays there.
        /// </summary>
        static private int m_tnBackUpCounter=0;
                
        String m_strLogFilePath;
        private System.IO.FileStream m_oFileStream;
        private System.IO.StreamWriter m_oStreamWriter;

        //Constructor
        public KEventLogger(String strLogFilePath)
        {
            //Set the path
            m_strLogFilePath = strLogFilePath;

            //Create Objects
            m_oFileStream = null;
            m_oStreamWriter = null;
        }


        //Destructor
        ~KEventLogger()
        {
            // The finalizer only drops the writer reference; the underlying stream is closed by
            // fnClose or by rotation.
            if (m_oStreamWriter != null)
            {
                m_oStreamWriter = null;
            }
        }

        /// <summary>
        /// Writes to the Application event log with the severity cast to EventLogEntryType,
        /// returning 1 on success or -1 if the write throws.
        /// </summary>
        private int LogEvent(String strEventText, int nLevel)
        {
            int nRetVal = 1;

            try
            {
                EventLog eventLog = new EventLog();
                eventLog.Source = "Application";
                strEventText = "Quatefen : " + strEventText;
                eventLog.WriteEntry(strEventText, (EventLogEntryType)nLevel);
            }
            catch (Exception ex)
            {
                nRetVal = -1;
                string strError = ex.Message;
            }

            return nRetVal;
        }

        /// <summary>
        /// Static twin of LogEvent for callers without a logger instance.
        /// </summary>
        public static int LogEventStatic(String strEventText, int nLevel)
        {
            int nRetVal = 1;

            try
            {
                EventLog eventLog = new EventLog();
                eventLog.Source = "Application";
                strEventText = "Quatefen : " + strEventText;
                eventLog.WriteEntry(strEventText, (EventLogEntryType)nLevel);
            }
            catch (Exception ex)
            {
                nRetVal = -1;
                string strError = ex.Message;
            }

            return nRetVal;
        }

        /// <summary>
        /// Static so that all instances, including the one built per call by fnLogToFile, take
        /// turns on the same file and the same backup counter.
        /// </summary>
        public static object m_toLock = new object();

        //This function will log a text.
        //If the Backup file crossed the specified size then it copy that files
        //to backup files.
        public void fnLog(String strMessage, int nSeverity, bool bLogEvent = false,System.Exception objExcp=null)
        {
            // Each line holds the thread name (empty for unnamed threads), local time with
            // milliseconds, the level label and the message, with the exception stack trace
            // appended when one is passed.
            System.IO.FileInfo oFileInfo = null;
            try
            {
                long nFileSize;

                String strLevel = "Info";

                // Opening the stream, writing, checking the size and rotating all happen under one
                // lock, so two threads cannot rotate the same file at once.
                lock (m_toLock)
                {

                    //If File Stream is null then get one and also Get One Stream Writer
                    if (m_oFileStream == null)
                    {
                        //To Open a File Stream Append Mode append task
                        m_oFileStream = new System.IO.FileStream(m_strLogFilePath, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);

                        //Get the Stream Writer Object
                        m_oStreamWriter = new System.IO.StreamWriter(m_oFileStream);
                        // AutoFlush puts every write on disk at once, which the size check below
                        // depends on, since FileInfo reads the length from disk.
                        m_oStreamWriter.AutoFlush = true;
                    }

                    m_oStreamWriter.Write(System.Threading.Thread.CurrentThread.Name + "  ");
                    //Time Stamp
                    m_oStreamWriter.Write(System.DateTime.Now.ToString()+":"+DateTime.Now.Millisecond+ "  ");

                    //LogLevel
                    if (nSeverity == KEventLogger.ERROR)
                    {
                        strLevel = "Error";
                    }

                    if (nSeverity == KEventLogger.WARNING)
                    {
                        strLevel = "Warning";
                    }

                    m_oStreamWriter.Write(strLevel + "  ");

                    //message

                    if (objExcp!=null)
                    {
                        strMessage += " Stack Trace = " + objExcp.StackTrace;
                    }
              

                    m_oStreamWriter.Write(strMessage);

                    m_oStreamWriter.WriteLine("   ");

                    if (bLogEvent)
                    {
                        //Log this event into the system
                        LogEvent(strMessage, nSeverity);
                    }



                    //Lets move the files around if required
                    oFileInfo = new System.IO.FileInfo(m_strLogFilePath);
                    // With the 2048 KB set by fnLogToFile this is 1024 * 2048 = 2,097,152 bytes,
                    // and a file of exactly that length already rotates.
                    nFileSize = fnGetMaxLengthOfFile();

                    if (nFileSize <= oFileInfo.Length)
                    {
                        //Reset
                        m_oFileStream.Close();
                        // Nulling both fields makes the next fnLog open a fresh file at the same
                        // path once the full one has been moved away.
                        m_oFileStream = null;
                        m_oStreamWriter = null;

                        //Get the Backup File
                        fnGetBackup(oFileInfo);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception is passed on to the caller; fnLogToFile swallows it.
                throw ex;
            }
            finally
            {
                oFileInfo = null;
            }

        }//End of fnLog

        //This function will close the File Stream, so that the log file is not held open
        public void fnClose()
        {
            // Takes the same lock as fnLog so a close cannot land in the middle of a write or a
            // rotation.
            lock (m_toLock)
            {
                if (m_oFileStream != null)
                {
                    m_oFileStream.Close();
                    m_oFileStream = null;
                    m_oStreamWriter = null;
                }
            }
        }

        //This function will get the backup file
        // backup files name will be Backup1, Backup2...
        private void fnGetBackup(System.IO.FileInfo oFileInfo)
        {
            // Backups are named by appending "Backup", the number and ".txt" to the full log path,
            // so a path ending in log.txt gives log.txtBackup1.txt.
            try
            {
                //If it has exceeded more than allowed no. of files
                //then delete the earliest files and copy the recent
                //one to the last
                if (m_tnBackUpCounter == m_nNoOfBackups)
                {
                    fnReArrangeBackUpfiles(oFileInfo);

                }
                else
                {
                    //Make the current Backup file
                    m_tnBackUpCounter++;

                    //Make that file name
                    String strBackupFile = m_strLogFilePath + "Backup" + m_tnBackUpCounter.ToString() + ".txt";

                    //If a file already exists them delete it and make a new one
                    if (System.IO.File.Exists(strBackupFile))
                    {
                        // A leftover file with the same number is removed first because
                        // FileInfo.CopyTo throws when the target exists.
                        System.IO.File.Delete(strBackupFile);
                    }

                    //Now move the file
                    oFileInfo.CopyTo(strBackupFile);
                    // Deleting the log after copying it leaves no file at the path, so the next
                    // write starts an empty one.
                    oFileInfo.Delete();

                }//End If m_tnBackUpCounter == m_nNoOfBackups
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

        }//End of fnGetBackup

        //Rearranging the Backup files
        // We have limited no of files to store the backup data
        // Suppose, 50 files.
        // If it has exceeded, then 1st file will be replaced by the 2nd one
        // And the contents of the recent file will be copied into 50th file
        private void fnReArrangeBackUpfiles(System.IO.FileInfo oFileInfo)
        {
            // With NoOfBackups = 3: Backup2 is copied over Backup1, Backup3 over Backup2, then the
            // current log over Backup3, so the oldest content is lost and the counter ends at 3
            // again.
            try
            {
                m_tnBackUpCounter = 1;

                //Get the Backups, copy the content of the i+1 th file into i th
                while (m_tnBackUpCounter < this.m_nNoOfBackups)
                {
                    // The overwrite flag is true because every target slot already exists at this
                    // point.
                    System.IO.File.Copy(m_strLogFilePath + "Backup" + (m_tnBackUpCounter + 1).ToString() + ".txt",
                        m_strLogFilePath + "Backup" + m_tnBackUpCounter.ToString() + ".txt", true);

                    m_tnBackUpCounter++;

                }//End While

                //Copy the recent file into the last file and delete it
                System.IO.File.Copy(m_strLogFilePath, m_strLogFilePath + "Backup" + m_tnBackUpCounter.ToString() + ".txt", true);

                oFileInfo.Delete();




            }
            catch (System.Exception ex)
            {
                throw ex;
            }

        }//End of fnReArrangeBackUpfiles


        //Return the Max length in Bytes
        private long fnGetMaxLengthOfFile()
        {
            try
            {
                // Integer multiplication in kilobytes, so 2048 gives 2,097,152 bytes.
                return (1024 * m_nFileSizeinKB);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public int NoOfBackups
        {
            get { return m_nNoOfBackups; }
            set { m_nNoOfBackups = value; }
        }

        public int FileSizeInKb
        {
            get { return m_nFileSizeinKB; }
            set { m_nFileSizeinKB = value; }
        }

        public string LogFilePath
        {
            get { return m_strLogFilePath; }
            set { m_strLogFilePath = value; }
        }

    }//End Class

    #endregion

    /// <summary>
    /// Static helpers shared across the program for encoding, reply XML, dates, random strings, URL
    /// checks and error capture.
    /// </summary>
    public class KHelper
    {
        private const int keysize = 256;
        private static readonly Random random = new Random();
        private static readonly object syncLock = new object();
        private static readonly byte[] initVectorBytes = Encoding.ASCII.GetBytes("tu89geji340t89u2");


        public static string fnConvertToBase64(string strData)
        {
            // ASCII turns every character above 127 into '?', so non-ASCII text does not survive a
            // round trip.
            byte[] byteArray = Encoding.ASCII.GetBytes(strData);
            string strValue = Convert.ToBase64String(byteArray);
            return strValue;
        }

        public static string fnConvertToBase64(byte[] toEncodeAsBytes)
        {
            string returnValue = Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }

        public static string fnConvertFromBase64(string strData)
        {
            byte[] byteArray = Convert.FromBase64String(strData);
            // Bytes above 127 decode as '?', matching the loss in fnConvertToBase64.
            String strValue = Encoding.ASCII.GetString(byteArray);

            return strValue;
        }

        public static byte[] fnConvertFromBase64ToByteArray(string strData)
        {
            byte[] byteArray = Convert.FromBase64String(strData);
            return byteArray;
        }

        public static string fnGenerateReturnXML(string strRootTag, string strResult, string strMessage, string strData)
        {
            // Values are joined as written with no XML escaping; only the result is trimmed and
            // lowercased, so " OK " becomes "ok", and a null result throws.
            return "<" + strRootTag + "><result>" + strResult.Trim().ToLower() + "</result><message>" + strMessage + "</message><data>" + strData + "</data></" + strRootTag + ">";
        }

        public static string fnRandomString(int size, bool lowerCase)
        {
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < size; i++)
            {
                int randomNumber = random.Next(0, 10);
                // Only ten letters can come out: randomNumber 3 gives Math.Floor(26 * 3 / 10.0) =
                // 7, plus 65 makes 72, the letter 'H', and 0 through 9 give A, C, F, H, K, N, P,
                // S, U and X.
                char c = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * randomNumber / 10.0) + 65));
                builder.Append(c);

            }
            if (lowerCase)
                return builder.ToString().ToLower();
            return builder.ToString();
        }

        /// <summary>
        /// Captures a string to logs under info severity
        /// </summary>
        public static void fnCaptureInfoToLogs(string strMessage, bool bAuditable = false)
        {
            try
            {
                // Goes through fnLogToFile, so whether anything is written depends on the
                // enablelogging and logfilepath settings.
                FileLog.fnLogToFile(strMessage, FileLog.INFO, bAuditable);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Behaves like a standard error tracing, but uses an exception object to capture error data
        /// </summary>
        public static void fnCaptureExceptionToLogs(string strAppName, string strLogName, string strFunctionName, Exception ex, string strDataToCapture = "")
        {
            // Keeps only the application, function and exception message lines, before the inner
            // exception and stack trace are added.
            string exceptionHeader = "";

            String strMessage = "[APPLICATION: " + strAppName + "]" + "\r\n";
            strMessage += "[FUNCTION: " + strFunctionName + "]" + "\r\n";

            if (ex != null)
            {
                if (ex.Message != null)
                {
                    strMessage += "[EXCEPTION: " + ex.Message + "]" + "\r\n";

                }
                else
                {
                    strMessage += "[EXCEPTION: NO EXCEPTION MESSAGE]" + "\r\n";
                }
                exceptionHeader = strMessage;
                if (ex.InnerException != null)
                {
                    strMessage += "[INNER EXCEPTION: " + ex.InnerException + "]" + "\r\n";
                }
                else
                {
                    strMessage += "[INNER EXCEPTION: NO INNER EXCEPTION]" + "\r\n";
                }

                if (ex.StackTrace != null)
                {
                    strMessage += "[STACK TRACE: " + ex.StackTrace + "]" + "\r\n";
                }
                else
                {
                    strMessage += "[STACK TRACE: NO STACK TRACE]" + "\r\n";
                }
            }

            strMessage += "[CAPTURED DATA: " + strDataToCapture + "]" + "\r\n";


            try
            {
                //WRite to event log
                EventLog eventLog = new EventLog();
                // The event source is the caller's application name and the log is the caller's
                // log name; any failure here is swallowed so the file write below still runs.
                eventLog.Source = strAppName;
                eventLog.Log = strLogName;
                eventLog.WriteEntry(strMessage, EventLogEntryType.Error);
                eventLog.Close();
            }
            catch (Exception e)
            {
            }


            try
            {
                int nSeverity = FileLog.ERROR;

                // This UTC stamp prefixes the file entry and links the file line to the reference
                // text built below.
                string strtempStamp = DateTime.UtcNow.ToString("yyyyMMddhhmmss");
                string strLogFileName = FileLog.fnLogToFile(strtempStamp + " : " + strMessage, nSeverity);
                String strDisplayMessage = "<b>Reference:</b><br/>";
                strDisplayMessage += strtempStamp;
                strDisplayMessage += "<br/><br/>";
                strDisplayMessage += "<b>Log File Name:</b><br/>";
                strDisplayMessage += strLogFileName;
                strDisplayMessage += "<br/><br/>";
                strDisplayMessage += "<b>Exception Header:</b><br/>";
                strDisplayMessage += exceptionHeader.Replace("\n", "<br/>").Replace("\r", "<br/>");
                strDisplayMessage += "<br/><br/>";


            }
            catch (Exception e)
            {

            }//End Catch
        }

        public static byte[] fnGetByte(string strData)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(strData);
        }

        public static bool fnCheckIfURLIsValid(String strUrl)
        {
            try
            {
                // A HEAD request asks for headers only, so the body of the page is not downloaded.
                HttpWebRequest httpReq = WebRequest.Create(strUrl) as HttpWebRequest;
                httpReq.Method = "HEAD";


                using (HttpWebResponse response = httpReq.GetResponse() as HttpWebResponse)
                {
                    // 200 and 407 count as valid; other success codes such as 204 return false.
                    return (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired);
                }
            }
            catch (Exception ex)
            {
                bool bRetVal = false;
                // GetResponse throws on error status codes, so 401 and 407 are spotted in the
                // exception message; any other failure, including a bad URL or a non-HTTP scheme
                // where the cast yields null, returns false.
                if (ex.Message.Contains("401") || ex.Message.Contains("407"))
                {
                    bRetVal = true;
                }
                return bRetVal;
            }

        }

        public static string fnConvertToDateTime(string strData)
        {
            string strDate = strData;

            DateTime dt;
            if (DateTime.TryParse(strData, out dt)) // Parse into a DateTime 
            {

                // Parsed values are rewritten in a fixed 24-hour format, and text that does not
                // parse is returned unchanged.
                strDate = dt.ToString("yyyy-MM-dd HH:mm:ss");
            }

            return strDate;
        }


        public static DateTime fnConvertToDateTimeAsDateTime(string strData)
        {

            DateTime dt;
            // When parsing fails TryParse leaves dt at DateTime.MinValue, so callers get that
            // value instead of an error.
            DateTime.TryParse(strData, out dt);

            return dt;
        }

        public static String fnGetXMLForNormalisedXML(String normalisedXML)
        {
            // Only these two entities are decoded; others such as &amp; stay as they are.
            normalisedXML = normalisedXML.Replace("&lt;", "<");
            normalisedXML = normalisedXML.Replace("&gt;", ">");

            return normalisedXML;
        }


        public static String fnReadXMLDataFromParameters(System.Xml.XmlDocument xmlDoc, String tag)
        {
            string strInnerText = "";

            try
            {
                // The tag is an XPath expression; a missing node, an invalid expression or a null
                // document all give an empty string.
                if (xmlDoc.SelectSingleNode(tag) != null)
                {
                    strInnerText = xmlDoc.SelectSingleNode(tag).InnerText;
                }

            }
            catch (Exception ex)
            {

            }
            return strInnerText;
        }
    }
}
