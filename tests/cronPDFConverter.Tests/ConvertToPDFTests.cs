using System.IO;
using PDFConverter;
using Xunit;

namespace cronPDFConverter.Tests
{
    public class ConvertToPDFTests
    {
        [Fact]
        public void ConvertToPdfUsingWord_ConvertsAndNamesEachError()
        {
            string strFolder = Documents.NewFolder();
            string strDocx = Documents.CopyTo("report.docx", strFolder);
            string strError;

            Assert.True(ConvertToPDF.ConvertToPdfUsingWord(strDocx, strDocx + ".pdf", out strError), strError);
            Assert.Contains("Quarterly report alpha", Documents.PdfText(strDocx + ".pdf"));

            // Each later call breaks one precondition while the others stay valid, so the message
            // names the check that fires: empty source, missing source, empty destination, a
            // source that is already a PDF, or an unknown extension.
            Assert.False(ConvertToPDF.ConvertToPdfUsingWord("", strDocx + ".pdf", out strError));
            Assert.Equal("Source path is empty", strError);
            Assert.False(ConvertToPDF.ConvertToPdfUsingWord(Path.Combine(strFolder, "missing.docx"), strDocx + ".pdf", out strError));
            Assert.Equal("Source file not found", strError);
            Assert.False(ConvertToPDF.ConvertToPdfUsingWord(strDocx, "", out strError));
            Assert.Equal("Destination path is empty", strError);
            Assert.False(ConvertToPDF.ConvertToPdfUsingWord(strDocx + ".pdf", strDocx + ".copy.pdf", out strError));
            Assert.Equal("Already a pdf file", strError);
            // The same PDF under an upper-case name shows that the PDF check ignores the
            // extension's case.
            File.Copy(strDocx + ".pdf", Path.Combine(strFolder, "SCAN.PDF"));
            Assert.False(ConvertToPDF.ConvertToPdfUsingWord(Path.Combine(strFolder, "SCAN.PDF"), strDocx + ".copy.pdf", out strError));
            Assert.Equal("Already a pdf file", strError);
            Assert.False(ConvertToPDF.ConvertToPdfUsingWord(Documents.CopyTo("report.txt", strFolder), strDocx + ".pdf", out strError));
            Assert.Equal("Unknown file extension", strError);
        }

        [Fact]
        public void ConvertToPdf_ConvertsThroughTheMappedFilter()
        {
            string strXlsx = Documents.CopyTo("sales.xlsx", Documents.NewFolder());
            string strError;

            Assert.True(ConvertToPDF.ConvertToPdf(strXlsx, strXlsx + ".pdf", out strError), strError);
            Assert.Contains("North", Documents.PdfText(strXlsx + ".pdf"));

            // The .zip path was never created, yet the error names the file type rather than a
            // missing file.
            Assert.False(ConvertToPDF.ConvertToPdf(strXlsx + ".zip", strXlsx + ".zip.pdf", out strError));
            Assert.Equal("Unknown file type for conversion: " + strXlsx + ".zip", strError);
        }

        /// <summary>
        /// Each row pairs a filter with the extensions that must map to it. ".DOCX" shows the
        /// lookup ignores case. The null row covers extensions with no filter, including the empty
        /// string.
        /// </summary>
        [Theory]
        [InlineData("writer_pdf_Export", ".doc", ".docx", ".DOCX", ".dotx", ".dot", ".txt", ".rtf", ".html", ".htm", ".xml", ".odt", ".wps", ".wpd")]
        [InlineData("calc_pdf_Export", ".xls", ".xlsb", ".xlsx", ".xltx", ".xlt", ".ods")]
        [InlineData("impress_pdf_Export", ".ppt", ".pptx", ".odp")]
        [InlineData("draw_pdf_Export", ".png", ".jpg", ".jpeg")]
        [InlineData(null, ".zip", ".pdf", "")]
        public void ConvertExtensionToFilterType_MapsEachExtension(string strFilter, params string[] arrExtensions)
        {
            foreach (string strExtension in arrExtensions)
                Assert.Equal(strFilter, ConvertToPDF.ConvertExtensionToFilterType(strExtension));
        }
    }
}
