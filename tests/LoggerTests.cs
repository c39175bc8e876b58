/*
 * Tests the request logger and the plain file logger, each test against its own empty temporary
 * folder. The constructor creates the folder and points the static Config.Log settings at it,
 * InRequest installs a fake HTTP request carrying a correlation id before building a logger, and
 * Dispose deletes the folder with every file in it.
 */
using Example;
using Norderio.Web.Domain.Settings;
using System;
using System.IO;
using Xunit;
using WebLogger = Norderio.Web.Logger.Logger;

namespace Tests
{
    public class LoggerTests : IDisposable
    {
        /// <summary>
        /// Ends with a separator because Config.Log.Path is used as a bare prefix, as in Folder +
        /// "req-1.txt".
        /// </summary>
        readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public LoggerTests()
        {
            Directory.CreateDirectory(Folder);
            Config.Log.Path = Folder;
            // One day keeps today's files but lets the two-day-old file in
            // FilesOlderThanDaysAreDeletedAfterAWrite be removed.
            Config.Log.Days = 1;
        }

        public void Dispose() => Directory.Delete(Folder, true);

        static WebLogger InRequest(string correlationId)
        {
            // Sets HttpContext.Current to a request whose headers carry the id; an empty id sends
            // no header at all.
            Request.Start(correlationId);
            return new WebLogger();
        }

        /// <summary>
        /// Day comes before month, with milliseconds, then a colon and a space before the message.
        /// </summary>
        const string Stamp = @"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d\.\d{3}: ";

        static void AssertTimeNamed(string file) => Assert.Matches(@"^\d{17}\.txt$", Path.GetFileName(file));

        [Fact]
        public void MessagesAreAppendedToTheCorrelationIdFile()
        {
            var logger = InRequest("req-1");
            logger.ToFile(new DateTime(2024, 3, 5, 14, 7, 9, 42), "first");
            logger.ToFile("second");

            var lines = File.ReadAllLines(Folder + "req-1.txt");
            Assert.Equal(2, lines.Length);
            // 5 March 2024 at 14:07:09 and 42 ms prints as 05/03/2024 14:07:09.042.
            Assert.Equal("05/03/2024 14:07:09.042: first", lines[0]);
            Assert.Matches(Stamp + "second$", lines[1]);
        }

        [Fact]
        public void ExceptionsAreLoggedWithTheirToString()
        {
            var logger = InRequest("req-2");
            var exception = new InvalidOperationException("broken");
            logger.ToFile(exception);
            logger.ToFile(new DateTime(2024, 3, 5), exception);

            var lines = File.ReadAllLines(Folder + "req-2.txt");
            Assert.EndsWith(": " + exception, lines[0]);
            Assert.Equal("05/03/2024 00:00:00.000: " + exception, lines[1]);
        }

        [Theory]
        [InlineData("")]
        [InlineData("bad/id")]
        public void WithoutAUsableHeaderTheFileIsNamedAfterTheTime(string correlationId)
        {
            InRequest(correlationId).ToFile("message");

            // An id with a slash cannot be a file name, so it falls back to a time-named file,
            // just as a missing header does.
            AssertTimeNamed(Assert.Single(Directory.GetFiles(Folder)));
        }

        [Fact]
        public void NothingIsWrittenWithoutPathOrDays()
        {
            var logger = InRequest("req-3");
            // Zero days switches off both loggers.
            Config.Log.Days = 0;
            logger.ToFile("message");
            new Logger.Logger().ToFile("message");
            Assert.Empty(Directory.GetFiles(Folder));

            Config.Log.Days = 1;
            Config.Log.Path = "";
            logger.ToFile("message");
            // With an empty Path the name would resolve against the working directory.
            Assert.False(File.Exists("req-3.txt"));
        }

        [Fact]
        public void FilesOlderThanDaysAreDeletedAfterAWrite()
        {
            File.WriteAllText(Folder + "old.txt", "");
            // Both times are backdated, so the file counts as old whichever time the cleanup
            // reads.
            File.SetCreationTime(Folder + "old.txt", DateTime.Now.AddDays(-2));
            File.SetLastWriteTime(Folder + "old.txt", DateTime.Now.AddDays(-2));
            File.WriteAllText(Folder + "new.txt", "");

            InRequest("req-4").ToFile("message");

            Assert.False(File.Exists(Folder + "old.txt"));
            Assert.True(File.Exists(Folder + "new.txt"));
            Assert.True(File.Exists(Folder + "req-4.txt"));
        }

        [Fact]
        public void AFailingWriteThrowsNothing()
        {
            // This folder does not exist, so the write fails and the error must be swallowed.
            Config.Log.Path = Folder + "missing" + Path.DirectorySeparatorChar;

            InRequest("req-5").ToFile("message");
        }

        [Fact]
        public void TheFileLoggerWritesToATimeNamedFile()
        {
            new Logger.Logger().ToFile("plain");

            string file = Assert.Single(Directory.GetFiles(Folder));
            AssertTimeNamed(file);
            Assert.Matches(Stamp + "plain$", File.ReadAllLines(file)[0]);
        }
    }
}
