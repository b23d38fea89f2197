/*
 * Sends an XPS file to a named print queue from the command line and reports the outcome through
 * the exit code. Main reads the /i and /p arguments and passes them to printXPS, which first
 * probes the queue's user print ticket and then picks one of two ways to submit the job. The
 * choice depends on the Windows major version and build number. These are read from the registry
 * when Environment.OSVersion reports 6.2, and from OSVersion otherwise. Exceptions from printing
 * rise back to Main, which turns them into -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Printing;
using System.Runtime.InteropServices;
using System.Management;
using System.Diagnostics;
using Microsoft.Win32;

namespace XPSToPDF
{
    class Program
    {
        /// <summary>
        /// Values of the OSVERSIONINFOEX product type byte and of the WMI ProductType property,
        /// where 1 marks a workstation.
        /// </summary>
        private static readonly int VER_NT_WORKSTATION = 0x0000001;
        private static readonly int VER_NT_DOMAIN_CONTROLLER = 0x0000002;
        private static readonly int VER_NT_SERVER = 0x0000003;
        /// <summary>
        /// HRESULT compared with the one taken from a PrintQueueException to single out an
        /// invalid-argument failure of the queue.
        /// </summary>
        private static readonly int E_INVALIDARG = -2147024809;

        /// <summary>
        /// Field order and types must match the native structure for GetVersionEx to fill it, and
        /// the string is marshaled as a fixed 128-character buffer.
        /// </summary>
        private struct OSVERSIONINFOEX
        { public uint dwOSVersionInfoSize; public uint dwMajorVersion; public uint dwMinorVersion; public uint dwBuildNumber; public uint dwPlatformId; [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string szCSDVersion; public ushort wServicePackMajor; public ushort wServicePackMinor; public ushort wSuiteMask; public byte wProductType; public byte wReserved; }

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX osvi);

        [STAThread]
        static int Main(string[] args)
        {
            String printerName = "";
            String inputFile = "";

            // Exactly two flag/value pairs are accepted. Any other count returns -1, an error.
            if (args.Length != 4)
                return -1;

            // Flags are read in pairs at even indexes. An unknown flag is ignored, and a missing
            // one leaves its value empty, so "/p X /p Y" keeps only Y as the printer and leaves
            // the input path empty.
            for (int i = 0; i < args.Length; i += 2)
            {
                if (args[i].Equals("/i"))
                {
                    inputFile = args[i + 1];
                }
                else if (args[i].Equals("/p"))
                {
                    printerName = args[i + 1];
                }
            }

            int printResult = 0;
            try
            {
                printResult = printXPS(inputFile, printerName);
            }
            catch (Exception)
            {
                // Any unexpected exception maps to -1. Return codes are 0 for success, -1 for a
                // failure or a wrong argument count and -2 for an invalid argument from the queue.
                printResult = -1;
            }
            return printResult;
        }

        private static int printXPS(string inputFile, string printerName)
        {
            // The FileInfo only supplies the job name, which is the file name without its
            // directory, so a path ending in docs\a.xps gives a job named a.xps.
            FileInfo fileInfo = new FileInfo(inputFile);
            using (var server = new LocalPrintServer())
            {
                using (var queue = server.GetPrintQueue(printerName))
                {
                    try
                    {
                        // The ticket is read only to make the queue report a problem before
                        // anything is submitted. A PrintQueueException whose HRESULT equals
                        // E_INVALIDARG is logged through Trace and ends the call with -2. Any
                        // other HRESULT is logged and rethrown for Main to turn into -1.
                        PrintTicket ticket = queue.UserPrintTicket;
                    }
                    catch (PrintQueueException qe)
                    {
                        int hr = Marshal.GetHRForException(qe);
                        Trace.WriteLine("Printer: " + qe.PrinterName);
                        Trace.WriteLine("HResult: " + hr + " (0x" + hr.ToString("x") + ")");
                        Trace.WriteLine(qe.GetType().FullName + ": " + qe.Message);
                        if (hr == E_INVALIDARG)
                        {
                            return -2;
                        }
                        else
                            throw;
                    }

                    // When on Windows 8.1/10 {CanMirror} = false and passed as {True} in the call to AddJob() the printed output is inverted.
                    //      "{CAPS} Can Mirror".... "{CAPS} Can Not Mirror"
                    bool useNewPrintQueueAddJobMethod = RequiresNewPrintQueueAddJobMethod();

                    if (!useNewPrintQueueAddJobMethod)
                    {
                        // The third argument is the fastCopy flag. With false, the file is handed
                        // over by path, and the returned job object is not kept.
                        queue.AddJob(fileInfo.Name, inputFile, false);
                    }
                    else
                    {
                        // This path creates an empty named job and copies the file's bytes into
                        // its JobStream itself. The output stream is closed inside the try, so a
                        // failed copy or close cancels the half-written job. Errors from Cancel
                        // are swallowed so that the copy exception is the one rethrown.
                        using (var inputStream = File.OpenRead(inputFile))
                        using (var job = queue.AddJob(fileInfo.Name))
                        {
                            try
                            {
                                using (var outputStream = job.JobStream)
                                {
                                    inputStream.CopyTo(outputStream);
                                }
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    job.Cancel();
                                }
                                catch
                                {
                                    // ignored
                                }
                                throw;
                            }
                        }
                    }
                }
            }

            return 0;
        }

        private static bool RequiresNewPrintQueueAddJobMethod()
        {
            // For example, major 10 with build 19045 gives true, major 10 with build 10240 gives
            // false because the second check needs major 6, major 6 with build 9600 gives true,
            // and major 6 with build 9200 gives false.
            int winMajor = GetWindowsVersionMajor();
            int winBuild = GetWindowsBuildNumber();

            // Windows 10 Anniversary Update (v1607) targets Windows version 10.0.14393.0
            if (winMajor >= 10 && winBuild >= 14393)
                return true;

            // Windows 8.1 Update (v9600)
            if (winMajor == 6 && winBuild >= 9600)
                return true;

            return false;
        }

        private static int GetWindowsVersionMajor()
        {
            OperatingSystem os = Environment.OSVersion;

            // Only a reported 6.2 triggers the registry lookup. If CurrentMajorVersionNumber is
            // absent, is neither an int nor a parsable string, or the lookup throws, the method
            // falls through to OSVersion and returns 6.
            if (os.Version.Major == 6 && os.Version.Minor == 2)
            {
                // Workaround to check and return correct major version for Windows 8.1/10
                // https://msdn.microsoft.com/en-us/library/windows/desktop/ms724834(v=vs.85).aspx
                // GetVersionEx() has been deprecated in favor of VerifyVersionInfo() but requires an application manifest
                // https://msdn.microsoft.com/en-us/library/windows/desktop/ms725494(v=vs.85).aspx

                try
                {
                    string registryPath = @"Software\Microsoft\Windows NT\CurrentVersion";

                    using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(registryPath))
                    {
                        if (registryKey != null)
                        {
                            Object majorVersionValue = registryKey.GetValue("CurrentMajorVersionNumber");
                            if (majorVersionValue != null)
                            {
                                if (majorVersionValue is int)
                                {
                                    return (int)majorVersionValue;
                                }

                                if (majorVersionValue is string)
                                {
                                    int convertedVersion = 0;
                                    if (Int32.TryParse((string)majorVersionValue, out convertedVersion))
                                    {
                                        return convertedVersion;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            return os.Version.Major;
        }

        private static int GetWindowsBuildNumber()
        {
            OperatingSystem os = Environment.OSVersion;

            if (os.Version.Major == 6 && os.Version.Minor == 2)
            {
                // Workaround to check and return correct build version for Windows 8.1/10
                // https://msdn.microsoft.com/en-us/library/windows/desktop/ms724834(v=vs.85).aspx
                // GetVersionEx() has been deprecated in favor of VerifyVersionInfo() but requires an application manifest
                // https://msdn.microsoft.com/en-us/library/windows/desktop/ms725494(v=vs.85).aspx

                try
                {
                    string registryPath = @"Software\Microsoft\Windows NT\CurrentVersion";
                    // Keys are tried in this order. A string that does not parse, a value of any
                    // other type, or a missing value moves on to the next key. If neither key
                    // yields a number, OSVersion's build is returned.
                    string[] buildValueKeys = new string[] { "CurrentBuild", "CurrentBuildNumber" };

                    using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(registryPath))
                    {
                        if (registryKey != null)
                        {
                            foreach (string valueKey in buildValueKeys)
                            {
                                Object buildNumberValue = registryKey.GetValue(valueKey);
                                if (buildNumberValue != null)
                                {
                                    if (buildNumberValue is string)
                                    {
                                        int convertedVersion = 0;
                                        if (!Int32.TryParse((string)buildNumberValue, out convertedVersion))
                                        {
                                            // Try alternate build key value
                                            continue;
                                        }
                                        return convertedVersion;
                                    }

                                    if (buildNumberValue is int)
                                    {
                                        return (int)buildNumberValue;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            return os.Version.Build;
        }

        private static bool IsServerVersion()
        {
            try
            {
                using (ManagementObjectSearcher objMOS = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
                {
                    foreach (ManagementObject objManagementObject in objMOS.Get())
                    {
                        // Only the first row WMI returns is examined. Any type other than 1, such
                        // as a domain controller (2) or a server (3), counts as a server. If WMI
                        // throws or returns no rows, GetVersionEx is tried next.
                        UInt32 productType = (UInt32)objManagementObject.GetPropertyValue("ProductType");

                        return (productType != VER_NT_WORKSTATION);
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                OSVERSIONINFOEX osVersionInfo = new OSVERSIONINFOEX();
                // The size field must be set before the call so the native side knows which
                // structure version it is filling.
                osVersionInfo.dwOSVersionInfoSize = (uint)Marshal.SizeOf(osVersionInfo);

                if (GetVersionEx(ref osVersionInfo))
                {
                    byte productType = osVersionInfo.wProductType;

                    return (productType != VER_NT_WORKSTATION);
                }
            }
            catch (Exception)
            {
            }

            // Reached when both WMI and GetVersionEx fail, so an unknown system is treated as a
            // server.
            return true;
        }
    }
}
