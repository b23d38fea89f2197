/*
 * Sends remote calls to a separate helper process over a named pipe and reads their results back.
 * The constructor creates a one-off session token and builds the instance pipe and ready-event
 * names from it. It then starts the helper, either directly or by asking a loader pipe to start
 * it, waits for the ready signal and connects. Each call follows the same order: Header (through
 * CallMethod, GetProperty or SetProperty), then Send for each argument, then ExecuteRemote, then
 * Receive for each returned value. The send buffer and the read position are shared by every call
 * on one instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace TORMENEX.easyPDF.PDFProcessor
{
    /// <summary>
    /// Pipe client to the engine's processor helper, framed and encoded as in the sibling
    /// libraries: loader request byte 'R', helper executable bepproc.exe.
    /// </summary>
    internal sealed class IPC : IDisposable
    {
        /// <summary>
        /// These function codes go out as the first int of every request header. A reply whose
        /// first uint is not FuncReturn makes ExecuteRemote throw.
        /// </summary>
        const uint FuncCallMethod = 0xCAFEBABE;
        const uint FuncSetProperty = 0xFACE00F0;
        const uint FuncGetProperty = 0xFACE11F1;
        const uint FuncReturn = 0x000FADED;

        /// <summary>
        /// Only the loader path uses these two values: the loader pipe is reached by this name, and
        /// the request starts with this byte.
        /// </summary>
        const string LoaderPipeName = "80561910-CE52-4A37-A6A0-64FD34F09586";
        const byte LoaderRequest = (byte)'R';   // processor
        const string HelperExe = "bepproc.exe";
        /// <summary>
        /// Floor, in milliseconds, for each of the three waits in the constructor, even after the
        /// launch budget is used up.
        /// </summary>
        const int MinTimeout = 50; //50ms

        NamedPipeClientStream pipe;
        /// <summary>
        /// sendBuff holds one request until ExecuteRemote sends it; receivedBuff and receivedOffset
        /// hold the last reply, which Receive reads forward in order.
        /// </summary>
        List<byte> sendBuff = new List<byte>();
        byte[] receivedBuff;
        int receivedOffset;

        public IPC(int launchTimeout, bool forceUseLoader)
        {
            // One start time is shared by the loader connect, the event wait and the pipe connect,
            // so together they draw on a single LaunchTimeout budget.
            int tStart = Environment.TickCount;
            // A Guid string is 36 characters, which the loader request below relies on;
            // upper-casing keeps the pipe and event names in one form.
            string sessionToken = Guid.NewGuid().ToString().ToUpper();
            string instancePipeName = "TormenexEpPipe_" + sessionToken;
            string instanceLoadedEventName = "Global\\TormenexEpReady_" + sessionToken;

            // The pipe is only created here; it is connected at the end, once the helper has been
            // started and given its chance to signal.
            pipe = new NamedPipeClientStream(".", instancePipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);

            // The event must exist before the helper starts, so its signal is not missed.
            using (EventWaitHandle initEvent = new EventWaitHandle(false, EventResetMode.ManualReset, instanceLoadedEventName))
            {
                // Install folder lookup: the 64-bit registry value first, then the plain value,
                // then a fixed default folder.
                string programPath = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\TORMENEX Technologies\\easyPDF 8", "ProgramPath64", string.Empty);
                if (String.IsNullOrEmpty(programPath))
                    programPath = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\TORMENEX Technologies\\easyPDF 8", "ProgramPath", string.Empty);
                if (String.IsNullOrEmpty(programPath))
                    programPath = "c:\\Program Files\\Common Files\\TORMENEX Technologies\\easyPDF 8\\";

                if (forceUseLoader)
                {
                    // Request layout is 1 + 36 = 37 bytes: the 'R' byte followed by the token's
                    // characters as single bytes, which works because a Guid string is all ASCII.
                    byte[] request = new byte[37];
                    request[0] = LoaderRequest;
                    for (int e = 0; e < 36; e++)
                        request[e + 1] = (byte)sessionToken[e];
                    using (NamedPipeClientStream loaderPipe = new NamedPipeClientStream(".", LoaderPipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation))
                    {
                        // The loader receives only the token, not the pipe or event names, and its
                        // pipe is closed as soon as the request is written.
                        loaderPipe.Connect(Remaining(launchTimeout, tStart));
                        loaderPipe.Write(request, 0, request.Length);
                    }
                }
                else
                {
                    using (Process p = new Process())
                    {
                        // The helper runs hidden and takes the pipe name and the event name as two
                        // space-separated arguments. Disposing the Process object does not end the
                        // helper.
                        p.StartInfo.CreateNoWindow = true;
                        p.StartInfo.UseShellExecute = false;
                        p.StartInfo.FileName = Path.Combine(programPath, HelperExe);
                        p.StartInfo.Arguments = instancePipeName + " " + instanceLoadedEventName;
                        p.Start();
                    }
                }
                initEvent.WaitOne(Remaining(launchTimeout, tStart));
            }
            // NamedPipeClientStream.Connect throws TimeoutException if the helper's pipe cannot be
            // reached in the time left.
            pipe.Connect(Remaining(launchTimeout, tStart));
        }

        /// <summary>
        /// Example: with a budget of 60000 and 1000 ms gone, this returns 59000; with 59980 ms
        /// gone, 60000 is not above 60030, so it returns 50.
        /// </summary>
        static int Remaining(int launchTimeout, int tStart)
        {
            int duration = Environment.TickCount - tStart;
            return (launchTimeout > duration + MinTimeout) ? (launchTimeout - duration) : MinTimeout;
        }

        public void Dispose()
        {
            pipe.Dispose();
        }

        /// <summary>
        /// Clearing the buffer first means any arguments sent before this header are dropped.
        /// </summary>
        void Header(uint function, int ifaceId, int memberId)
        {
            sendBuff.Clear();
            Send(unchecked((int)function));
            Send(ifaceId);
            Send(memberId);
        }

        public void CallMethod(int ifaceId, int methodId) { Header(FuncCallMethod, ifaceId, methodId); }
        public void GetProperty(int ifaceId, int propertyId) { Header(FuncGetProperty, ifaceId, propertyId); }
        public void SetProperty(int ifaceId, int propertyId) { Header(FuncSetProperty, ifaceId, propertyId); }

        /// <summary>
        /// Unlisted codes get "Unknown error", but the exception still carries the raw code.
        /// </summary>
        static string ErrorCodeToMessage(prcResult errorCode)
        {
            switch (errorCode)
            {
                case prcResult.PRC_R_INTERNAL: return "Internal error";
                case prcResult.PRC_R_INVALID_PARAM: return "Invalid parameter(s)";
                case prcResult.PRC_R_INVALID_PDF: return "Invalid PDF file format";
                case prcResult.PRC_R_UNSUPPORTED_PDF_VERISON: return "Unsupported PDF version";
                case prcResult.PRC_R_INFILE_OPEN_FAILED: return "Unable to open input file";
                case prcResult.PRC_R_OUTFILE_OPEN_FAILED: return "Unable to open output file";
                case prcResult.PRC_R_PDF_ENCRYPTED: return "PDF file is encrypted";
                case prcResult.PRC_R_INVALID_PASSWORD: return "Invalid password";
                case prcResult.PRC_R_OWNER_PASSWORD_REQUIRED: return "Owner password is required";
                case prcResult.PRC_R_SETUP_INVALID: return "This product is not setup correctly";
                case prcResult.PRC_R_USER_CANCELED: return "Operation canceled by user";
                case prcResult.PRC_R_LICENSE_INVALID: return "Invalid license";
                case prcResult.PRC_R_LICENSE_EXPIRED: return "License expired";
                case prcResult.PRC_R_FEATURE_NOT_ENABLED: return "This feature is not enabled with supplied license";
                default: return "Unknown error";
            }
        }

        /// <summary>
        /// 4-byte little-endian length and payload each way; the reply starts with FuncReturn and
        /// the result code.
        /// </summary>
        public void ExecuteRemote()
        {
            // The request goes out as a length prefix followed by the payload, and the buffer is
            // then emptied for the next call.
            byte[] payload = sendBuff.ToArray();
            byte[] quad = BitConverter.GetBytes(payload.Length);
            pipe.Write(quad, 0, 4);
            pipe.Write(payload, 0, payload.Length);
            sendBuff.Clear();

            int got = 0;
            // A short read of the length prefix is retried; end of stream throws.
            while (got < 4)
            {
                int n = pipe.Read(quad, got, 4 - got);
                if (n <= 0) throw new PDFProcessorException("Communication error", prcResult.PRC_R_INTERNAL);
                got += n;
            }
            // The reply buffer is sized from the prefix, so each call replaces the previous reply.
            receivedBuff = new byte[BitConverter.ToInt32(quad, 0)];
            for (got = 0; got < receivedBuff.Length; )
            {
                int n = pipe.Read(receivedBuff, got, receivedBuff.Length - got);
                if (n <= 0) break;
                got += n;
            }
            receivedOffset = 0;

            // After these two reads the offset is 8, so a caller's Receive calls start at the
            // first returned value.
            uint returned;
            Receive(out returned);
            if (returned != FuncReturn)
                throw new PDFProcessorException("Communication error", prcResult.PRC_R_INTERNAL);
            int result;
            Receive(out result);
            if (result != 0)
                throw new PDFProcessorException(ErrorCodeToMessage((prcResult)result), (prcResult)result);
        }

        /// <summary>
        /// Arguments are untagged and stored by position: int, uint and the color values take 4
        /// bytes, double takes 8 and bool takes 1, so the order of Send calls is the wire format.
        /// </summary>
        public void Send(int value) { sendBuff.AddRange(BitConverter.GetBytes(value)); }
        public void Send(uint value) { sendBuff.AddRange(BitConverter.GetBytes(value)); }
        public void Send(bool value) { sendBuff.Add((byte)(value ? 1 : 0)); }
        public void Send(double value) { sendBuff.AddRange(BitConverter.GetBytes(value)); }
        /// <summary>
        /// A string is sent as its char count followed by UTF-16LE bytes with no terminator. For
        /// "abc" that is the int 3 and then 6 bytes. A null string throws here.
        /// </summary>
        public void Send(string value)
        {
            Send(value.Length);
            sendBuff.AddRange(Encoding.Unicode.GetBytes(value));
        }

        /// <summary>
        /// Each Receive reads at the current offset and moves past it; reading beyond the reply
        /// makes BitConverter throw.
        /// </summary>
        public void Receive(out int value)
        {
            value = BitConverter.ToInt32(receivedBuff, receivedOffset);
            receivedOffset += 4;
        }

        public void Receive(out uint value)
        {
            value = BitConverter.ToUInt32(receivedBuff, receivedOffset);
            receivedOffset += 4;
        }

        public void Receive(out bool value)
        {
            value = BitConverter.ToBoolean(receivedBuff, receivedOffset);
            receivedOffset++;
        }
    }
}
