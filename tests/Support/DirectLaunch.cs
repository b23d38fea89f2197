using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Tests.Support
{
    /// <summary>
    /// What tests of clients that start a helper exe themselves (new PDFConverter(),
    /// new PDFDocument()) add to EngineSetup: the ready event the helper would set from its own
    /// process, set here when the helper's pipe appears (named events are process-local under
    /// Mono), so the client need not wait out its launch timeout.
    /// </summary>
    internal static class DirectLaunch
    {
        private static readonly object sync = new object();
        private static bool prepared;

        public static void Prepare()
        {
            EngineSetup.EnsureStarted();
            lock (sync)
            {
                if (prepared || Path.DirectorySeparatorChar == '\\') return;
                Thread watcher = new Thread(SetReadyEvents);
                watcher.IsBackground = true;
                watcher.Start();
                prepared = true;
            }
        }

        private static void SetReadyEvents()
        {
            const string prefix = "CoreFxPipe_TormenexEpPipe_";
            HashSet<string> seen = new HashSet<string>();
            while (true)
            {
                foreach (string pipe in Directory.GetFiles(Path.GetTempPath(), prefix + "*"))
                {
                    string id = Path.GetFileName(pipe).Substring(prefix.Length);
                    if (id.Length != 36 || seen.Contains(id)) continue;
                    EventWaitHandle ready;
                    if (EventWaitHandle.TryOpenExisting("Global\\TormenexEpReady_" + id, out ready))
                    {
                        using (ready) ready.Set();
                        seen.Add(id);
                    }
                }
                Thread.Sleep(20);
            }
        }
    }
}
