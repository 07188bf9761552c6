/*
 * Runs forever as a folder watcher that turns files dropped into a configured input folder into
 * PDFs in a configured output folder. Each pass makes sure the input, output and output\inprocess
 * folders exist, then moves each eligible input file into inprocess and handles it there. Files
 * already ending in .pdf are copied straight to the output folder, while other files are converted
 * on a separate thread that is given 30 seconds. When no PDF appears, a text file ending in .error
 * is written in its place, and the inprocess copy is deleted in either case. After each pass the
 * loop pauses about one second and scans again.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace cronPDFConverter
{
    class Program
    {
        /// <summary>
        /// Never returns; each iteration of the while loop is one full scan of the input folder.
        /// </summary>
        static void Main(string[] args)
        {
            // This event is never signalled, so WaitOne at the end of each pass simply times out
            // and acts as a one-second pause.
            AutoResetEvent autoResetEvent = new AutoResetEvent(false);

            KHelperFunctions.KHelper.fnCaptureInfoToLogs("PDFConverted Started...");

            while (true)
            {

                #region "declaration and checking if input and output folders exist"

                // Settings are read again on every pass and missing folders are recreated each
                // time, so a folder deleted while the program runs comes back on the next scan.
                string strInputPath = cronPDFConverter.Properties.Settings.Default.InputFilePath;
                string strOutputPath = cronPDFConverter.Properties.Settings.Default.OutputFilePath;

                if (!Directory.Exists(strInputPath))
                {
                    Directory.CreateDirectory(strInputPath);
                }

                if (!Directory.Exists(strOutputPath))
                {
                    Directory.CreateDirectory(strOutputPath);
                }

                // checking if temporary workspace folder exists, and if needed, it creates it.
                string strInProcessFolder = Path.Combine(strOutputPath, "inprocess");
                if (!Directory.Exists(strInProcessFolder))
                {
                    Directory.CreateDirectory(strInProcessFolder);
                }

                #endregion

                #region "Looping thru each input files"

                // get all the input files, loop thru them
                string[] allfiles = Directory.GetFiles(strInputPath);

                foreach (string file in allfiles)
                {

                    // Hidden files and names starting with "~" are left untouched in the input
                    // folder and are seen again on every later pass.
                    string strInputFileName = file;

                    //check if hidden file or not
                    bool bHiddenFile = File.Exists(strInputFileName) && (File.GetAttributes(strInputFileName) & FileAttributes.Hidden) == FileAttributes.Hidden;

                    #region "putting all files from input folder to inprocess folder."

                    if (!Path.GetFileName(strInputFileName).StartsWith("~") && !bHiddenFile)
                    {
                        // move file to inprocess folder for further process.
                        try
                        {
                            // Moving the file first takes it out of the input folder, so the next
                            // scan does not pick it up again. If the move throws, for instance
                            // because the file is still locked or a file of that name already sits
                            // in inprocess, the error is logged and the file stays in the input
                            // folder to be retried on the next pass.
                            File.Move(strInputFileName, Path.Combine(strInProcessFolder, Path.GetFileName(strInputFileName)));
                        }
                        catch (Exception ex)
                        {
                            KHelperFunctions.KHelper.fnCaptureInfoToLogs(ex.Message);
                            continue;
                        }

                        #endregion

                        #region "conversion starts here.."


                        //get the file name as strInputFileName to be worked on
                        strInputFileName = Path.Combine(strInProcessFolder, Path.GetFileName(strInputFileName));

                        #region "New improved process"

                        //get the file extension of input file..
                        if (Path.GetExtension(file).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                        {

                            // The extension test uses the original path and ignores case, so
                            // input\a.PDF takes this branch. The copy overwrites any output\a.PDF
                            // of the same name, then the inprocess copy is removed; a failed
                            // delete is ignored and leaves the file in inprocess.
                            try
                            {
                                // Copy file for the archive
                                string newPath = Path.Combine(strOutputPath, Path.GetFileName(file));
                                File.Copy(strInputFileName, newPath, true);

                                try
                                {
                                    // Delete file from Input
                                    if (File.Exists(strInputFileName))
                                    {
                                        File.Delete(strInputFileName);
                                    }

                                }
                                catch (Exception ex)
                                {
                                }

                            }
                            catch (Exception ex)
                            {
                                KHelperFunctions.KHelper.fnCaptureInfoToLogs(ex.Message);
                            }
                        }
                        else
                        {

                            Thread thread = null;

                            // The output name keeps the original extension and appends .pdf, so
                            // report.docx becomes output\report.docx.pdf.
                            string strDestinationFileName = Path.Combine(strOutputPath, Path.GetFileName(file) + ".pdf");
                            try
                            {
                                // Create a thread inside the try block, and assign a method in the lamda expression.
                                if (thread == null)
                                {
                                    // The conversion runs on its own thread so the main loop can
                                    // stop waiting after a time limit. Exceptions inside it are
                                    // caught and logged here because an unhandled exception on
                                    // this thread would end the whole process.
                                    thread = new Thread(() =>
                                    {
                                        try
                                        {
                                            string strErrorMessage = "";
                                            bool bConvertToPDF = false;

                                            // The setting use_word_instead_of_openoffice picks
                                            // which method of PDFConverter.ConvertToPDF is called;
                                            // its declared default is True.
                                            if (Properties.Settings.Default.use_word_instead_of_openoffice == false)
                                            {
                                                // USE OPENOFFICE TO CONVERT
                                                bConvertToPDF = PDFConverter.ConvertToPDF.ConvertToPdf(strInputFileName, strDestinationFileName, out strErrorMessage);
                                            }
                                            else
                                            {
                                                // USE WORD TO CONVERT
                                                bConvertToPDF = PDFConverter.ConvertToPDF.ConvertToPdfUsingWord(strInputFileName, strDestinationFileName, out strErrorMessage);
                                            }

                                            // Only a successful result deletes the input here. On
                                            // failure the error text returned through the out
                                            // parameter is logged, and the input is left for the
                                            // cleanup after the wait.
                                            if (bConvertToPDF == true)
                                            {
                                                // DELETE THE INPUT FILE
                                                try
                                                {
                                                    File.Delete(strInputFileName);
                                                }
                                                catch (Exception ex)
                                                {
                                                    KHelperFunctions.KHelper.fnCaptureExceptionToLogs("CALSANIX", "CALSANIX", "ConvertToPdf", ex);
                                                }
                                            }
                                            else
                                            {
                                                // if not converted to PDF
                                                KHelperFunctions.KHelper.fnCaptureInfoToLogs(strErrorMessage);
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            KHelperFunctions.KHelper.fnCaptureExceptionToLogs("CALSANIX", "CALSANIX", "ConvertToPdf", ex);
                                        }
                                    });
                                }

                                // As a foreground thread it keeps the process alive until it ends.
                                thread.IsBackground = false;
                                thread.Start();

                                // Wait for the thread to terminate, or timeout
                                bool bCompletedInTimeOrNot = thread.Join(30000);

                                // Join returns false when 30000 milliseconds pass before the
                                // thread finishes.
                                if (bCompletedInTimeOrNot == false)
                                {
                                    KHelperFunctions.KHelper.fnCaptureInfoToLogs("Cannot convert in 30 seconds, so may as well close the applications...");

                                    // close the open office applications..
                                    if (Properties.Settings.Default.use_word_instead_of_openoffice == false)
                                    {
                                        // This kill step runs only when
                                        // use_word_instead_of_openoffice is false. Every process
                                        // with this name that the program can see is killed, not
                                        // just one started for this file.
                                        Process[] myByNameProcesses = Process.GetProcessesByName("soffice.bin");

                                        foreach (Process myProcess in myByNameProcesses)
                                        {
                                            myProcess.Kill();
                                        }
                                    }


                                    // abort thread after 30 seconds.
                                    thread.Abort();
                                    
                                }

                                // Success is judged by whether the PDF exists, not by the
                                // converter's return value. A timeout, a false result or an
                                // exception inside the thread all lead here, writing a marker such
                                // as output\report.docx.error that holds a fixed message.
                                if (!File.Exists(strDestinationFileName))
                                {
                                    strDestinationFileName = Path.Combine(strOutputPath, Path.GetFileName(file) + ".error");
                                    WriteToFile(strDestinationFileName, "Unable to convert the file");
                                }

                                try
                                {
                                    // The inprocess input is deleted whether or not conversion
                                    // worked, so a failed file is not retried; the .error file is
                                    // its only trace in the output folder.
                                    File.Delete(strInputFileName);
                                }
                                catch (Exception ex)
                                {
                                    KHelperFunctions.KHelper.fnCaptureExceptionToLogs("CALSANIX", "CALSANIX", "ConvertToPdf", ex);
                                }

                            }
                            catch (Exception ex)
                            {
                                // Errors from starting or waiting on the thread, or from the kill
                                // step, land here. The exception text becomes the content of the
                                // .error file, which uses the same name as the marker written
                                // above.
                                strDestinationFileName = Path.Combine(strOutputPath, Path.GetFileName(file) + ".error");
                                WriteToFile(strDestinationFileName, ex.Message);

                                KHelperFunctions.KHelper.fnCaptureExceptionToLogs("CALSANIX", "CALSANIX", "ConvertToPdf", ex);

                                try
                                {
                                    File.Delete(strInputFileName);
                                }
                                catch (Exception ce)
                                {
                                    KHelperFunctions.KHelper.fnCaptureExceptionToLogs("CALSANIX", "CALSANIX", "ConvertToPdf", ce);
                                }
                            }

                        }

                        #endregion
                    }

                    #endregion

                }

                #endregion


                // scan the input folder again after 1 second
                autoResetEvent.WaitOne(1000);

            }

        }

        /// <summary>
        /// Write to file.
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="Message"></param>
        public static void WriteToFile(string FilePath, string Message)
        {
            // Message is written as ASCII bytes, so characters outside ASCII become '?'. A null or
            // empty message writes nothing and creates no file, and any I/O error is logged rather
            // than thrown, so callers never see a failure.
            try
            {
                if (Message != "" && Message != null)
                {
                    using (FileStream fileStream = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        byte[] buffer = Encoding.ASCII.GetBytes(Message);
                        fileStream.Write(buffer, 0, buffer.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                KHelperFunctions.KHelper.fnCaptureExceptionToLogs("CALSANIX", "CALSANIX", "WriteToFile", ex);
            }
        }

    }

}
