// Stand-in support, not Microsoft's or OpenOffice's code: the one hand-on to Debian's LibreOffice that
// the Office stand-in (Office.cs) and the CLI-UNO replacement (Uno.cs) use to write a real PDF.
using System;
using System.Diagnostics;
using System.IO;

namespace StandIn
{
    /// <summary>
    /// A document that an office holds open: bound to its file, which must be there.
    /// </summary>
    public class OpenDocument
    {
        public readonly string FileName;

        public OpenDocument(string strFileName)
        {
            if (!File.Exists(strFileName))
                throw new FileNotFoundException("The file could not be opened: " + strFileName, strFileName);
            FileName = strFileName;
        }

        /// <summary>
        /// Writes a PDF of the document to strDestination through LibreOffice, with the filter given or the document's own.
        /// </summary>
        public void ExportToPdf(string strDestination, string strFilterName = null)
        {
            string strWorkFolder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo("soffice")
                {
                    Arguments = string.Format("\"-env:UserInstallation={0}\" --headless --convert-to \"pdf{1}\" --outdir \"{2}\" \"{3}\"",
                        new Uri(Path.Combine(strWorkFolder, "profile")).AbsoluteUri,
                        string.IsNullOrEmpty(strFilterName) ? "" : ":" + strFilterName,
                        strWorkFolder, Path.GetFullPath(FileName)),
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                string strOutput;
                using (Process process = Process.Start(startInfo))
                {
                    strOutput = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                    process.WaitForExit();
                }
                string strPdf = Path.Combine(strWorkFolder, Path.GetFileNameWithoutExtension(FileName) + ".pdf");
                if (!File.Exists(strPdf))
                    throw new IOException("LibreOffice could not convert " + FileName + ": " + strOutput.Trim());
                File.Copy(strPdf, strDestination, true);
            }
            finally
            {
                if (Directory.Exists(strWorkFolder))
                    Directory.Delete(strWorkFolder, true);
            }
        }
    }
}
