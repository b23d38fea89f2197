/*
 * Polls one watch folder on a timer and converts every readable file in it to PDF. Each source
 * file is then moved to the archive folder on success or to the error folder on failure.
 * StartWatching arms a one-shot timer; each tick runs WatchIteration and re-arms the timer, 1 ms
 * after a processed batch and 5000 ms after an idle or failed pass. The volatile stopped flag, set
 * by StopWatching or by a cancelling subscriber, ends the loop, and stoppedNotified keeps either
 * path from raising OnStopped a second time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Timers;

namespace easyPDF_Batch
{
    public class Watcher
    {
        //**************************************************
        // constructor
        //**************************************************
        public Watcher(AppData appData)
        {
            // Converter events are relayed unchanged through this class's own OnPageProgress and
            // OnLog events, so callers need to subscribe only here.
            converter = new Converter(appData);
            converter.OnPageProgress += this.converter_OnPageProgress;
            converter.OnLog += this.converter_OnLog;
            // Only the first directory entry is used. With no entries, the folder fields keep
            // their initial values, and any exception this causes during a pass is caught and
            // logged by TimerElapsed.
            if (appData.Directories.Count >= 1)
            {
                DirectoryEntry dirEntry = appData.Directories[0];
                watchFolder = dirEntry.WatchDirectory;
                outputFolder = dirEntry.OutputDirectory;
                archiveFolder = dirEntry.ArchiveDirectory;
                errorFolder = dirEntry.ErrorDirectory;
            }
        }

        //**************************************************
        // conversion events
        //**************************************************
        public delegate void ConversionStartedDelegate();
        /// <summary>
        /// Handlers receive the zero-based file index and the batch size. Setting isCanceled.value
        /// stops the whole watcher, not just the current batch.
        /// </summary>
        public delegate void FilesProgressDelegate(string filename, int fileIndex, int filesCount, Converter.BoolObj isCanceled);
        public delegate void PagesProgressDelegate(int pageIndex, Converter.BoolObj isCanceled);
        public delegate void LogDelegate(string filename, string message);
        /// <summary>
        /// Setting isCanceled.value in this handler also stops watching.
        /// </summary>
        public delegate void ConversionEndedDelegate(Converter.BoolObj isCanceled);
        public delegate void StopDelegate();

        public event ConversionStartedDelegate OnConversionStarted;
        public event FilesProgressDelegate OnFilesProgress;
        public event PagesProgressDelegate OnPageProgress;
        public event LogDelegate OnLog;
        public event ConversionEndedDelegate OnConversionEnded;
        public event StopDelegate OnStopped;
        
        //**************************************************
        // conversion events
        //**************************************************
        private void converter_OnPageProgress(int pageIndex, Converter.BoolObj isCanceled)
        {
            if (OnPageProgress != null)
                OnPageProgress(pageIndex, isCanceled);
        }

        private void converter_OnLog(string filename, string message)
        {
            if (OnLog != null)
                OnLog(filename, message);
        }

        //**************************************************
        // conversion methods
        //**************************************************
        private string[] GetFilesInDirectory(string inputDir)
        {
            // Only the top level is listed, so subfolders inside the watch folder are not scanned.
            return Directory.GetFiles(inputDir, "*.*", SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// Keeps only the files that can be opened for reading at this moment, preserving their
        /// order.
        /// </summary>
        private string[] FilterUnreadableFiles(string[] files)
        {
            var filteredFiles = new List<string>();
            foreach (string file in files)
            {
                try
                {
                    using (FileStream testStream = File.OpenRead(file)) { }
                    filteredFiles.Add(file);
                }
                catch
                {
                    // Some other process might be busy with the file. We'll just ignore it, 
                    // it'll sooner or later be processed in the next iteration of the main loop.
                }
            }
            return filteredFiles.ToArray();
        }

        //**************************************************
        // watch loop
        //**************************************************
        private const int watchIntervalMilliseconds = 5000;

        // Private objects
        private System.Timers.Timer timer;
        private volatile bool stopped;
        private volatile bool stoppedNotified;
        private volatile bool watchIterationRunning;
        private Converter converter;
        private string watchFolder = "";
        private string outputFolder = "";
        private string archiveFolder = "";
        private string errorFolder = "";

        /// <summary>
        /// Runs one pass over the watch folder. It returns false when stopped or when no readable
        /// file was found, and true after a batch was processed, even one cut short. TimerElapsed
        /// uses this result to choose the next delay.
        /// </summary>
        private bool WatchIteration()
        {
            if (stopped)
                return false;
            
            string[] watchFiles = GetFilesInDirectory(watchFolder);
            if (watchFiles == null || watchFiles.Length == 0)
                return false;
            
            watchFiles = FilterUnreadableFiles(watchFiles);
            if (watchFiles == null || watchFiles.Length == 0)
                return false;
            
            if (OnConversionStarted != null)
                OnConversionStarted();

            int inputIndex = 0;
            foreach (string inputPathname in watchFiles)
            {
                // The stop flag is checked before and after the progress callback, so a stop from
                // another thread or from the handler ends the batch before the next file. The file
                // being converted at that moment is still finished.
                if (stopped)
                    break;

                if (OnFilesProgress != null)
                {
                    Converter.BoolObj filesCanceled = new Converter.BoolObj();
                    OnFilesProgress(inputPathname, inputIndex, watchFiles.Length, filesCanceled);
                    if (filesCanceled.value)
                    {
                        stopped = true;
                        break;
                    }
                }
                    
                if (stopped)
                    break;

                string outFilename = Path.GetFileNameWithoutExtension(inputPathname);
                // Only the base name is kept, so report.doc and report.xls both map to report.pdf
                // in the output folder.
                string outputPathname = Path.Combine(outputFolder, String.Format("{0}.pdf", outFilename));
                bool succeed = converter.ConvertOneDoc(inputPathname, outputPathname);
                
                string inFilename = Path.GetFileName(inputPathname);
                // The source keeps its full file name and goes to archiveFolder after success or
                // errorFolder after failure.
                string archivePathname = Path.Combine(succeed ? archiveFolder : errorFolder, inFilename);
                converter.ArchiveOneDoc(inputPathname, archivePathname, succeed ? archiveFolder : errorFolder);

                inputIndex++;
            }

            // Fires even when the batch was stopped early.
            if (OnConversionEnded != null)
            {
                Converter.BoolObj batchCanceled = new Converter.BoolObj();
                OnConversionEnded(batchCanceled);
                if (batchCanceled.value)
                    stopped = true;
            }
            
            // OnStopped is raised here when the stop happened during the pass, because
            // StopWatching skips notification while a pass is running.
            if (stopped && !stoppedNotified && OnStopped != null)
            {
                stoppedNotified = true;
                OnStopped();
            }
            
            return true;
        }

        /// <summary>
        /// The timer has AutoReset off, so ticks do not pile up. The watchIterationRunning check is
        /// a further guard against overlapping passes.
        /// </summary>
        private void TimerElapsed(object sender, EventArgs e)
        {
            if (watchIterationRunning)
                return;
            watchIterationRunning = true;
            bool iterationSucceeded = false;
            try
            {
                // Any exception from a pass, such as a missing watch folder, is reported through
                // OnLog with the folder path, and the pass counts as unsuccessful.
                iterationSucceeded = WatchIteration();
            }
            catch (Exception ex)
            {
                if (OnLog != null)
                    OnLog(watchFolder, ex.Message);
            }
            finally
            {
                watchIterationRunning = false;
            }
            // The timer is re-armed only while not stopped. After a processed batch, the next pass
            // follows after 1 ms to pick up files that arrived meanwhile; otherwise it follows
            // after 5000 ms.
            if (!stopped)
                this.ResumeWatching(iterationSucceeded ? 1 : watchIntervalMilliseconds);
        }

        private void ResumeWatching(int interval)
        {
            this.timer.Interval = interval;
            this.timer.Enabled = true;
        }
        
        //**************************************************
        // public methods
        //**************************************************
        public void StartWatching()
        {
            // Reset stop flags
            stopped = false;
            // Both flags are reset so the watcher can be started again after StopWatching.
            stoppedNotified = false;
            // Start watching timer
            this.timer = new System.Timers.Timer();
            this.timer.Elapsed += this.TimerElapsed;
            // One-shot timer that TimerElapsed re-arms through ResumeWatching. The first pass runs
            // after 1 ms.
            this.timer.AutoReset = false;
            this.timer.Interval = 1;
            this.timer.Start();
        }
        
        /// <summary>
        /// Must be called after StartWatching, which creates the timer. Disabling the timer
        /// prevents the next scheduled pass, but a pass already running continues until it next
        /// checks stopped.
        /// </summary>
        public void StopWatching()
        {
            // Disable timer
            this.timer.Enabled = false;
            // Flag for stopping
            stopped = true;
            // Notify stop
            if (!watchIterationRunning && !stoppedNotified && OnStopped != null)
            {
                // If a pass is still running, notification is left to WatchIteration once it sees
                // the flag.
                stoppedNotified = true;
                OnStopped();
            }
        }
    }
}
