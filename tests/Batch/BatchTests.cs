/*
 * Tests the Batch watcher and its settings against real folders under the temp directory,
 * converting through the engine that EngineSetup.EnsureStarted brings up. Settings builds an
 * AppData with one DirectoryEntry of four new folders and fixed printer values. WatchOnePass
 * subscribes to the watcher's log and end events, starts watching, waits for the first pass to end
 * and stops. Logged results are compared as sorted "file|message" strings, so the order in which a
 * pass handles its files is never asserted. Each test works under its own GUID-named root, so
 * tests do not see each other's files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using easyPDF_Batch;
using Tests.Support;
using Xunit;

namespace Tests.Batch
{
    /// <summary>easyPDF Batch (006): its watcher, converter and settings, without WPF.</summary>
    public class BatchTests
    {
        /// <summary>
        /// Directory.CreateDirectory also creates the missing root and does nothing if the folder
        /// exists, so the first call sets up the whole tree.
        /// </summary>
        private static string NewFolder(string root, string name)
        {
            string dir = Path.Combine(root, name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The title, author and open password set here are what the PDF checks later expect.
        /// </summary>
        private static AppData Settings(string root)
        {
            AppData appData = new AppData();
            appData.Directories.Add(new DirectoryEntry
            {
                WatchDirectory = NewFolder(root, "in"),
                OutputDirectory = NewFolder(root, "out"),
                ArchiveDirectory = NewFolder(root, "archive"),
                ErrorDirectory = NewFolder(root, "error"),
            });
            appData.Printer.Title = "Batch title";
            appData.Printer.Author = "Batch author";
            appData.Printer.OpenPassword = "open-pw";
            appData.Printer.PageTimeout = 20000;
            appData.Printer.FileTimeout = 20000;
            return appData;
        }

        /// <summary>Runs one watch pass over the files already in the watch folder.</summary>
        private static List<string[]> WatchOnePass(Watcher watcher, Action<Watcher> subscribe = null)
        {
            // Entries are added under a lock because the handler is not assumed to run on the test
            // thread.
            List<string[]> log = new List<string[]>();
            ManualResetEvent ended = new ManualResetEvent(false);
            watcher.OnLog += (file, message) => { lock (log) log.Add(new[] { Path.GetFileName(file), message }); };
            // Fires on the first pass that ends, whether or not it was canceled.
            watcher.OnConversionEnded += canceled => ended.Set();
            // Extra handlers are attached before StartWatching so they are in place for the first
            // pass.
            if (subscribe != null)
                subscribe(watcher);
            watcher.StartWatching();
            // StopWatching comes before the assertion, so the watcher is stopped even when the
            // 90-second wait times out.
            bool done = ended.WaitOne(TimeSpan.FromSeconds(90));
            watcher.StopWatching();
            Assert.True(done, "no watch pass ended");
            return log;
        }

        [Fact]
        public void AppData_SavedAndLoaded_KeepsItsValues()
        {
            // Only the path is built here; Settings creates the folders.
            string root = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N"));
            AppData saved = Settings(root);
            saved.CurrentPage = "ConversionSettings";
            saved.Printer.MetricPaper = true;
            saved.Printer.PaperSizeCode = Constants.PaperA4;
            saved.Printer.PaperPortrait = false;
            saved.Printer.ExcelFit = true;
            saved.Printer.PermModify = 3;
            string file = Path.Combine(root, "easyPDF-Batch.xml");
            saved.Save(file);

            // A fresh AppData, so every value asserted below comes from the file and not from
            // defaults shared with saved.
            AppData loaded = new AppData();
            loaded.Load(file);

            Assert.Equal("ConversionSettings", loaded.CurrentPage);
            Assert.Single(loaded.Directories);
            Assert.Equal(saved.Directories[0].WatchDirectory, loaded.Directories[0].WatchDirectory);
            Assert.Equal(saved.Directories[0].ErrorDirectory, loaded.Directories[0].ErrorDirectory);
            Assert.True(loaded.Printer.MetricPaper);
            Assert.Equal(Constants.PaperA4, loaded.Printer.PaperSizeCode);
            Assert.False(loaded.Printer.PaperPortrait);
            Assert.True(loaded.Printer.ExcelFit);
            Assert.Equal(3, loaded.Printer.PermModify);
            Assert.Equal(20000, loaded.Printer.PageTimeout);
            Assert.Equal("Batch title", loaded.Printer.Title);
            Assert.Equal("open-pw", loaded.Printer.OpenPassword);
            // Strings left empty stay empty strings: the converter reads their Length.
            Assert.Equal("", loaded.Printer.OwnerPassword);
            Assert.Equal("", loaded.Printer.Keywords);
        }

        [Fact]
        public void Watcher_ConvertsNewFilesToPdfAndArchivesThem()
        {
            EngineSetup.EnsureStarted();
            string root = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N"));
            AppData appData = Settings(root);
            DirectoryEntry dirs = appData.Directories[0];
            File.WriteAllText(Path.Combine(dirs.WatchDirectory, "letter.txt"), "Dear reader,\r\nhello.\r\n");
            File.WriteAllText(Path.Combine(dirs.WatchDirectory, "page.htm"), "<html><body><p>Hello</p></body></html>");

            // Both files are in the watch folder before watching starts, so a single pass handles
            // them.
            List<string[]> log = WatchOnePass(new Watcher(appData));

            Assert.Equal(new[] { "letter.txt|Success", "page.htm|Success" },
                log.Select(l => l[0] + "|" + l[1]).OrderBy(s => s).ToArray());
            // Every input has left the watch folder, and each one is found again in the archive
            // folder under its own name.
            Assert.Empty(Directory.GetFiles(dirs.WatchDirectory));
            Assert.True(File.Exists(Path.Combine(dirs.ArchiveDirectory, "letter.txt")));
            Assert.True(File.Exists(Path.Combine(dirs.ArchiveDirectory, "page.htm")));
            // Each output has the input's name with a .pdf extension.
            foreach (string name in new[] { "letter.pdf", "page.pdf" })
            {
                string pdf = Path.Combine(dirs.OutputDirectory, name);
                Assert.True(File.Exists(pdf), name);
                // The open password of the settings page protects the PDF; its metadata is the page's.
                Assert.ThrowsAny<Exception>(() => PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).Dispose());
                // The same file opens with the open password from Settings.
                using (var doc = PdfSharp.Pdf.IO.PdfReader.Open(pdf, "open-pw", PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                {
                    Assert.Equal("Batch title", doc.Info.Title);
                    Assert.Equal("Batch author", doc.Info.Author);
                }
            }
        }

        [Fact]
        public void Watcher_MissingWatchFolder_IsLoggedAndWatchingGoesOn()
        {
            EngineSetup.EnsureStarted();
            string root = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N"));
            AppData appData = Settings(root);
            DirectoryEntry dirs = appData.Directories[0];
            // The watch folder is gone before watching starts, so the first pass fails.
            Directory.Delete(dirs.WatchDirectory);
            List<string> log = new List<string>();
            // AutoResetEvent is set by every log entry; the test waits only for the first one.
            AutoResetEvent logged = new AutoResetEvent(false);
            Watcher watcher = new Watcher(appData);
            watcher.OnLog += (file, message) => { lock (log) log.Add(Path.GetFileName(file) + "|" + message); logged.Set(); };
            watcher.StartWatching();
            try
            {
                Assert.True(logged.WaitOne(TimeSpan.FromSeconds(10)), "the failed pass was not logged");
                // The failed pass is logged against the folder itself, whose file name is "in".
                lock (log) Assert.StartsWith("in|", log[0]);
                // Once the folder is back, the next pass converts what it holds.
                Directory.CreateDirectory(dirs.WatchDirectory);
                File.WriteAllText(Path.Combine(dirs.WatchDirectory, "late.txt"), "late");
                // Polls for up to 60 seconds for a later pass to log the new file as a success.
                Assert.True(SpinWait.SpinUntil(() => { lock (log) return log.Contains("late.txt|Success"); }, TimeSpan.FromSeconds(60)), string.Join("; ", log));
            }
            finally
            {
                // In finally, so the watcher stops even when an assertion fails.
                watcher.StopWatching();
            }
        }

        [Fact]
        public void Watcher_FailedOrCanceledConversion_MovesInputToErrorFolderWithLibraryMessage()
        {
            EngineSetup.EnsureStarted();
            string root = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N"));
            AppData appData = Settings(root);
            DirectoryEntry dirs = appData.Directories[0];
            // The error folder is where failed inputs go, whether or not the archive folder is there.
            Directory.Delete(dirs.ArchiveDirectory);
            // Starts like a PDF but has no valid body, so the failure comes from loading the
            // document rather than from cancelation.
            File.WriteAllText(Path.Combine(dirs.WatchDirectory, "broken.pdf"), "%PDF-1.4\nnot a PDF body\n");
            File.WriteAllText(Path.Combine(dirs.WatchDirectory, "note.txt"), "to be canceled");

            // The page-progress callback cancels every page, as the window's Stop button does.
            List<string[]> log = WatchOnePass(new Watcher(appData), w => w.OnPageProgress += (page, isCanceled) => isCanceled.value = true);

            // Each message is the text of the library's error, logged against the input file.
            Assert.Equal(new[] { "broken.pdf|could not load the document", "note.txt|Operation canceled" },
                log.Select(l => l[0] + "|" + l[1]).OrderBy(s => s).ToArray());
            Assert.Empty(Directory.GetFiles(dirs.WatchDirectory));
            Assert.True(File.Exists(Path.Combine(dirs.ErrorDirectory, "broken.pdf")));
            Assert.True(File.Exists(Path.Combine(dirs.ErrorDirectory, "note.txt")));
            // Neither the failed nor the canceled conversion leaves a file in the output folder.
            Assert.Empty(Directory.GetFiles(dirs.OutputDirectory));
        }
    }
}
