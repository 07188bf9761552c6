// Stand-in for Microsoft Office (Word, Excel, PowerPoint) and its interop assemblies, which no registry serves
// and which can't run here: only the types and members that ConvertToPDF.cs calls. Opening binds a document
// to its file; exporting hands it to Debian's LibreOffice (LibreOffice.cs) for a real PDF.
using StandIn;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// Visible and DisplayAlerts are only stored here; no Word application or window exists behind
    /// them.
    /// </summary>
    public enum MsoAutomationSecurity { msoAutomationSecurityForceDisable }
    public enum MsoTriState { msoFalse, msoTrue, msoCTrue }
}

namespace Microsoft.Office.Interop.Word
{
    using Microsoft.Office.Core;

    public enum WdAlertLevel { wdAlertsNone }
    public enum WdExportFormat { wdExportFormatPDF }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint }
    public enum WdExportRange { wdExportAllDocument }
    public enum WdExportItem { wdExportDocumentContent }
    public enum WdExportCreateBookmarks { wdExportCreateNoBookmarks }
    public enum WdSaveOptions { wdDoNotSaveChanges }
    public enum WdOriginalFormat { wdOriginalDocumentFormat }

    public class Application
    {
        public bool Visible { get; set; }
        public MsoAutomationSecurity AutomationSecurity { get; set; }
        public WdAlertLevel DisplayAlerts { get; set; }
        public Documents Documents { get; } = new Documents();
        /// <summary>
        /// Quit does nothing here, while Word's Quit closes the running application.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class ApplicationClass : Application { }

    public class Documents
    {
        public Document Open(object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog)
        {
            return new Document((string)FileName);
        }
    }

    public class Document : OpenDocument
    {
        public Document(string strFileName) : base(strFileName) { }

        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport,
            WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item,
            bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags,
            bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr)
        {
            // Every argument but the output name is ignored, and the whole document goes to
            // LibreOffice's own PDF export, while Word honours the range, page, item and bookmark
            // options.
            ExportToPdf(OutputFileName);
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public enum PpAlertLevel { ppAlertsNone }
    public enum PpFixedFormatType { ppFixedFormatTypePDF }
    public enum PpFixedFormatIntent { ppFixedFormatIntentScreen }
    public enum PpPrintHandoutOrder { ppPrintHandoutVerticalFirst }
    public enum PpPrintOutputType { ppPrintOutputSlides }
    public enum PpPrintRangeType { ppPrintAll }

    public class PrintRange { }

    public class Application
    {
        public MsoTriState Visible { get; set; }
        public MsoAutomationSecurity AutomationSecurity { get; set; }
        public PpAlertLevel DisplayAlerts { get; set; }
        public Presentations Presentations { get; } = new Presentations();
        public void Quit() { }
    }

    public class ApplicationClass : Application { }

    public class Presentations
    {
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            return new Presentation(FileName);
        }
    }

    public class Presentation : OpenDocument
    {
        public Presentation(string strFileName) : base(strFileName) { }

        public void ExportAsFixedFormat(string Path, PpFixedFormatType FixedFormatType, PpFixedFormatIntent Intent,
            MsoTriState FrameSlides, PpPrintHandoutOrder HandoutOrder, PpPrintOutputType OutputType,
            MsoTriState PrintHiddenSlides, PrintRange PrintRange, PpPrintRangeType RangeType, string SlideShowName,
            bool IncludeDocProperties, bool KeepIRMSettings, bool DocStructureTags, bool BitmapMissingFonts,
            bool UseISO19005_1, object ExternalExporter)
        {
            ExportToPdf(Path);
        }

        public void Close() { }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    using Microsoft.Office.Core;

    public enum XlFixedFormatType { xlTypePDF }

    public class Application
    {
        public bool Visible { get; set; }
        public MsoAutomationSecurity AutomationSecurity { get; set; }
        public bool DisplayAlerts { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();
        public void Quit() { }
    }

    public class ApplicationClass : Application { }

    public class Workbooks
    {
        public Workbook Open(string Filename, params object[] options)
        {
            return new Workbook(Filename);
        }
    }

    public class Workbook : OpenDocument
    {
        public Workbook(string strFileName) : base(strFileName) { }

        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, params object[] options)
        {
            // The format type and all options are ignored, and only Filename reaches LibreOffice.
            ExportToPdf((string)Filename);
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook) { }
    }
}
