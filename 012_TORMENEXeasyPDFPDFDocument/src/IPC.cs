/*
 * Starts a separate helper process for one session and carries remote calls to it over a named
 * pipe. The constructor builds a unique session token and uses it in both the pipe name and the
 * ready-event name. It then launches the helper in one of three ways: through the loader service's
 * pipe, through CreateProcessAsUser under given credentials, or directly with Process.Start. After
 * that it waits for the ready event and connects. Each call follows a strict order: CallMethod,
 * GetProperty or SetProperty writes a header, Send overloads append arguments, ExecuteRemote
 * exchanges one length-prefixed frame and checks the status, and Receive overloads read the
 * returned values in the exact order the helper wrote them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Pipes;
using System.IO;
using System.Diagnostics;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Threading;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Security;

namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// An instance carries one call at a time, because the request buffer, reply buffer and read
    /// cursor are instance fields reused by every call.
    /// </summary>
    internal sealed class IPC : IDisposable
    {
        /// <summary>
        /// The first four bytes of every request carry one of these values, which selects the kind
        /// of request the helper runs.
        /// </summary>
        const uint FuncCallMethod = 0xCAFEBABE; //-- (3405691582)
        const uint FuncSetProperty = 0xFACE00F0; //-- (4207804656)
        const uint FuncGetProperty = 0xFACE11F1; //-- (4207809009)
        const uint FuncQuit = 0x000EFFFF; //-- (983039)
        const uint FuncEventReturn = 0x0001DEED; //-- (122605)

        /// <summary>
        /// Written before a NameOrIndex argument so the reader knows whether a string or an int
        /// follows.
        /// </summary>
        const uint NameOrIndex_Name = 0x00001E5B; //-- (7771)
        const uint NameOrIndex_Index = 0x00001E5C; //-- (7772)

        /// <summary>
        /// ExecuteRemote accepts a reply only if its first four bytes hold this value.
        /// </summary>
        const uint FuncReturn = 0x000FADED; //-- (1027565)


        #region DLL Resources

        #region Logon & Impersonate Definitio

        /// <summary>
        /// Two overloads exist: this one takes the password as a plain string with default ANSI
        /// marshalling, and the next takes an IntPtr to the unmanaged Unicode copy of a
        /// SecureString, with CharSet.Unicode so the wide entry point is used.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public extern static bool LogonUserEx(string lpszUsername,
            string lpszDomain,
            string lpszPassword,
            int dwLogonType,
            int dwLogonProvider,
            out IntPtr phToken,
            IntPtr ppLogonSid,
            IntPtr ppProfileBuffer,
            IntPtr pdwProfileLength,
            IntPtr pQuotaLimits);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public extern static bool LogonUserEx(string lpszUsername,
            string lpszDomain,
            IntPtr lpszPassword,
            int dwLogonType,
            int dwLogonProvider,
            out IntPtr phToken,
            IntPtr ppLogonSid,
            IntPtr ppProfileBuffer,
            IntPtr pdwProfileLength,
            IntPtr pQuotaLimits);

        /// <summary>
        /// Puts the logged-on token on the current thread until RevertToSelf is called.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool ImpersonateLoggedOnUser(IntPtr hToken);
        #endregion

        #region CreateProcessAsUser Definitions
        /// <summary>
        /// The field order and types must match the native STARTUPINFO layout, because cb is set
        /// from the marshalled size of this struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct STARTUPINFO
        {
            public int cb;
            public String lpReserved;
            public String lpDesktop;
            public String lpTitle;
            public int dwX;
            public int dwY;
            public int dwXSize;
            public int dwYSize;
            public int dwXCountChars;
            public int dwYCountChars;
            public int dwFillAttribute;
            public int dwFlags;
            public short wShowWindow;
            public short cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        /// <summary>
        /// Receives the new process and thread handles from CreateProcessAsUser, and the caller
        /// must close both.
        /// </summary>
        internal struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public Int32 dwProcessId;
            public Int32 dwThreadId;
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool CreateProcessAsUser(
            IntPtr hToken,
            string lpApplicationName,
            string lpCommandLine,
            IntPtr lpProcessAttributes,
            IntPtr lpThreadAttributes,
            bool bInheritHandles,
            UInt32 dwCreationFlags,
            IntPtr lpEnvironment,
            string lpCurrentDirectory,
            ref STARTUPINFO lpStartupInfo,
            out PROCESS_INFORMATION lpProcessInformation);

        [DllImport("kernel32.dll", SetLastError = true)]
        public extern static bool CloseHandle(IntPtr hObject);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool RevertToSelf();

        #endregion

        #endregion

        /// <summary>
        /// Name of the loader service's pipe, which is used only when the loader route is chosen.
        /// </summary>
        const string LoaderPipeName = "80561910-CE52-4A37-A6A0-64FD34F09586";
        /// <summary>
        /// Windows service name whose status is checked before the loader pipe is used.
        /// </summary>
        const string LoaderServiceName = "bepldr8Service";
        /// <summary>
        /// Lower bound for every remaining-time budget, so even an exhausted launchTimeout still
        /// gives each wait 50 ms.
        /// </summary>
        const int MinTimeout = 50; //50ms

        /// <summary>
        /// Batch logon type and logon provider passed to LogonUserEx.
        /// </summary>
        const int LOGON32_LOGON_BATCH = 4;
        const int LOGON32_PROVIDER_WINNT50 = 3;

        /// <summary>
        /// Flag passed to CreateProcessAsUser; the environment argument is null, so the child gets
        /// the caller's environment.
        /// </summary>
        const uint CREATE_UNICODE_ENVIRONMENT = 0x00000400;

        /// <summary>
        /// launchTimeout is one total budget in milliseconds, shared by the loader connect, the
        /// ready wait and the final pipe connect. Each step gets launchTimeout minus the time
        /// already spent, but never less than MinTimeout.
        /// </summary>
        public IPC(int launchTimeout, LoaderSettings loaderSettings)
        {
            int tStart = Environment.TickCount;
            int duration = 0;

            bool noUserName = loaderSettings.UserName == null || loaderSettings.UserName.Length == 0;
            bool noPassword = loaderSettings.Password == null || loaderSettings.Password.Length == 0;
            bool noSecurePassword = loaderSettings.SecurePassword == null || loaderSettings.SecurePassword.Length == 0;
            bool noPasswordAvailable = noPassword && noSecurePassword;
            bool forceUseLoader = loaderSettings.ForceUseLoader;

            // The loader route is chosen only when ForceUseLoader is set and either the user name
            // or both password forms are missing. ForceUseLoader with full credentials launches
            // under those credentials instead, and no ForceUseLoader means a plain direct launch.
            bool useLoader = forceUseLoader && (noUserName || noPasswordAvailable);


            // The service check runs only for the loader route, and only outside session 0.
            if (useLoader && Process.GetCurrentProcess().SessionId != 0)
            {
                //--- check service running
                try
                {
                    using (ServiceController sc = new ServiceController(LoaderServiceName))
                    {
                        if (sc.Status != ServiceControllerStatus.Running)
                        {
                            throw new PDFDocumentException("Loader is not running. Please make sure the TORMENEX easyPDF SDK Loader service is running.", docResult.DOC_R_SETUP_INVALID);
                        }
                    }
                }
                catch
                {
                }
            }

            // The uppercase GUID string is 36 characters long, so every instance gets its own pipe
            // and event names and concurrent instances cannot collide.
            Guid guidSessionToken = Guid.NewGuid();
            string sessionToken = guidSessionToken.ToString().ToUpper();
            string instancePipeName = "TormenexEpPipe_" + sessionToken;
            // The Global\ prefix puts the event in the global namespace, so a helper running in
            // another session can open it by name.
            string instanceLoadedEventName = "Global\\TormenexEpReady_" + sessionToken;

            // The pipe object is created here but not connected until the helper has had its
            // chance to start.
            sandboxPipe = new NamedPipeClientStream(".", instancePipeName,
                                                PipeDirection.InOut,
                                                PipeOptions.None,
                                                TokenImpersonationLevel.Impersonation);

            // Grants the World SID Modify and Synchronize on the ready event, so a helper running
            // under another account can signal it.
            EventWaitHandleSecurity s = new EventWaitHandleSecurity();
            SecurityIdentifier identifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            NTAccount account = identifier.Translate(typeof(NTAccount)) as NTAccount;
            EventWaitHandleAccessRule rule = new EventWaitHandleAccessRule(account,
                EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize, AccessControlType.Allow);
            s.AddAccessRule(rule);

            bool created;

            // Manual-reset and initially unsignalled, so once the helper sets the event it stays
            // set for the WaitOne below.
            using (System.Threading.EventWaitHandle pdfdocInitEvent = new EventWaitHandle(false,
        EventResetMode.ManualReset, instanceLoadedEventName, out created, s))
            {
                // The install directory is taken from the 64-bit registry value first, then the
                // plain value, then a fixed default path.
                string epProgramPath = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\TORMENEX Technologies\\easyPDF 8", "ProgramPath64", string.Empty);
                if (String.IsNullOrEmpty(epProgramPath))
                {
                    epProgramPath = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\TORMENEX Technologies\\easyPDF 8", "ProgramPath", string.Empty);
                }

                if (String.IsNullOrEmpty(epProgramPath))
                {
                    //--- fall back
                    epProgramPath = "c:\\Program Files\\Common Files\\TORMENEX Technologies\\easyPDF 8\\";
                }

                IntPtr tokenHandle = IntPtr.Zero;

                if (useLoader)
                {
                    //--- launching instance thru loader for sandbox guards
                    byte[] reqFromIPC = new byte[37];

                    reqFromIPC[0] = (byte)'D';   // DOC_OP_OPENDOC
                    for (int e = 0; e < 36; e++)
                    {
                        reqFromIPC[e + 1] = (byte)sessionToken[e];
                    }

                    // Only the request is written and nothing is read back from the loader pipe.
                    // Readiness is learned from the ready event afterwards.
                    using (NamedPipeClientStream loaderPipe = new NamedPipeClientStream(".", LoaderPipeName,
                                                        PipeDirection.InOut,
                                                        PipeOptions.None,
                                                        TokenImpersonationLevel.Impersonation))
                    {

                        duration = Environment.TickCount - tStart;
                        // For example, with launchTimeout 60000 and 200 ms elapsed, the connect
                        // gets 59800 ms. With launchTimeout 100 and 80 ms elapsed, 100 is not more
                        // than 130, so the connect gets MinTimeout (50 ms).
                        int effTimeout = (launchTimeout > duration + MinTimeout) ? (launchTimeout - duration) : MinTimeout;

                        loaderPipe.Connect(effTimeout);
                        loaderPipe.Write(reqFromIPC, 0, reqFromIPC.Length);
                    }
                }
                else
                {
                    if (forceUseLoader)
                    {
                        // launch as specified user

                        //--- impersonate user                    
                        IntPtr securePassword = (loaderSettings.SecurePassword == null) ? IntPtr.Zero : Marshal.SecureStringToGlobalAllocUnicode(loaderSettings.SecurePassword);
                        // The unmanaged password copy is zeroed and freed in the finally block on
                        // every path, including failed logon or launch.
                        try
                        {
                            // Picks the overload by whether SecurePassword is null. The domain "."
                            // means the local account database.
                            bool impersonated = (loaderSettings.SecurePassword == null) ? LogonUserEx(loaderSettings.UserName,
                            ".", loaderSettings.Password, LOGON32_LOGON_BATCH, LOGON32_PROVIDER_WINNT50, out tokenHandle,
                            IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) : LogonUserEx(loaderSettings.UserName,
                            ".", securePassword, LOGON32_LOGON_BATCH, LOGON32_PROVIDER_WINNT50, out tokenHandle,
                            IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

                            if (impersonated)
                            {
                                // Nested try/finally blocks undo each step in reverse order:
                                // RevertToSelf runs inside, and the token handle is closed
                                // outside.
                                try
                                {
                                    impersonated = ImpersonateLoggedOnUser(tokenHandle);

                                    if (impersonated)
                                    {
                                        try
                                        {
                                            //--- load process as impersonated user

                                            PROCESS_INFORMATION pi = new PROCESS_INFORMATION();

                                            STARTUPINFO si = new STARTUPINFO();
                                            // cb must hold the marshalled struct size before the
                                            // call.
                                            si.cb = System.Runtime.InteropServices.Marshal.SizeOf(si);
                                            si.lpDesktop = "";

                                            String epExePath = Path.Combine(epProgramPath, "bepdoc.exe");
                                            // The command line is the quoted executable path, the
                                            // pipe name, the event name and a trailing 1. The
                                            // direct launch below passes the same names without
                                            // the trailing argument.
                                            String epCmdLine = String.Format("\"{0}\" {1} {2} 1", epExePath, instancePipeName, instanceLoadedEventName); //--- using_pdfdoc_loader


                                            // Handles are not inherited, and the new process runs
                                            // under the logged-on user's token.
                                            impersonated = CreateProcessAsUser(
                                                   tokenHandle,
                                                   epExePath,
                                                   epCmdLine,
                                                   System.IntPtr.Zero,
                                                   System.IntPtr.Zero,
                                                   false,
                                                   CREATE_UNICODE_ENVIRONMENT,
                                                   System.IntPtr.Zero,
                                                   null,
                                                   ref si,
                                                   out pi
                                                   );

                                            if (impersonated)
                                            {
                                                // Both handles are closed at once. The child keeps
                                                // running, and from here on it is reached only
                                                // through the pipe and the event.
                                                CloseHandle(pi.hProcess);
                                                CloseHandle(pi.hThread);
                                            }
                                            else
                                            {
                                                throw new PDFDocumentException("Could not launch helper process", docResult.DOC_R_INVALID_PARAM);
                                            }

                                        }
                                        finally
                                        {
                                            // Runs even if the launch throws, so the thread never
                                            // stays impersonating the user.
                                            RevertToSelf();
                                        }
                                    }
                                    else
                                    {
                                        throw new PDFDocumentException("Could not impersonate user", docResult.DOC_R_INVALID_PARAM);
                                    }
                                }
                                finally
                                {
                                    // The logon token is closed whether or not impersonation and
                                    // launch succeeded.
                                    CloseHandle(tokenHandle);
                                }
                            }
                            else
                            {
                                throw new PDFDocumentException("Could not log on user", docResult.DOC_R_INVALID_PARAM);
                            }
                        }
                        finally
                        {
                            if (securePassword != IntPtr.Zero)
                            {
                                Marshal.ZeroFreeGlobalAllocUnicode(securePassword);
                            }
                        }
                    }
                    else
                    {
                        //--- launching process
                        using (Process p = new Process())
                        {
                            p.StartInfo.CreateNoWindow = true;
                            // UseShellExecute must be false for CreateNoWindow to apply. Disposing
                            // the Process object releases only its handle and leaves the child
                            // running.
                            p.StartInfo.UseShellExecute = false;
                            p.StartInfo.FileName = System.IO.Path.Combine(epProgramPath, "bepdoc.exe");
                            p.StartInfo.Arguments = instancePipeName + " " + instanceLoadedEventName;

                            p.Start();
                        }
                    }
                }

                duration = Environment.TickCount - tStart;
                int waitTimeout = (launchTimeout > duration + MinTimeout) ? (launchTimeout - duration) : MinTimeout;

                // Whether or not the event was set in time, the pipe connect below still runs with
                // its own remaining budget.
                pdfdocInitEvent.WaitOne(waitTimeout);

            };

            duration = Environment.TickCount - tStart;
            int pipeTimeout = (launchTimeout > duration + MinTimeout) ? (launchTimeout - duration) : MinTimeout;

            // NamedPipeClientStream.Connect throws TimeoutException if the helper's pipe is not
            // available within pipeTimeout.
            sandboxPipe.Connect(pipeTimeout);

            //--- pipe connected

            sendBuff = new List<byte>();

        }

        /// <summary>
        /// No finalizer is declared, and disposing only closes the pipe without sending a quit
        /// request.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (sandboxPipe != null)
                {
                    sandboxPipe.Dispose();
                }
            }
        }

        /// <summary>
        /// A frame is a 4-byte length in BitConverter byte order followed by that many bytes, and
        /// the reply uses the same format. For example, a header plus one int argument is sent as
        /// length 16 followed by 16 bytes. The quad array is reused to receive the reply length.
        /// </summary>
        byte[] TransactRaw(byte[] sendRaw)
        {
            int sendLen = sendRaw.Length;
            byte[] quad = BitConverter.GetBytes(sendLen);

            sandboxPipe.Write(quad, 0, quad.Length);
            sandboxPipe.Write(sendRaw, 0, sendRaw.Length);


            //--- get reply
            int lengthRead = 0;
            // Pipe reads may return fewer bytes than asked for, so the loop keeps reading until
            // all four length bytes arrive. A return of 0 or less means the pipe has ended.
            while (lengthRead < quad.Length)
            {
                int bytesRead = sandboxPipe.Read(quad, lengthRead, quad.Length - lengthRead);
                if (bytesRead <= 0)
                {
                    throw new PDFDocumentException("Communication error", docResult.DOC_R_INTERNAL);
                }
                lengthRead += bytesRead;
            }

            sendLen = BitConverter.ToInt32(quad, 0);
            byte[] byteReceived = new byte[sendLen];

            int totalRead = 0;
            // The body is read in pieces until sendLen bytes have arrived or the pipe returns no
            // data.
            while (totalRead < sendLen)
            {
                int bytesRead = sandboxPipe.Read(byteReceived, totalRead, sendLen - totalRead);
                if (bytesRead <= 0)
                {
                    break;
                }
                totalRead += bytesRead;
            }

            // The request buffer is emptied after each exchange, so the next call starts from a
            // fresh header.
            sendBuff.Clear();

            return byteReceived;
        }

        /// <summary>
        /// The header is 12 bytes: the request kind, the interface id and the member id, 4 bytes
        /// each. Clearing first drops anything left over from an earlier call.
        /// </summary>
        void SendCallHeader(uint function, int ifaceId, int memberId)
        {
            sendBuff.Clear();

            byte[] quad = BitConverter.GetBytes(function);
            sendBuff.AddRange(quad);

            quad = BitConverter.GetBytes(ifaceId);
            sendBuff.AddRange(quad);

            quad = BitConverter.GetBytes(memberId);
            sendBuff.AddRange(quad);
        }

        public void CallMethod(int ifaceId, int methodId)
        {
            SendCallHeader(FuncCallMethod, ifaceId, methodId);
        }

        public void GetProperty(int ifaceId, int propertyId)
        {
            SendCallHeader(FuncGetProperty, ifaceId, propertyId);
        }

        public void SetProperty(int ifaceId, int propertyId)
        {
            SendCallHeader(FuncSetProperty, ifaceId, propertyId);
        }

        /// <summary>
        /// Maps a status code to a message. Any code not listed gets "Unknown error".
        /// </summary>
        public static string ErrorCodeToMessage(docResult errorCode)
        {
            switch (errorCode) {
                case docResult.DOC_R_UNKNOWN:
                    return "Unknown error";
                case docResult.DOC_R_INTERNAL:
                    return "Internal error";
                case docResult.DOC_R_INVALID_PARAM:
                    return "Invalid parameter(s)";
                case docResult.DOC_R_INVALID_PDF:
                    return "Invalid PDF file format";
                case docResult.DOC_R_UNSUPPORTED_PDF_VERISON:
                    return "Unsupported PDF version";
                case docResult.DOC_R_INFILE_OPEN_FAILED:
                    return "Unable to open input file";
                case docResult.DOC_R_OUTFILE_OPEN_FAILED:
                    return "Unable to open output file";
                case docResult.DOC_R_PDF_ENCRYPTED:
                    return "PDF file is encrypted";
                case docResult.DOC_R_INVALID_PASSWORD:
                    return "Invalid password";
                case docResult.DOC_R_OWNER_PASSWORD_REQUIRED:
                    return "Owner password is required";
                case docResult.DOC_R_SETUP_INVALID:
                    return "This product is not setup correctly";
                case docResult.DOC_R_USER_CANCELED:
                    return "Operation canceled by user";
                case docResult.DOC_R_LICENSE_INVALID:
                    return "Invalid license";
                case docResult.DOC_R_LICENSE_EXPIRED:
                    return "License expired";
                case docResult.DOC_R_FEATURE_NOT_ENABLED:
                    return "This feature is not enabled with supplied license";
                case docResult.DOC_R_XMLLITE_MISSING:
                    return "Microsoft XmlLite is required but is not available";
                default:
                    return "Unknown error";
            }

        }

        /// <summary>
        /// The reply starts with FuncReturn and then a 4-byte status, where 0 means success.
        /// Returned values begin at offset 8 and are read afterwards with Receive. A nonzero status
        /// throws with that code, and any other first word throws a communication error.
        /// </summary>
        public void ExecuteRemote()
        {
            receivedBuff = TransactRaw(sendBuff.ToArray());

            uint returned = BitConverter.ToUInt32(receivedBuff, 0);
            receivedOffset = 4;

            if (returned == FuncReturn)
            {
                uint result;
                Receive(out result);
                if (result != 0)
                {
                    throw new PDFDocumentException(ErrorCodeToMessage((docResult)result), (docResult)result);
                }

                return;
            }

            throw new PDFDocumentException("Communication error", docResult.DOC_R_INTERNAL);
        }

        /// <summary>
        /// A quit request has both ids set to zero and no arguments, and its reply is checked like
        /// any other.
        /// </summary>
        public void ExecuteQuit()
        {
            SendCallHeader(FuncQuit, 0, 0);
            ExecuteRemote();
        }

        /// <summary>
        /// Scalars are appended in BitConverter byte order: int and uint take 4 bytes, double takes
        /// 8 bytes, and bool takes one byte holding 1 or 0.
        /// </summary>
        public void Send(int value)
        {
            byte[] quad = BitConverter.GetBytes(value);
            sendBuff.AddRange(quad);
        }

        public void Send(UInt32 value)
        {
            byte[] quad = BitConverter.GetBytes(value);
            sendBuff.AddRange(quad);
        }

        public void Send(bool value)
        {
            sendBuff.Add((byte)(value ? 1 : 0));
        }

        public void Send(double value)
        {
            byte[] quad = BitConverter.GetBytes(value);
            sendBuff.AddRange(quad);
        }

        /// <summary>
        /// A string is written as its length in UTF-16 code units followed by 2 bytes per unit,
        /// with no terminator. For example, "ab" becomes the int 2 followed by 61 00 62 00. value
        /// must not be null, because value.Length is read first.
        /// </summary>
        public void Send(string value)
        {
            Send(value.Length);
            byte[] stringBytes = Encoding.Unicode.GetBytes(value);
            sendBuff.AddRange(stringBytes);
        }

        /// <summary>
        /// The array count comes first, then each string in its own length-prefixed form.
        /// </summary>
        public void Send(string[] values)
        {
            Send(values.Length);

            foreach(string value in values)
            {
                Send(value);
            }
        }

        /// <summary>
        /// Writes the length, then the raw bytes; an empty array sends only the length 0.
        /// </summary>
        public void Send(byte[] value)
        {
            Send(value.Length);
            if (value.Length > 0)
            {
                sendBuff.AddRange(value);
            }
        }

        public void Send(byte[][] values)
        {
            Send(values.Length);

            foreach (byte[] value in values)
            {
                Send(value);
            }
        }

        /// <summary>
        /// A value without a name, including one whose index is -1, is sent as an index.
        /// </summary>
        public void Send(NameOrIndex value)
        {
            if (value.HasName) {
                Send(NameOrIndex_Name);
                Send(value.Name);
            } else {
                Send(NameOrIndex_Index);
                Send(value.Index);
            }
        }

        /// <summary>
        /// Each Receive reads from receivedOffset and advances it by the size Send used for that
        /// type, so reads must mirror the helper's write order exactly.
        /// </summary>
        public void Receive(out int value)
        {
            value = BitConverter.ToInt32(receivedBuff, receivedOffset);
            receivedOffset += 4;
        }

        public void Receive(out UInt32 value)
        {
            value = BitConverter.ToUInt32(receivedBuff, receivedOffset);
            receivedOffset += 4;
        }

        /// <summary>
        /// BitConverter.ToBoolean treats any nonzero byte as true, and the cursor moves one byte.
        /// </summary>
        public void Receive(out bool value)
        {
            value = BitConverter.ToBoolean(receivedBuff, receivedOffset);
            receivedOffset++;
        }

        public void Receive(out double value)
        {
            value = BitConverter.ToDouble(receivedBuff, receivedOffset);
            receivedOffset += 8;
        }

        /// <summary>
        /// The prefix counts characters, so the byte count is twice that number; a prefix of 3
        /// reads 6 bytes. A prefix of 0 or less yields an empty string and consumes only the 4-byte
        /// prefix.
        /// </summary>
        public void Receive(out string value)
        {
            int strLen;
            Receive(out strLen);

            if (strLen > 0)
            {
                int byteCount = strLen * 2;
                value = Encoding.Unicode.GetString(receivedBuff, receivedOffset, byteCount);
                receivedOffset += byteCount;
            }
            else
            {
                value = String.Empty;
            }
        }

        /// <summary>
        /// A zero length yields an empty array and copies nothing.
        /// </summary>
        public void Receive(out byte[] value)
        {
            int byteLen;
            Receive(out byteLen);

            value = new byte[byteLen];

            if (byteLen > 0)
            {
                Buffer.BlockCopy(receivedBuff, receivedOffset, value, 0, byteLen);
                receivedOffset += byteLen;
            }
        }

        /// <summary>
        /// sandboxPipe is connected by the constructor. sendBuff collects the current request,
        /// receivedBuff holds the last reply, and receivedOffset is its read cursor, which
        /// ExecuteRemote resets.
        /// </summary>
        NamedPipeClientStream sandboxPipe;
        List<byte> sendBuff;
        byte[] receivedBuff;
        int receivedOffset;
    }
}
