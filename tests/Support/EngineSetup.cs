using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Tests.Support
{
    /// <summary>
    /// Brings up the stand-in engine for the tests, as the README's start script does for a
    /// program: the Mono registry value ProgramPath64 naming the engine folder, 009's fixed
    /// engine folder as a link of that exact name in the working directory, and the loader
    /// service hosted in this process (so its ready events reach the clients at once).
    /// </summary>
    public static class EngineSetup
    {
        private const string ProductKey = @"SOFTWARE\TORMENEX Technologies\easyPDF 8";
        /// <summary>009's fixed folder; Path.Combine on Linux keeps the trailing backslash in the name.</summary>
        private const string FixedFolder = @"c:\Program Files\Common Files\TORMENEX Technologies\easyPDF 8\";

        private static readonly object sync = new object();
        private static bool started;
        private static string engineDir;

        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string linkPath);

        [DllImport("libc", SetLastError = true)]
        private static extern int chmod(string path, int mode);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string file, int mode);

        /// <summary>The folder holding bepprint.exe, bepconv.exe, bepdoc.exe, bepproc.exe and the native stand-ins.</summary>
        public static string EngineDir
        {
            get
            {
                if (engineDir == null)
                {
                    // The engine's exe and its helper copies are put out beside the tests.
                    string dir = Path.GetDirectoryName(new Uri(typeof(EngineStandIn.Loader).Assembly.CodeBase).LocalPath);
                    if (!File.Exists(Path.Combine(dir, "bepprint.exe")))
                    {
                        dir = AppDomain.CurrentDomain.BaseDirectory;
                    }
                    engineDir = dir;
                }
                return engineDir;
            }
        }

        public static void EnsureStarted()
        {
            lock (sync)
            {
                if (started) return;

                // Mono keeps HKEY_LOCAL_MACHINE under MONO_REGISTRY_PATH; read when first used.
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")))
                {
                    Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "mono-registry"));
                }
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
                {
                    key.SetValue("ProgramPath64", EngineDir);
                }

                if (Path.DirectorySeparatorChar != '\\')
                {
                    string link = Path.Combine(Environment.CurrentDirectory, FixedFolder);
                    if (!Directory.Exists(link))
                    {
                        if (File.Exists(link) || IsLink(link)) File.Delete(link);
                        symlink(EngineDir, link);
                    }
                    // Mono's process start turns the '\' of that name into '/', and checks the
                    // execute bit of the helper it starts.
                    string slashed = Path.Combine(Environment.CurrentDirectory, FixedFolder.TrimEnd('\\').Replace('\\', '/'));
                    if (!Directory.Exists(slashed))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(slashed));
                        symlink(EngineDir, slashed);
                    }
                    foreach (string exe in Directory.GetFiles(EngineDir, "bep*.exe"))
                    {
                        chmod(exe, Convert.ToInt32("755", 8));
                    }
                }

                // The native stand-ins (stubs/native) sit in the engine folder; the test runner
                // loads the libraries from a shadow-copy folder, where Mono would not find them.
                // Loaded once by path, they answer Mono's later load by their bare names; loaded
                // into the global scope, kernel32's CloseHandle also answers Mono's own mapping of
                // kernel32.dll to its internal symbols (/etc/mono/config).
                foreach (string lib in Directory.GetFiles(EngineDir, "lib*.so"))
                {
                    dlopen(lib, 0x102 /* RTLD_NOW | RTLD_GLOBAL */);
                }

                // PDFsharp finds no platform fonts under Mono: the engine and the tests draw text
                // with the fonts shipped in the PDFsharp package (the resolver can be set once).
                if (PdfSharp.Fonts.GlobalFontSettings.FontResolver == null)
                {
                    PdfSharp.Fonts.GlobalFontSettings.FontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
                }

                EngineStandIn.Loader.Start();
                started = true;
            }
        }

        private static bool IsLink(string path)
        {
            try { return (File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0; }
            catch (Exception) { return false; }
        }
    }
}
