/*
 * Exercises KHelper's static helpers and KEventLogger. It covers logging under different
 * appSettings and size-based rollover into numbered backups. It also covers Base64 and UTF-8
 * conversion, XML building and reading, random strings, URL checks against a local HTTP listener,
 * and date parsing. Logging calls run inside Documents.RunWithAppSettings, so each set of calls
 * reads its own enablelogging and logfilepath, while the other tests call the helpers directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using KHelperFunctions;
using Xunit;

namespace cronPDFConverter.Tests
{
    public class KHelperTests
    {
        [Fact]
        public void Logging_AppendsToTheLogFileOnlyWhenEnabled()
        {
            string strLog = Path.Combine(Documents.NewFolder(), "k.log");
            // Both lines land in one file. The error entry carries the function name and exception
            // message in brackets, which the asserts below look for.
            Documents.RunWithAppSettings("true", strLog, () =>
            {
                KHelper.fnCaptureInfoToLogs("info line");
                KHelper.fnCaptureExceptionToLogs("app", "log", "fnTest", new InvalidOperationException("broken thing"));
            });
            string strText = Documents.Read(strLog);
            Assert.Contains("Info  info line", strText);
            Assert.Contains("Error  ", strText);
            Assert.Contains("[FUNCTION: fnTest]", strText);
            Assert.Contains("[EXCEPTION: broken thing]", strText);

            // With enablelogging false the file text must equal the earlier text, so nothing at
            // all is appended.
            Documents.RunWithAppSettings("false", strLog, () => KHelper.fnCaptureInfoToLogs("hidden line"));
            Assert.Equal(strText, Documents.Read(strLog));

            // no line leaves the log file open (the tests' own log, as the domain's unload would close it)
            KHelper.fnCaptureInfoToLogs("closed line");
            // Listing /proc/<pid>/fd shows the path behind each open descriptor, so the log path
            // being absent means no handle to it remains. This call uses the test assembly's own
            // config, not a separate domain.
            Assert.DoesNotContain(Path.GetFullPath(ConfigReader.ConfigReader.fnReadWebConfigData("logfilepath")),
                Documents.Run("ls", "-l /proc/" + System.Diagnostics.Process.GetCurrentProcess().Id + "/fd"));
        }

        [Fact]
        public void KEventLogger_RollsOverThenRearrangesTheBackups()
        {
            string strLog = Path.Combine(Documents.NewFolder(), "roll.log");
            // A 1 KB limit, two backups and messages over 600 characters force several rollovers
            // within six calls. At the end the live file is gone, Backup1 holds messages 3 and 4,
            // Backup2 holds message 6, message 1 is dropped and no third backup exists.
            KEventLogger kLogger = new KEventLogger(strLog) { FileSizeInKb = 1, NoOfBackups = 2 };

            for (int i = 1; i <= 6; i++)
                kLogger.fnLog("message" + i + new string('.', 600), KEventLogger.INFORMATION);

            Assert.False(File.Exists(strLog));
            Assert.Contains("message3", File.ReadAllText(strLog + "Backup1.txt"));
            Assert.Contains("message4", File.ReadAllText(strLog + "Backup1.txt"));
            Assert.Contains("message6", File.ReadAllText(strLog + "Backup2.txt"));
            Assert.DoesNotContain("message1", File.ReadAllText(strLog + "Backup1.txt"));
            Assert.False(File.Exists(strLog + "Backup3.txt"));
        }

        [Fact]
        public void Base64AndBytes_RoundTrip()
        {
            // The expected values show that strings and bytes round-trip through Base64. fnGetByte
            // gives UTF-8, where é is the two bytes C3 A9.
            Assert.Equal("aGVsbG8=", KHelper.fnConvertToBase64("hello"));
            Assert.Equal("AQL/", KHelper.fnConvertToBase64(new byte[] { 1, 2, 255 }));
            Assert.Equal("hello", KHelper.fnConvertFromBase64("aGVsbG8="));
            Assert.Equal(new byte[] { 1, 2, 255 }, KHelper.fnConvertFromBase64ToByteArray("AQL/"));
            Assert.Equal(new byte[] { 0x68, 0xC3, 0xA9 }, KHelper.fnGetByte("hé"));
        }

        [Fact]
        public void Xml_BuildsNormalisesAndReadsTags()
        {
            // The result is trimmed and lower-cased, so " OK " becomes "ok", and the tags come in
            // result, message, data order. fnGetXMLForNormalisedXML turns escaped entities back
            // into markup.
            Assert.Equal("<reply><result>ok</result><message>m</message><data>d</data></reply>", KHelper.fnGenerateReturnXML("reply", " OK ", "m", "d"));
            Assert.Equal("<a>1</a>", KHelper.fnGetXMLForNormalisedXML("&lt;a&gt;1&lt;/a&gt;"));

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<params><name>Kay</name></params>");
            Assert.Equal("Kay", KHelper.fnReadXMLDataFromParameters(xmlDoc, "/params/name"));
            // A path with no matching node yields an empty string.
            Assert.Equal("", KHelper.fnReadXMLDataFromParameters(xmlDoc, "/params/missing"));
        }

        [Fact]
        public void RandomString_HasTheLengthAndCaseAsked()
        {
            // The bool selects lower case: false gives only A–Z and true gives only a–z.
            string strUpper = KHelper.fnRandomString(12, false);
            string strLower = KHelper.fnRandomString(8, true);
            Assert.Equal(12, strUpper.Length);
            Assert.True(strUpper.All(c => c >= 'A' && c <= 'Z'), strUpper);
            Assert.Equal(8, strLower.Length);
            Assert.True(strLower.All(c => c >= 'a' && c <= 'z'), strLower);
        }

        [Fact]
        public void CheckIfURLIsValid_FollowsTheStatusCode()
        {
            // A random port between 18000 and 18999 makes a clash with another listener less
            // likely.
            int nPort = 18000 + new Random().Next(1000);
            string strPrefix = "http://127.0.0.1:" + nPort + "/";
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(strPrefix);
                listener.Start();
                // The background thread answers each request with the status code named by the
                // path, so /404 gives 404. Exceptions are swallowed, so the loop ends quietly once
                // the listener stops.
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        try
                        {
                            HttpListenerContext context = listener.GetContext();
                            context.Response.StatusCode = int.Parse(context.Request.Url.AbsolutePath.Trim('/'));
                            context.Response.Close();
                        }
                        catch (Exception) { }
                    }
                }) { IsBackground = true }.Start();

                // 200, 401 and 407 count as valid and 404 does not, so an authentication challenge
                // still counts as a reachable URL.
                Assert.True(KHelper.fnCheckIfURLIsValid(strPrefix + "200"));
                Assert.True(KHelper.fnCheckIfURLIsValid(strPrefix + "401"));
                Assert.True(KHelper.fnCheckIfURLIsValid(strPrefix + "407"));
                Assert.False(KHelper.fnCheckIfURLIsValid(strPrefix + "404"));
            }
            // After disposal nothing listens on the port, and the failed connection gives false
            // rather than an exception.
            Assert.False(KHelper.fnCheckIfURLIsValid(strPrefix + "200"));
        }

        [Fact]
        public void Dates_AreFormattedOrLeftAsGiven()
        {
            // Parsable input comes back as yyyy-MM-dd HH:mm:ss. Unparsable text is returned
            // unchanged by the string version and as DateTime.MinValue by the DateTime version.
            Assert.Equal("2026-03-04 05:06:07", KHelper.fnConvertToDateTime("2026-03-04T05:06:07"));
            Assert.Equal("not a date", KHelper.fnConvertToDateTime("not a date"));
            Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), KHelper.fnConvertToDateTimeAsDateTime("2026-03-04 05:06:07"));
            Assert.Equal(DateTime.MinValue, KHelper.fnConvertToDateTimeAsDateTime("not a date"));
        }
    }
}
