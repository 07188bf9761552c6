/*
 * Converts office documents and images to PDF by two separate routes. ConvertToPdfUsingWord drives
 * Word, PowerPoint or Excel through COM interop, choosing the application from the source
 * extension. ConvertToPdf starts a headless soffice.exe, connects over the UNO bridge, loads the
 * file hidden and stores it through a PDF export filter. Both public methods return a bool and put
 * failure text in strError. The UNO route calls the private helpers in a fixed order:
 * ConvertExtensionToFilterType gates the input, PathConverter builds file URLs, InitDocument loads
 * the component and SaveDocument writes it.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.PowerPoint;
using System.IO;
using KHelperFunctions;
using unoidl.com.sun.star.uno;
using unoidl.com.sun.star.beans;
using unoidl.com.sun.star.lang;
using unoidl.com.sun.star.frame;
using unoidl.com.sun.star.sheet;
using unoidl.com.sun.star.text;
using unoidl.com.sun.star.drawing;
using unoidl.com.sun.star.presentation;
using System.Threading;

namespace PDFConverter
{
    /// <summary>
    /// Has only static members and no fields, so nothing is kept between conversions apart from the
    /// external processes the methods start.
    /// </summary>
    public class ConvertToPDF
    {
        /// <summary>
        /// Converts sourcefile to destFile with the Office application that matches the extension
        /// (.doc/.docx, .ppt/.pptx, .xls/.xlsx). The nested checks run in order: empty source path,
        /// missing source file, empty destination, then extension. The first check that fails sets
        /// ret to false with a fixed message. A .pdf or any other extension returns false without
        /// starting an application. Exceptions from the branches are caught at the outer level, so
        /// their message lands in strError and the result is false.
        /// </summary>
        public static bool ConvertToPdfUsingWord(string sourcefile, string destFile, out string strError)
        {
            // ret starts true and is cleared only by a failed check or a caught exception, so a
            // branch that finishes normally reports success.
            bool ret = true;
            strError = "";
            try
            {
                if (!string.IsNullOrEmpty(sourcefile))
                {
                    if (File.Exists(sourcefile))
                    {
                        if (!string.IsNullOrEmpty(destFile))
                        {
                            // The extension is lower-cased so that .DOCX and .docx select the same
                            // case; Path.GetExtension keeps the leading dot that the case labels
                            // include.
                            string ext = Path.GetExtension(sourcefile).ToLowerInvariant();
                            string fileName = Path.GetFileName(sourcefile);
                            string strDestFile = destFile;

                            // These flags record whether Word or Excel is already open. They later
                            // decide whether to attach to that instance and whether to leave it
                            // running after the export.
                            bool isWordAlreadyRunning = false;
                            bool isExcelAlreadyRunning = false;

                            // A single match is enough, so the loop only sets the flag and leaves
                            // at the first process.
                            System.Diagnostics.Process[] localByName = System.Diagnostics.Process.GetProcessesByName("winword");
                            foreach (System.Diagnostics.Process p in localByName)
                            {
                                isWordAlreadyRunning = true;
                                break;
                            }

                            System.Diagnostics.Process[] localByNameE = System.Diagnostics.Process.GetProcessesByName("excel");
                            foreach (System.Diagnostics.Process p in localByNameE)
                            {
                                isExcelAlreadyRunning = true;
                                break;
                            }


                            // Only the extension picks the application; the file content is never
                            // inspected.
                            switch (ext)
                            {
                                case ".docx":
                                case ".doc":
                                    {
                                        // Errors in the Word branch are logged and rethrown, so
                                        // the outer catch still turns them into strError and a
                                        // false return.
                                        try
                                        {
                                            Microsoft.Office.Interop.Word.Application wordApplication = null;
                                            object objMissing = Type.Missing;

                                            // A new Word instance is started only when none is
                                            // running. It is hidden, with macros force-disabled
                                            // and alerts suppressed, so no dialog can block the
                                            // unattended export.
                                            if (!isWordAlreadyRunning)
                                            {
                                                KHelper.fnCaptureInfoToLogs("Starting word application...");
                                                wordApplication = new Microsoft.Office.Interop.Word.ApplicationClass();
                                                wordApplication.Visible = false;
                                                wordApplication.AutomationSecurity = Microsoft.Office.Core.MsoAutomationSecurity.msoAutomationSecurityForceDisable;
                                                wordApplication.DisplayAlerts = WdAlertLevel.wdAlertsNone;
                                            }
                                            else
                                            {
                                                KHelper.fnCaptureInfoToLogs("Word already running getting instance of Word...");
                                                // When Word is running, the existing instance is
                                                // taken from the running object table, so the open
                                                // session is reused instead of starting a second
                                                // one.
                                                try
                                                {
                                                    wordApplication = (Microsoft.Office.Interop.Word.Application)
                                                    System.Runtime.InteropServices.Marshal.GetActiveObject("Word.Application");
                                                }
                                                catch (System.Exception ex)
                                                {
                                                }


                                            }


                                            KHelper.fnCaptureInfoToLogs("Opening document in word: " + sourcefile);


                                            // Every optional Open argument is passed by reference
                                            // as Type.Missing, which the COM interface treats as
                                            // "use Word's default".
                                            Microsoft.Office.Interop.Word.Document wordDocument = wordApplication.Documents.Open(
                                                    sourcefile,
                                                        ConfirmConversions: ref objMissing,
                                                        ReadOnly: ref objMissing,
                                                        AddToRecentFiles: ref objMissing,
                                                        PasswordDocument: ref objMissing,
                                                        PasswordTemplate: ref objMissing,
                                                        Revert: ref objMissing,
                                                        WritePasswordDocument: ref objMissing,
                                                        WritePasswordTemplate: ref objMissing,
                                                        Format: ref objMissing,
                                                        Encoding: ref objMissing,
                                                        Visible: ref objMissing,
                                                        OpenAndRepair: ref objMissing,
                                                        DocumentDirection: ref objMissing,
                                                        NoEncodingDialog: ref objMissing);

                                            KHelper.fnCaptureInfoToLogs("Exporting file to PDF started to :" + strDestFile);
                                            // Exports the whole document as PDF/A (UseISO19005_1),
                                            // optimised for print, with IRM kept, structure tags
                                            // on and bitmaps for fonts that cannot be embedded.
                                            // From and To are set, but Range selects the whole
                                            // document.
                                            wordDocument.ExportAsFixedFormat(
                                                           OutputFileName: strDestFile,
                                                           ExportFormat: WdExportFormat.wdExportFormatPDF,
                                                           OpenAfterExport: false,
                                                           OptimizeFor: WdExportOptimizeFor.wdExportOptimizeForPrint,
                                                           Range: WdExportRange.wdExportAllDocument,
                                                           From: 1,
                                                           To: 1,
                                                           Item: WdExportItem.wdExportDocumentContent,
                                                           IncludeDocProps: false,
                                                           KeepIRM: true,
                                                           CreateBookmarks: WdExportCreateBookmarks.wdExportCreateNoBookmarks,
                                                           DocStructureTags: true,
                                                           BitmapMissingFonts: true,
                                                           UseISO19005_1: true,
                                                           FixedFormatExtClassPtr: ref objMissing);

                                            KHelper.fnCaptureInfoToLogs("Exporting file to PDF Completed");
                                            KHelper.fnCaptureInfoToLogs("Closing Word document to ensure its not running anymore...");
                                            // The document is closed without saving, so the source
                                            // file on disk is left unchanged.
                                            object saveChanges = WdSaveOptions.wdDoNotSaveChanges;
                                            object originalFormat = WdOriginalFormat.wdOriginalDocumentFormat;
                                            object routeDocument = false;
                                            wordDocument.Close(
                                                SaveChanges: ref saveChanges,
                                                OriginalFormat: ref originalFormat,
                                                RouteDocument: ref routeDocument);
                                            // Quit runs only for an instance this call started; an
                                            // instance that was already running stays open for its
                                            // user.
                                            if (!isWordAlreadyRunning)
                                                wordApplication.Quit(ref saveChanges, ref originalFormat, ref routeDocument);
                                        }
                                        catch (System.Exception e)
                                        {
                                            KHelper.fnCaptureInfoToLogs(e.Message);
                                            throw;

                                        }
                                        break;
                                    }
                                case ".pptx":
                                case ".ppt":
                                    {
                                        // PowerPoint's running state is checked only here, and a
                                        // new application object is created in either case. The
                                        // flag only controls whether Quit is called at the end.
                                        bool isPowerPointAlreadyRunning = System.Diagnostics.Process.GetProcessesByName("powerpnt").Any();
                                        KHelper.fnCaptureInfoToLogs("Starting Power Point application...");
                                        Microsoft.Office.Interop.PowerPoint.Application pptApplication;
                                        pptApplication = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
                                        // Unlike the Word and Excel branches, this instance is set
                                        // visible.
                                        pptApplication.Visible = Microsoft.Office.Core.MsoTriState.msoCTrue;
                                        pptApplication.AutomationSecurity = Microsoft.Office.Core.MsoAutomationSecurity.msoAutomationSecurityForceDisable;
                                        pptApplication.DisplayAlerts = PpAlertLevel.ppAlertsNone;
                                        Microsoft.Office.Interop.PowerPoint.Presentation pptPresPresentation;
                                        KHelper.fnCaptureInfoToLogs("Opening document in Power Point: " + sourcefile);
                                        // The positional arguments are ReadOnly true, Untitled
                                        // false and WithWindow false, so the presentation opens
                                        // read-only with no window.
                                        pptPresPresentation = pptApplication.Presentations.Open(
                                          sourcefile,
                                          Microsoft.Office.Core.MsoTriState.msoTrue,
                                          Microsoft.Office.Core.MsoTriState.msoFalse,
                                          Microsoft.Office.Core.MsoTriState.msoFalse);

                                        KHelper.fnCaptureInfoToLogs("Exporting file to PDF started to :" + destFile);
                                        // Exports all slides except hidden ones as PDF/A with
                                        // screen intent. PrintRange is null because RangeType
                                        // ppPrintAll already covers every slide.
                                        pptPresPresentation.ExportAsFixedFormat(
                                            Path: destFile,
                                            FixedFormatType: Microsoft.Office.Interop.PowerPoint.PpFixedFormatType.ppFixedFormatTypePDF,
                                            Intent: Microsoft.Office.Interop.PowerPoint.PpFixedFormatIntent.ppFixedFormatIntentScreen,
                                            FrameSlides: Microsoft.Office.Core.MsoTriState.msoFalse,
                                            HandoutOrder: Microsoft.Office.Interop.PowerPoint.PpPrintHandoutOrder.ppPrintHandoutVerticalFirst,
                                            OutputType: Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputSlides,
                                            PrintHiddenSlides: Microsoft.Office.Core.MsoTriState.msoFalse,
                                            PrintRange: null,
                                            RangeType: Microsoft.Office.Interop.PowerPoint.PpPrintRangeType.ppPrintAll,
                                            SlideShowName: "",
                                            IncludeDocProperties: false,
                                            KeepIRMSettings: true,
                                            DocStructureTags: true,
                                            BitmapMissingFonts: true,
                                            UseISO19005_1: true,
                                            ExternalExporter: Type.Missing);

                                        KHelper.fnCaptureInfoToLogs("Exporting file to PDF Completed");

                                        KHelper.fnCaptureInfoToLogs("Closing Power Point document to ensure its not running anymore...");
                                        // The presentation is closed before the optional Quit, so
                                        // the instance holds no open file whether or not it is
                                        // shut down.
                                        pptPresPresentation.Close();


                                        KHelper.fnCaptureInfoToLogs("Done. Quitting Power Point...");

                                        // Same rule as Word: only an instance that was not running
                                        // before this call is quit.
                                        if (!isPowerPointAlreadyRunning)
                                            pptApplication.Quit();
                                        break;

                                    }
                                case ".xlsx":
                                case ".xls":
                                    {
                                        // Same start-or-attach logic as Word: a hidden instance
                                        // with macros disabled and no alerts when Excel is not
                                        // running, otherwise the running instance from the running
                                        // object table.
                                        Microsoft.Office.Interop.Excel.Application excelApplication = null;
                                        if (!isExcelAlreadyRunning)
                                        {
                                            KHelper.fnCaptureInfoToLogs("Starting Excel application...");
                                            excelApplication = new Microsoft.Office.Interop.Excel.ApplicationClass();
                                            excelApplication.Visible = false;
                                            excelApplication.AutomationSecurity = Microsoft.Office.Core.MsoAutomationSecurity.msoAutomationSecurityForceDisable;
                                            excelApplication.DisplayAlerts = false;
                                        }
                                        else
                                        {
                                            KHelper.fnCaptureInfoToLogs("Excel already running getting instance of Excel...");
                                            try
                                            {
                                                excelApplication = System.Runtime.InteropServices.Marshal.GetActiveObject("Excel.Application")
                                                    as Microsoft.Office.Interop.Excel.Application;
                                            }
                                            catch (System.Runtime.InteropServices.COMException e)
                                            {
                                            }
                                        }

                                        KHelper.fnCaptureInfoToLogs("Opening document in Excel: " + sourcefile);
                                        // The path is followed by fourteen Missing.Value
                                        // arguments, so every optional open setting takes Excel's
                                        // default.
                                        Microsoft.Office.Interop.Excel.Workbook excelWorkBook = excelApplication.Workbooks.Open(
                                                sourcefile,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value,
                                                Missing.Value);

                                        KHelper.fnCaptureInfoToLogs("Exporting file to PDF started to :" + destFile);
                                        // Only the PDF type and the file name are given; the
                                        // remaining seven arguments take Excel's defaults.
                                        excelWorkBook.ExportAsFixedFormat(
                                                          Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF,
                                                          destFile,
                                                          Missing.Value,
                                                          Missing.Value,
                                                          Missing.Value, Missing.Value,
                                                          Missing.Value, Missing.Value, Missing.Value);

                                        KHelper.fnCaptureInfoToLogs("Exporting file to PDF Completed");
                                        KHelper.fnCaptureInfoToLogs("Cloding Excel document to ensure its not running anymore...");

                                        // Close(false, "", false) discards changes, passes no new
                                        // file name and does not route the workbook, so the source
                                        // file stays untouched.
                                        excelWorkBook.Close(false, "", false);

                                        KHelper.fnCaptureInfoToLogs("Done. Quitting Excel...");

                                        // Mirrors the Word branch: an Excel instance that was
                                        // already running is left open.
                                        if (!isExcelAlreadyRunning)
                                            excelApplication.Quit();
                                        excelApplication = null;
                                        break;
                                    }
                                // PDF input is refused with its own message rather than copied,
                                // and no application is started.
                                case ".pdf":
                                    {
                                        ret = false;
                                        strError = "Already a pdf file";
                                        break;
                                    }
                                // Any other extension is rejected here, including .dotx, .rtf or
                                // images that the UNO route in ConvertExtensionToFilterType
                                // accepts.
                                default:
                                    {
                                        ret = false;
                                        strError = "Unknown file extension";
                                        break;
                                    }

                            }

                        }
                        else
                        {
                            ret = false;
                            strError = "Destination path is empty";
                        }
                    }
                    else
                    {
                        ret = false;
                        strError = "Source file not found";
                    }
                }
                else
                {
                    ret = false;
                    strError = "Source path is empty";
                }

            }
            catch (System.Exception e)
            {
                // Catches whatever the branches threw, including the rethrow from the Word branch,
                // and reports it as text; ret becomes false for any exception.
                strError = e.Message;
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Converts through the UNO bridge. It validates the extension, starts soffice.exe
        /// headless, loads the input hidden, stores it with the matching PDF filter and finally
        /// kills the office process. It returns SaveDocument's result. bRet stays false for an
        /// unsupported extension, a failed start or an exception, and strError is set in those
        /// cases. When SaveDocument itself fails, that failure is only logged, not put in strError.
        /// </summary>
        public static bool ConvertToPdf(string strInputFilePath, string strOutputFilePath, out string strError)
        {
            bool bRet = false;
            strError = "";
            KHelper.fnCaptureInfoToLogs("************************************************");
            KHelper.fnCaptureInfoToLogs("ConvertToPDF Started");
            KHelper.fnCaptureInfoToLogs("************************************************");
            // The process is declared outside the try so that the cleanup block below can still
            // kill it when the conversion throws.
            System.Diagnostics.Process process = null;
            try
            {
                // Every process this lookup returns is killed before a new instance is started.
                System.Diagnostics.Process[] arrProcess = System.Diagnostics.Process.GetProcessesByName("soffice.exe");
                foreach (System.Diagnostics.Process p in arrProcess)
                {
                    p.Kill();
                }
                // The extension is checked against the filter table before any process starts, so
                // unsupported input costs only a log entry.
                if (ConvertToPDF.ConvertExtensionToFilterType(Path.GetExtension(strInputFilePath)) == null)
                {
                    strError = "Unknown file type for conversion: " + strInputFilePath;
                    KHelper.fnCaptureInfoToLogs(strError);
                }
                else
                {
                    KHelper.fnCaptureInfoToLogs("File format supported");
                    KHelper.fnCaptureInfoToLogs("Starting open office soffice.exe");
                    // -headless runs without a user interface and -nofirststartwizard skips
                    // first-run setup, so the process can start with nobody present.
                    process = new System.Diagnostics.Process()
                    {
                        StartInfo =
                            {
                                Arguments = "-headless -nofirststartwizard",
                                FileName = "soffice.exe",
                                CreateNoWindow = true
                            }
                    };
                    bool bStarted = process.Start();
                    if (!bStarted)
                    {
                        strError = "OpenOffice failed to start.";
                        KHelper.fnCaptureInfoToLogs(strError);
                    }
                    else
                    {
                        KHelper.fnCaptureInfoToLogs("soffice.exe started");
                        KHelper.fnCaptureInfoToLogs("Starting init document");
                        // Bootstrap.bootstrap returns a UNO component context. The Desktop service
                        // created from its service manager is the component loader used to open
                        // files.
                        unoidl.com.sun.star.uno.XComponentContext xComponentContext = uno.util.Bootstrap.bootstrap();
                        unoidl.com.sun.star.lang.XMultiServiceFactory multiServiceFactory = (unoidl.com.sun.star.lang.XMultiServiceFactory)xComponentContext.getServiceManager();
                        unoidl.com.sun.star.frame.XComponentLoader componentLoader = (unoidl.com.sun.star.frame.XComponentLoader)multiServiceFactory.createInstance("com.sun.star.frame.Desktop");
                        unoidl.com.sun.star.lang.XComponent xComponent = null;
                        // Loading is retried up to 200 times with a 50 ms pause each time, 200 ×
                        // 50 ms = about 10 seconds in all, giving the freshly started instance
                        // time to accept documents. count++ logs 0 to 199, and the loop stops at
                        // the first non-null component.
                        int count = 0;
                        while (xComponent == null && count < 200)
                        {
                            xComponent = ConvertToPDF.InitDocument(componentLoader, PathConverter(strInputFilePath), "_blank");
                            if(xComponent != null)
                            {
                                break;
                            }
                            KHelper.fnCaptureInfoToLogs("Count: " + count++);
                            Thread.Sleep(50);
                            
                        }
                        KHelper.fnCaptureInfoToLogs("Starting to save the document");
                        // Both paths become file URLs through PathConverter, but the filter is
                        // chosen from the extension of the original input path.
                        bRet = ConvertToPDF.SaveDocument(xComponent, strInputFilePath,PathConverter(strOutputFilePath));
                        KHelper.fnCaptureInfoToLogs("SaveDocument completed with result: " + bRet );
                        // dispose closes the loaded document inside the office instance before the
                        // process is killed below.
                        if (xComponent != null)
                            xComponent.dispose();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only strError is set here; bRet keeps whatever value it had when the exception
                // was raised.
                strError = ex.Message;
            }
            // Cleanup runs whether or not the conversion succeeded. It has its own try, so a
            // failure to kill a process is only logged and does not change the result.
            try
            {
                if (process != null)
                {
                    KHelper.fnCaptureInfoToLogs("Since job is done, we will close open office)");
                    // The process started above is killed first, then every process that the name
                    // lookup returns.
                    process.Kill();
                    System.Diagnostics.Process[] arrProcess = System.Diagnostics.Process.GetProcessesByName("soffice.exe");
                    foreach (System.Diagnostics.Process p in arrProcess)
                    {
                        p.Kill();
                    }
                }
            }
            catch(System.Exception e)
            {
                KHelper.fnCaptureInfoToLogs(e.Message);
            }
            return bRet;
        }

        /// <summary>
        /// Loads sFile, which must already be a file URL, into the frame named by sTarget with
        /// search flags 0. The Hidden property keeps the document from showing a window. Returns
        /// the loaded component; ConvertToPdf treats a null return as "not ready yet" and tries
        /// again.
        /// </summary>
        private static XComponent InitDocument(XComponentLoader aLoader, string sFile, string sTarget)
        {
            PropertyValue[] propertyValueArray = new PropertyValue[1];
            
            // The single property passed to the loader is Hidden = true.
            PropertyValue hidden = new PropertyValue();
            hidden.Name = "Hidden";
            hidden.Value = new uno.Any(true);
            propertyValueArray[0] = hidden;

            return aLoader.loadComponentFromURL(sFile, sTarget, 0 , propertyValueArray);
        }

        /// <summary>
        /// Writes an already loaded component to sDestinationFile, which must be a file URL,
        /// through storeToURL with three properties: the PDF filter for the source extension,
        /// Overwrite so an existing output file is replaced, and UpdateDocMode 0. storeToURL writes
        /// a copy and leaves the loaded document tied to its source. Returns true only if
        /// storeToURL returns without throwing; any exception, including one from the XStorable
        /// cast, is logged and gives false.
        /// </summary>
        private static bool SaveDocument(XComponent xComponent, string sSourceFile, string sDestinationFile)
        {
            bool bOutput = false;
            try
            {
                //convert the file to PDF
                int propertyValueArrayLength = 3;

                // The array is filled from the end: UpdateDocMode goes to index 2, Overwrite to 1
                // and FilterName to 0.
                PropertyValue[] propertyValueArray = new PropertyValue[propertyValueArrayLength];
                PropertyValue updateDocMode = new PropertyValue();
                updateDocMode.Name = "UpdateDocMode";
                updateDocMode.Value = new uno.Any((short)0); //With this attribute, absent or 0, the updates are skipped
                propertyValueArray[propertyValueArrayLength - 1] = updateDocMode;
                
                PropertyValue overwriteExistingFile = new PropertyValue();
                overwriteExistingFile.Name = "Overwrite";
                overwriteExistingFile.Value = new uno.Any(true);
                propertyValueArray[propertyValueArrayLength - 2] = overwriteExistingFile;


                PropertyValue pdfFilter = new PropertyValue();
                pdfFilter.Name = "FilterName";
                // The filter name is looked up again from the source extension. An unsupported
                // extension would give null here, but ConvertToPdf rules that out before calling
                // this method.
                pdfFilter.Value = new uno.Any(ConvertExtensionToFilterType(Path.GetExtension(sSourceFile)));
                propertyValueArray[propertyValueArrayLength - 3] = pdfFilter;

                ((XStorable)xComponent).storeToURL(sDestinationFile, propertyValueArray);
                bOutput = true;
            }
            catch (System.Exception e)
            {
                KHelper.fnCaptureInfoToLogs(e.Message);
            }
            return bOutput;
        }

        private static string PathConverter(string sFile)
        {
            if (string.IsNullOrEmpty(sFile))
                throw new NullReferenceException("Null or empty path passed to OpenOffice");
            // The prefix has three slashes because a local file URL has an empty host before the
            // drive letter.
            return string.Format("file:///{0}", sFile.Replace("\\", "/"));
        }

        /// <summary>
        /// Maps an extension, with its leading dot and in any letter case, to the UNO PDF export
        /// filter of the module that opens it: Writer for text formats, Calc for spreadsheets,
        /// Impress for presentations and Draw for PNG and JPEG. For example, ".XLSX" is lower-cased
        /// and returns "calc_pdf_Export". Anything else returns null. A null argument becomes an
        /// empty string through ??, which also falls to null. ConvertToPdf uses null as its test
        /// for unsupported input.
        /// </summary>
        public static string ConvertExtensionToFilterType(string sExtension)
        {
            switch ((sExtension ?? "").ToLowerInvariant())
            {
                case ".doc":
                case ".docx":
                case ".dotx":
                case ".dot":
                case ".txt":
                case ".rtf":
                case ".html":
                case ".htm":
                case ".xml":
                case ".odt":
                case ".wps":
                case ".wpd":
                    return "writer_pdf_Export";
                case ".xls":
                case ".xlsb":
                case ".xlsx":
                case ".xltx":
                case ".xlt":
                case ".ods":
                    return "calc_pdf_Export";
                case ".ppt":
                case ".pptx":
                case ".odp":
                    return "impress_pdf_Export";
                case ".png":
                case ".jpg":
                case ".jpeg":
                    return "draw_pdf_Export";
                default:
                    return null;
            }
        }
    }
}
