// Stand-in for the PDF engine's loader service and helper processes (bepprint.exe, bepconv.exe,
// bepdoc.exe and the processor's helper), which can't be had here. As the loader service (no
// arguments) it listens on the loader pipe, reads the 37-byte request (kind byte + 36-character
// id) and serves TormenexEpPipe_<id> for that kind; as a helper (arguments "<pipe> <event> [1]")
// it serves the given pipe for the kind its own file name names. With "--run <program.exe> [args]"
// (the start script, stubs/run.sh) it runs that program in this process with the loader beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace EngineStandIn
{
    /// <summary>One kind of engine helper: its loader byte, its exe name and its protocol.</summary>
    internal sealed class Kind
    {
        public char LoaderByte;
        public string ExeName;
        /// <summary>Serves one connected client until it closes the pipe or quits.</summary>
        public Action<NamedPipeServerStream> Serve;
    }

    internal static partial class Program
    {
        internal const string LoaderPipeName = "80561910-CE52-4A37-A6A0-64FD34F09586";
        /// <summary>How long a helper pipe waits for its client (ms).</summary>
        private const int ConnectTimeout = 120000;

        static partial void AddPrinterKinds(List<Kind> kinds);
        static partial void AddConverterKinds(List<Kind> kinds);
        static partial void AddDocumentKinds(List<Kind> kinds);
        static partial void AddProcessorKinds(List<Kind> kinds);

        private static List<Kind> kinds;
        private static readonly object sync = new object();
        private static readonly Dictionary<NamedPipeServerStream, string[]> names = new Dictionary<NamedPipeServerStream, string[]>();

        internal static List<Kind> Kinds
        {
            get
            {
                lock (sync)
                {
                    if (kinds == null)
                    {
                        List<Kind> k = new List<Kind>();
                        AddPrinterKinds(k);
                        AddConverterKinds(k);
                        AddDocumentKinds(k);
                        AddProcessorKinds(k);
                        kinds = k;
                    }
                    return kinds;
                }
            }
        }

        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length >= 2 && args[0] == "--run")
            {
                // Start script: the program runs in this process with the loader hosted beside
                // it, so the ready events (process-local under Mono) reach its clients at once.
                return RunProgram(args[1], args.Skip(2).ToArray());
            }
            if (args.Length >= 2)
            {
                // Helper mode: the kind comes from the name this exe was started under.
                string exe = Path.GetFileName(Assembly.GetEntryAssembly().Location);
                Kind kind = Kinds.Find(k => string.Equals(k.ExeName, exe, StringComparison.OrdinalIgnoreCase));
                if (kind == null)
                {
                    Console.Error.WriteLine("bepengine: no engine kind for " + exe);
                    return 1;
                }
                ServeOne(kind, args[0], args[1]);
                return 0;
            }

            if (LoaderAnswers())
            {
                Console.Error.WriteLine("bepengine: a loader already answers on this machine");
                return 0;
            }
            RunLoader();
            return 0;
        }

        /// <summary>
        /// Runs a program (its own folder and .config) in a new application domain of this
        /// process, with the loader service hosted there unless another loader already answers.
        /// </summary>
        private static int RunProgram(string program, string[] programArgs)
        {
            program = Path.GetFullPath(program);
            // The native stand-ins (stubs/native) beside this exe, loaded into the global scope:
            // found by their bare names, and kernel32's CloseHandle also answers Mono's mapping
            // of kernel32.dll to its internal symbols (/etc/mono/config).
            string engineDir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            if (Path.DirectorySeparatorChar == '/')
            {
                foreach (string lib in Directory.GetFiles(engineDir, "lib*.so")) dlopen(lib, 0x102 /* RTLD_NOW | RTLD_GLOBAL */);
            }
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(program) };
            if (File.Exists(program + ".config")) setup.ConfigurationFile = program + ".config";
            AppDomain domain = AppDomain.CreateDomain(Path.GetFileNameWithoutExtension(program), null, setup);
            ProgramHost host = (ProgramHost)domain.CreateInstanceFromAndUnwrap(typeof(ProgramHost).Assembly.Location, typeof(ProgramHost).FullName);
            return host.Run(program, programArgs);
        }

        [System.Runtime.InteropServices.DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string file, int mode);

        /// <summary>True when another loader already listens on the loader pipe.</summary>
        internal static bool LoaderAnswers()
        {
            try
            {
                using (NamedPipeClientStream probe = new NamedPipeClientStream(".", LoaderPipeName, PipeDirection.InOut))
                {
                    probe.Connect(200);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The loader service loop: one 37-byte request per connection.</summary>
        internal static void RunLoader(Action listening = null)
        {
            NamedPipeServerStream next = NewLoaderEnd();
            if (listening != null) listening();
            while (true)
            {
                byte[] request = new byte[37];
                bool complete;
                NamedPipeServerStream loader = next;
                loader.WaitForConnection();
                // The next end listens before this one closes: under Mono, closing the last end
                // drops the socket, and a client connecting in between would be lost.
                next = NewLoaderEnd();
                using (loader)
                {
                    complete = Wire.ReadFully(loader, request, request.Length);
                }
                if (!complete)
                {
                    continue;   // a probe, or a client that gave up
                }
                Kind kind = Kinds.Find(k => k.LoaderByte == (char)request[0]);
                string id = Encoding.ASCII.GetString(request, 1, 36);
                if (kind == null)
                {
                    Console.Error.WriteLine("bepengine: no engine kind for loader byte " + request[0]);
                    continue;
                }
                Thread t = new Thread(() => ServeOne(kind, "TormenexEpPipe_" + id, "Global\\TormenexEpReady_" + id));
                t.IsBackground = true;
                t.Start();
            }
        }

        private static NamedPipeServerStream NewLoaderEnd()
        {
            return new NamedPipeServerStream(LoaderPipeName, PipeDirection.InOut,
                NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte);
        }

        /// <summary>
        /// Opens the server end of pipeName, signals eventName (seen only by a client in this
        /// process: named events are process-local under Mono) and serves one client.
        /// </summary>
        internal static void ServeOne(Kind kind, string pipeName, string eventName)
        {
            NamedPipeServerStream pipe = null;
            try
            {
                pipe = CreateServer(pipeName, eventName);
                SignalReady(eventName);
                // A client that gave up never connects: the helper then ends after a while.
                IAsyncResult waiting = pipe.BeginWaitForConnection(null, null);
                if (!waiting.AsyncWaitHandle.WaitOne(ConnectTimeout))
                {
                    Console.Error.WriteLine("bepengine: no client connected to " + pipeName);
                    return;
                }
                pipe.EndWaitForConnection(waiting);
                kind.Serve(pipe);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("bepengine: " + kind.ExeName + " " + pipeName + ": " + e.Message);
            }
            finally
            {
                if (pipe != null)
                {
                    lock (sync) names.Remove(pipe);
                    pipe.Dispose();
                }
            }
        }

        /// <summary>
        /// A server end of pipeName whose pipe and event names a kind can ask back
        /// (PipeNameOf/EventNameOf), e.g. to open a side channel such as "&lt;pipe&gt;_Mon".
        /// </summary>
        internal static NamedPipeServerStream CreateServer(string pipeName, string eventName)
        {
            NamedPipeServerStream pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut,
                NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte);
            lock (sync) names[pipe] = new string[] { pipeName, eventName };
            return pipe;
        }

        internal static string PipeNameOf(NamedPipeServerStream pipe)
        {
            lock (sync) { string[] n; return names.TryGetValue(pipe, out n) ? n[0] : null; }
        }

        internal static string EventNameOf(NamedPipeServerStream pipe)
        {
            lock (sync) { string[] n; return names.TryGetValue(pipe, out n) ? n[1] : null; }
        }

        private static bool fontsSet;

        /// <summary>
        /// Gives PDFsharp fonts to draw text with: its platform font resolver finds none under Mono
        /// on Linux, so every family maps to the fonts shipped in the PDFsharp package
        /// (FailsafeFontResolver). Call before drawing text; a resolver already set is kept.
        /// </summary>
        internal static void EnsureFonts()
        {
            lock (sync)
            {
                if (fontsSet) return;
                fontsSet = true;
                try
                {
                    if (PdfSharp.Fonts.GlobalFontSettings.FontResolver == null)
                        PdfSharp.Fonts.GlobalFontSettings.FontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
                }
                catch (InvalidOperationException)
                {
                    // Fonts were already used with the resolver set elsewhere in this process.
                }
            }
        }

        /// <summary>Sets the client's ready event when it exists in this process.</summary>
        internal static void SignalReady(string eventName)
        {
            try
            {
                EventWaitHandle ready;
                if (EventWaitHandle.TryOpenExisting(eventName, out ready))
                {
                    using (ready) ready.Set();
                }
            }
            catch (Exception)
            {
                // No such event here: the client waits out its launch timeout.
            }
        }
    }

    /// <summary>Runs a program in its application domain with the loader beside it (--run).</summary>
    public sealed class ProgramHost : MarshalByRefObject
    {
        public int Run(string program, string[] args)
        {
            // The engine's own assemblies (PDFsharp...) are found in the engine folder.
            string engineDir = Path.GetDirectoryName(typeof(ProgramHost).Assembly.Location);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string file = Path.Combine(engineDir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            if (!Program.LoaderAnswers())
            {
                Loader.Start();
            }
            return AppDomain.CurrentDomain.ExecuteAssembly(program, args);
        }
    }

    /// <summary>Hosts the loader service in the calling process (tests, in-process clients).</summary>
    public static class Loader
    {
        private static Thread thread;
        private static readonly object sync = new object();

        /// <summary>Starts the loader service on a background thread; later calls do nothing.</summary>
        public static void Start()
        {
            lock (sync)
            {
                if (thread != null) return;
                ManualResetEvent listening = new ManualResetEvent(false);
                thread = new Thread(() =>
                {
                    try { Program.RunLoader(() => listening.Set()); }
                    catch (ThreadAbortException) { }
                    catch (Exception e) { Console.Error.WriteLine("bepengine loader: " + e.Message); }
                    listening.Set();
                });
                thread.IsBackground = true;
                thread.Start();
                listening.WaitOne(10000);
            }
        }
    }
}
