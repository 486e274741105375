/*
 * Checks Logger's static file session. Open starts it; the Write overloads add time-stamped lines,
 * plain lines or tab-indented detail lines; Close ends it. Open also rolls an oversize log to a
 * numbered file. Each test uses its own fresh temp folder.
 */
using System.IO;
using ApiSup.Models;
using Xunit;

namespace Backend.Tests
{
    [Collection(TargetStateCollection.Name)]
    public class LoggerTests
    {
        [Fact]
        public void OpenWriteCloseAppendsTheSessionToTheFile()
        {
            var path = Path.Combine(TargetStateCollection.TempFolder(), "app.log");

            Assert.True(Logger.Open(path));
            Logger.Write(text: "first line", noTimeStamp: false);
            Logger.Write("plain line", true);
            Logger.Write("failure", "what went wrong");
            Logger.Close();
            // This line is written after Close, so it must not reach the file.
            Logger.Write("after close");

            var text = File.ReadAllText(path);
            Assert.Contains("Logging session started.", text);
            Assert.Matches(@"\[.+\] first line", text);
            Assert.Contains("\nplain line", text);
            Assert.Contains("\twhat went wrong", text);
            Assert.Contains("Logging session closed.", text);
            Assert.DoesNotContain("after close", text);
            Assert.False(Logger.IsOpen);
        }

        [Fact]
        public void OpenMovesALogPastOneMegabyteToTheNextNumberedFile()
        {
            var folder = TargetStateCollection.TempFolder();
            var path = Path.Combine(folder, "app.log");
            File.WriteAllText(Path.Combine(folder, "app1.log"), "older");
            // 1048577 bytes is one past a megabyte. Because app1.log already exists, the old log
            // must move intact to app2.log, and Open starts a fresh app.log.
            File.WriteAllText(path, new string('x', 1048577));

            Logger.Open(path);
            Logger.Close();

            Assert.Equal(1048577, new FileInfo(Path.Combine(folder, "app2.log")).Length);
            Assert.Equal("older", File.ReadAllText(Path.Combine(folder, "app1.log")));
            Assert.DoesNotContain("xxx", File.ReadAllText(path));
        }
    }
}
