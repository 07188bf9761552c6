/*
 * Helpers shared by the test classes. They build sample documents once by running LibreOffice and
 * hand out fresh temp folders and copies of those documents. They also run command-line tools and
 * return their output, poll for conditions, and run code under its own appSettings in a separate
 * AppDomain. The assembly attribute runs tests one at a time, since they share process-wide state
 * such as Settings.Default, PATH and the log file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cronPDFConverter.Tests
{
    /// <summary>
    /// The tests' own small documents, made once by LibreOffice, and what the tests read back.
    /// </summary>
    static class Documents
    {
        /// <summary>
        /// The folder lies five levels above the build output. Putting it first on PATH lets it win
        /// over any other soffice found later on PATH. This runs before any member is used, so it
        /// runs before the folder factory starts soffice.
        /// </summary>
        static Documents()
        {
            // stubs/ on PATH, as the README's start command puts it, for the soffice.exe stand-in
            string strStubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
            Environment.SetEnvironmentVariable("PATH", strStubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>
        /// Built on the first CopyTo and shared by every test afterwards. The source files are
        /// written first, then soffice converts them in place, and Lazy makes this slow step happen
        /// only once per run.
        /// </summary>
        static readonly Lazy<string> folder = new Lazy<string>(() =>
        {
            string strFolder = NewFolder();
            File.WriteAllText(Path.Combine(strFolder, "report.txt"), "Quarterly report alpha");
            // bundle.zip and archive.pdf are only short text with those extensions, so they test
            // how a file is routed by its name.
            File.WriteAllText(Path.Combine(strFolder, "bundle.zip"), "PK");
            File.WriteAllText(Path.Combine(strFolder, "archive.pdf"), "%PDF-1.4 archived");
            File.WriteAllText(Path.Combine(strFolder, "sales.csv"), "Region,Sales\nNorth,4200\n");
            File.WriteAllText(Path.Combine(strFolder, "slides.fodp"), (
                "<?xml version='1.0' encoding='UTF-8'?><office:document xmlns:office='urn:oasis:names:tc:opendocument:xmlns:office:1.0' xmlns:draw='urn:oasis:names:tc:opendocument:xmlns:drawing:1.0' " +
                "xmlns:text='urn:oasis:names:tc:opendocument:xmlns:text:1.0' xmlns:svg='urn:oasis:names:tc:opendocument:xmlns:svg-compatible:1.0' " +
                "office:version='1.2' office:mimetype='application/vnd.oasis.opendocument.presentation'><office:body><office:presentation><draw:page draw:name='p1'>" +
                "<draw:frame svg:x='2cm' svg:y='2cm' svg:width='20cm' svg:height='3cm'><draw:text-box><text:p>Slide gamma</text:p></draw:text-box></draw:frame>" +
                "</draw:page></office:presentation></office:body></office:document>").Replace('\'', '"'));
            // Each entry is split into the target format and the source file of --convert-to. For
            // example, "png slides.fodp" makes slides.png. Output lands in strFolder because it is
            // the working folder. The profile folder under it keeps these runs apart from
            // LibreOffice's usual user settings.
            foreach (string strConversion in new[] { "docx report.txt", "xlsx sales.csv", "pptx slides.fodp", "png slides.fodp" })
                Run("soffice", "-env:UserInstallation=" + new Uri(Path.Combine(strFolder, "profile")).AbsoluteUri + " --headless --convert-to " + strConversion, strFolder);
            return strFolder;
        });

        public static string NewFolder()
        {
            // The 32 hex digits of a new Guid give each call a folder of its own.
            string strFolder = Path.Combine(Path.GetTempPath(), "cronPDFConverter.Tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        /// <summary>
        /// Copies one of the documents (report.docx, report.txt, sales.xlsx, slides.pptx, slides.png, bundle.zip, archive.pdf) into strFolder.
        /// </summary>
        public static string CopyTo(string strName, string strFolder)
        {
            string strPath = Path.Combine(strFolder, strName);
            // Reading folder.Value is what triggers the one-time build. File.Copy without
            // overwrite throws if strName already exists in strFolder, which is why callers pass
            // fresh folders.
            File.Copy(Path.Combine(folder.Value, strName), strPath);
            return strPath;
        }

        /// <summary>
        /// Only standard output is captured. It is read to the end before WaitForExit, so a full
        /// pipe cannot stall the child.
        /// </summary>
        public static string Run(string strFileName, string strArguments, string strWorkingFolder = null)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(strFileName, strArguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = strWorkingFolder ?? Environment.CurrentDirectory
            };
            using (Process process = Process.Start(startInfo))
            {
                string strOutput = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return strOutput;
            }
        }

        public static string PdfText(string strPdf)
        {
            // The header is checked before text extraction. The "-" target makes pdftotext write
            // to standard output, which Run returns.
            Assert.StartsWith("%PDF", Read(strPdf));
            return Run("pdftotext", "\"" + strPdf + "\" -");
        }

        /// <summary>
        /// Reads a file that the program may still hold open for writing.
        /// </summary>
        public static string Read(string strPath)
        {
            // FileShare.ReadWrite lets this open succeed while another handle still writes the
            // file.
            using (StreamReader reader = new StreamReader(new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// The condition is tested before the clock, so a condition already true returns at once.
        /// False comes only when the deadline has passed and the last check still failed. With the
        /// default 60 seconds and 200 ms sleeps, that is about 300 checks.
        /// </summary>
        public static bool WaitFor(Func<bool> fnCondition, int nSeconds = 60)
        {
            for (DateTime dtEnd = DateTime.Now.AddSeconds(nSeconds); !fnCondition(); Thread.Sleep(200))
                if (DateTime.Now > dtEnd)
                    return false;
            return true;
        }

        /// <summary>
        /// Runs fnAction in a domain of its own whose config file has these appSettings, as a program started with them.
        /// </summary>
        public static void RunWithAppSettings(string strEnableLogging, string strLogFilePath, CrossAppDomainDelegate fnAction)
        {
            // ConfigurationManager in the new domain reads its ConfigurationFile, so code in
            // fnAction sees these two keys instead of the test assembly's config. The finally
            // block unloads the domain even if fnAction throws.
            string strConfig = Path.Combine(NewFolder(), "app.config");
            File.WriteAllText(strConfig, "<configuration><appSettings><add key=\"enablelogging\" value=\"" + strEnableLogging +
                "\" /><add key=\"logfilepath\" value=\"" + strLogFilePath + "\" /></appSettings></configuration>");
            AppDomain domain = AppDomain.CreateDomain(strConfig, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = strConfig });
            try
            {
                domain.DoCallBack(fnAction);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
