/*
 * Runs the program's own Main on a background thread over temp folders and checks what it does
 * with dropped files. PDFs end up in output under their own name, and converted documents become
 * name.ext.pdf. Unconvertible ones leave name.ext.error and a log line, and hidden or ~$ files
 * stay in input. RunningProgram is an xUnit class fixture, so one Main loop serves every test
 * here. Drop is how tests hand it files and wait for them to be taken, and Settings.Default is set
 * before Main starts.
 */
using System;
using System.IO;
using System.Threading;
using cronPDFConverter.Properties;
using Xunit;

namespace cronPDFConverter.Tests
{
    /// <summary>
    /// The program's Main loop, running on folders of the tests' own.
    /// </summary>
    public class RunningProgram
    {
        public readonly string Input, Output, InProcess, Log;

        public RunningProgram()
        {
            string strFolder = Documents.NewFolder();
            Input = Path.Combine(strFolder, "in");
            Output = Path.Combine(strFolder, "out");
            InProcess = Path.Combine(Output, "inprocess");
            // Main runs in this AppDomain, so it reads the same appSettings. Deleting the old log
            // lets Start_LogsAndCreatesTheFolders see this run's start line.
            Log = Path.GetFullPath(ConfigReader.ConfigReader.fnReadWebConfigData("logfilepath"));
            File.Delete(Log);
            Settings.Default.InputFilePath = Input;
            Settings.Default.OutputFilePath = Output;
            Settings.Default.use_word_instead_of_openoffice = true;
            // EntryPoint is Main, invoked with an empty argument array. The background flag keeps
            // it from holding the test process open once the tests end.
            new Thread(() => typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] })) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Drops documents into the input folder and waits until each has left input and inprocess.
        /// </summary>
        public void Drop(params string[] arrNames)
        {
            // The inprocess folder appearing shows Main has made its folders. Deleting the
            // top-level files of Output, but not inprocess, leaves only this drop's results there.
            Assert.True(Documents.WaitFor(() => Directory.Exists(InProcess)));
            foreach (string strFile in Directory.GetFiles(Output))
                File.Delete(strFile);
            foreach (string strName in arrNames) // whole, as a move within one file system
                File.Move(Documents.CopyTo(strName, Documents.NewFolder()), Path.Combine(Input, strName));
            // A file counts as taken once it is gone from both input and inprocess, and each name
            // gets its own 60-second wait.
            foreach (string strName in arrNames)
                Assert.True(Documents.WaitFor(() => !File.Exists(Path.Combine(Input, strName)) && !File.Exists(Path.Combine(InProcess, strName))), strName + " was not taken");
        }
    }

    public class ProgramTests : IClassFixture<RunningProgram>
    {
        readonly RunningProgram program;

        /// <summary>
        /// xUnit creates one RunningProgram for the class and passes the same instance to every
        /// test.
        /// </summary>
        public ProgramTests(RunningProgram program)
        {
            this.program = program;
        }

        [Fact]
        public void Start_LogsAndCreatesTheFolders()
        {
            Assert.True(Documents.WaitFor(() => Directory.Exists(program.InProcess)));
            Assert.True(Directory.Exists(program.Input));
            Assert.Contains("PDFConverted Started...", Documents.Read(program.Log));
        }

        [Fact]
        public void PdfIsArchivedUnderItsName()
        {
            program.Drop("archive.pdf");
            Assert.Equal("%PDF-1.4 archived", File.ReadAllText(Path.Combine(program.Output, "archive.pdf")));
        }

        [Fact]
        public void FileThatCannotBeMoved_StaysInInputAndScanningGoesOn()
        {
            Assert.True(Documents.WaitFor(() => Directory.Exists(program.InProcess)));
            // A file of the same name already in inprocess stops the move from input. The test
            // then checks that the input copy keeps its content and that a later drop is still
            // handled.
            File.WriteAllText(Path.Combine(program.InProcess, "same.docx"), "earlier");
            File.WriteAllText(Path.Combine(program.Input, "same.docx"), "later");
            try
            {
                Thread.Sleep(2000); // two scans that meet it
                program.Drop("archive.pdf");
                Assert.Equal("later", File.ReadAllText(Path.Combine(program.Input, "same.docx")));
            }
            finally
            {
                // Both copies are removed in finally, so the blocked name cannot disturb later
                // tests that share this program.
                File.Delete(Path.Combine(program.Input, "same.docx"));
                File.Delete(Path.Combine(program.InProcess, "same.docx"));
            }
        }

        [Fact]
        public void HiddenAndTildeFilesStayInInput()
        {
            // Names starting with a dot or ~$ are skipped. Searching all of Output, inprocess
            // included, after the wait shows neither was moved or converted.
            File.WriteAllText(Path.Combine(program.Input, ".hidden.docx"), "hidden");
            File.WriteAllText(Path.Combine(program.Input, "~$lock.docx"), "lock");
            Thread.Sleep(3000);
            Assert.Equal("hidden", File.ReadAllText(Path.Combine(program.Input, ".hidden.docx")));
            Assert.Equal("lock", File.ReadAllText(Path.Combine(program.Input, "~$lock.docx")));
            Assert.Empty(Directory.GetFiles(program.Output, "*lock*", SearchOption.AllDirectories));
            Assert.Empty(Directory.GetFiles(program.Output, "*hidden*", SearchOption.AllDirectories));
        }

        [Fact]
        public void OfficeRoute_ConvertsWordExcelPowerPoint()
        {
            // report.txt has no Word-route mapping, so it yields the .error file with fixed text
            // and "Unknown file extension" in the log. The other three become name.ext.pdf in
            // Output.
            program.Drop("report.docx", "sales.xlsx", "slides.pptx", "report.txt");

            Assert.Contains("Quarterly report alpha", Documents.PdfText(Path.Combine(program.Output, "report.docx.pdf")));
            Assert.Contains("North", Documents.PdfText(Path.Combine(program.Output, "sales.xlsx.pdf")));
            Assert.Contains("Slide gamma", Documents.PdfText(Path.Combine(program.Output, "slides.pptx.pdf")));
            Assert.Equal("Unable to convert the file", File.ReadAllText(Path.Combine(program.Output, "report.txt.error")));
            Assert.Contains("Unknown file extension", Documents.Read(program.Log));
        }

        [Fact]
        public void OpenOfficeRoute_ConvertsEachMappedType()
        {
            // The running loop reads this switch as it goes, so finally turns it back before any
            // other test runs.
            Settings.Default.use_word_instead_of_openoffice = false;
            try
            {
                program.Drop("report.docx", "report.txt", "sales.xlsx", "slides.png", "bundle.zip");
            }
            finally
            {
                Settings.Default.use_word_instead_of_openoffice = true;
            }

            Assert.Contains("Quarterly report alpha", Documents.PdfText(Path.Combine(program.Output, "report.docx.pdf")));
            Assert.Contains("Quarterly report alpha", Documents.PdfText(Path.Combine(program.Output, "report.txt.pdf")));
            Assert.Contains("North", Documents.PdfText(Path.Combine(program.Output, "sales.xlsx.pdf")));
            // pdftotext ends each page with a form feed, so "\f" alone means one page and no text.
            Assert.Equal("\f", Documents.PdfText(Path.Combine(program.Output, "slides.png.pdf"))); // one page, the picture
            Assert.Equal("Unable to convert the file", File.ReadAllText(Path.Combine(program.Output, "bundle.zip.error")));
            // The logged path lies in inprocess, which shows conversion works on the moved copy.
            Assert.Contains("Unknown file type for conversion: " + Path.Combine(program.InProcess, "bundle.zip"), Documents.Read(program.Log));
        }
    }
}
