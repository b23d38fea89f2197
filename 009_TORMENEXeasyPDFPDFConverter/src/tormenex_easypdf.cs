/*
 * Runs an out-of-process converter and talks to it over a named pipe using length-prefixed binary
 * frames. PDFConverter creates one IPC object on first remote use. That IPC either starts the
 * converter executable itself or asks a loader pipe to start it, then connects to a pipe named
 * with a fresh GUID. PDFConverter, PDF2Image and PDFConverterMonitor share that IPC and address
 * remote objects by fixed numeric ids: each member writes a call header and its arguments, runs
 * ExecuteRemote, then reads any result with Receive. While a call is pending, the remote side can
 * call back into PDFConverterMonitor, and a non-zero remote status surfaces as a
 * PDFConverterException carrying a cnvResult.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.IO.Pipes;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Text;

namespace TORMENEX.easyPDF.PDFConverter
{

    /// <summary>
    /// Holds one pipe connection, one outgoing buffer and the last reply with its read cursor, all
    /// shared by every caller. A request must be built, executed and fully read before the next one
    /// starts, or the buffers mix.
    /// </summary>
    internal sealed class IPC : IDisposable
    {
        /// <summary>
        /// Request codes written as the first uint of each outgoing message. FuncEventReturn
        /// answers a callback, and FuncReturn is the code the remote side puts first in its final
        /// reply.
        /// </summary>
        const uint FuncCallMethod = 0xCAFEBABE;
        const uint FuncSetProperty = 0xFACE00F0;
        const uint FuncGetProperty = 0xFACE11F1;
        const uint FuncQuit = 0xEFFFF;
        const uint FuncEventReturn = 0x1DEED;
        const uint FuncReturn = 0xFADED;
        
        /// <summary>
        /// Codes the remote side may put first in a reply instead of FuncReturn, asking this
        /// process to run a monitor event before the call finishes.
        /// </summary>
        const uint CallbackInit = 0xDECADE01;
        const uint CallbackPageStart = 0xDECADE02;
        const uint CallbackEnd = 0xDECADE03;
        
        /// <summary>
        /// Fixed pipe name of the loader, used only when ForceUseLoader is set.
        /// </summary>
        const string LoaderPipeName = "80561910-CE52-4A37-A6A0-64FD34F09586";
        const string LoaderServiceName = "bepldr8Service";

        /// <summary>
        /// Lower bound in milliseconds for each pipe connect timeout, so a late connect still gets
        /// a short wait instead of zero or a negative value.
        /// </summary>
        const int MinTimeout = 50;


        /// <summary>
        /// Connection to the converter process; every frame in both directions goes through it.
        /// </summary>
        private NamedPipeClientStream sandboxPipe;
        /// <summary>
        /// Request being assembled. SendCallHeader clears it at the start of a call, and
        /// TransactRaw clears it after each round trip.
        /// </summary>
        private System.Collections.Generic.List<byte> sendBuff;
        /// <summary>
        /// Payload of the most recent reply, kept so that Receive calls made after ExecuteRemote
        /// can read the results.
        /// </summary>
        private byte[] receivedBuff;
        /// <summary>
        /// Read cursor into receivedBuff; each Receive advances it by the size of the value it
        /// decodes.
        /// </summary>
        private int receivedOffset;
        /// <summary>
        /// Set by the PDFConverterMonitor constructor. While it is null, every callback is answered
        /// with 0.
        /// </summary>
        internal PDFConverterMonitor converterMonitor;

        /// <summary>
        /// Launches or requests the converter, then connects to its pipe. The whole sequence shares
        /// one launchTimeout budget in milliseconds, measured from startTime.
        /// </summary>
        public IPC(int launchTimeout, LoaderSettings loaderSettings)
        {
            int startTime = System.Environment.TickCount; 
            int elapsedTime = 0;
            
            bool bUseLoader = loaderSettings.ForceUseLoader;
            
            


            // A new GUID per instance gives each connection its own pipe and event names.
            Guid sandboxPipeGUID = Guid.NewGuid();

            // Upper-case 36-character form of the GUID, used in the pipe name, the event name and
            // the loader packet.
            string sandboxPipeGUIDStr = sandboxPipeGUID.ToString().ToUpper();
            string sandboxPipeName = "TormenexEpPipe_" + sandboxPipeGUIDStr;
            // The Global\ prefix places the event in the global kernel namespace. This code only
            // passes the name to the child as an argument.
            string sandboxReadyEventName = "Global\\TormenexEpReady_" + sandboxPipeGUIDStr;

            // Created but not connected yet. The Impersonation level lets the server side act
            // under this client's identity.
            this.sandboxPipe = new NamedPipeClientStream(".", sandboxPipeName, PipeDirection.InOut,
                PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Impersonation);

            //get installation directory

            String tormenexCommonDir = "c:\\Program Files\\Common Files\\TORMENEX Technologies\\easyPDF 8\\";
            
            if (bUseLoader)
            {
                //generate packet format
                //[C],[pipe GUID]
                byte[] loaderSendBuff = new byte[37];
                // The packet is 37 bytes: the 'C' byte followed by the 36 GUID characters, one
                // byte each. Only the GUID is sent, not the prefixed pipe name.
                loaderSendBuff[0] = (byte) 'C'; 
                for (int i = 0; i < 36; i++) loaderSendBuff[i + 1] = (byte) sandboxPipeGUIDStr[i];
                using (NamedPipeClientStream loaderPipe = new NamedPipeClientStream(".",
                    LoaderPipeName, PipeDirection.InOut,
                    PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Impersonation))
                {
                    // Time already spent is subtracted from the budget. With launchTimeout 60000
                    // and 120 ms elapsed, timeoutRemaining is 59880; once 50 ms or less would
                    // remain, it is 50.
                    elapsedTime = System.Environment.TickCount - startTime;
                    int timeoutRemaining = (launchTimeout > elapsedTime + IPC.MinTimeout) ? (launchTimeout - elapsedTime) : IPC.MinTimeout;
                    loaderPipe.Connect(timeoutRemaining);
                    // The loader pipe is disposed right after this write, so no reply from the
                    // loader is read.
                    loaderPipe.Write(loaderSendBuff, 0, loaderSendBuff.Length);
                }
            }
            else
            {
                Process proc;
                using (proc = new Process())
                {
                    // No window and no shell; the executable is started directly from the fixed
                    // installation directory.
                    proc.StartInfo.CreateNoWindow = true;
                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.FileName = Path.Combine(tormenexCommonDir, "bepconv.exe");
                    // The child receives the pipe name it must serve and the ready event name,
                    // separated by a space.
                    proc.StartInfo.Arguments = sandboxPipeName + " " + sandboxReadyEventName;
                    // Disposing the Process object at the end of the using block only releases the
                    // handle; the started process keeps running.
                    proc.Start();
                }
            }


            // The remaining budget is recomputed after either launch path, with the same 50 ms
            // floor, so the sandbox connect stays within the original timeout.
            elapsedTime = System.Environment.TickCount - startTime;
            Int32 timeoutRemain = (launchTimeout > elapsedTime + IPC.MinTimeout) ? (launchTimeout - elapsedTime) : IPC.MinTimeout;
            // Connect waits for the launched process to create the pipe. If the pipe does not
            // appear in time, Connect throws and the constructor fails.
            this.sandboxPipe.Connect(timeoutRemain);
            // The send buffer exists only after a successful connect.
            this.sendBuff = new System.Collections.Generic.List<byte>();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the pipe only when disposing is true. The class declares no finalizer, and
        /// Dispose() is the only caller.
        /// </summary>
        private void Dispose(bool disposing)
        { 
            if (disposing)
            {
                if (this.sandboxPipe != null)
                {
                    this.sandboxPipe.Dispose();
                }
            }
        }


        
        /// <summary>
        /// One round trip: writes a frame of a 4-byte length in machine byte order followed by
        /// sendRaw, then reads a reply framed the same way. For example, the 12-byte quit header
        /// goes out as 16 bytes in total.
        /// </summary>
        private byte[] TransactRaw(byte[] sendRaw)
        {
            int buffSize = sendRaw.Length;

            byte[] sizeBits = BitConverter.GetBytes(buffSize);
            this.sandboxPipe.Write(sizeBits, 0, sizeBits.Length);
            this.sandboxPipe.Write(sendRaw, 0, sendRaw.Length);


            // The length buffer is reused for the reply size. Each part is read in a loop
            // until all of its bytes have arrived, so a frame may come in several pieces.
            ReadFull(sizeBits, sizeBits.Length);
            buffSize = BitConverter.ToInt32(sizeBits, 0);

            byte[] receivedBuff = new byte[buffSize];

            ReadFull(receivedBuff, buffSize);



            // Clearing here means anything appended after this call, such as a callback answer,
            // starts a new request.
            this.sendBuff.Clear();

            return receivedBuff;
        }

        /// <summary>
        /// Fills exactly count bytes. A read of zero means the pipe was closed, which becomes a
        /// PDFConverterException with CNV_R_INTERNAL.
        /// </summary>
        private void ReadFull(byte[] buffer, int count)
        {
            int offset = 0;
            while (offset < count)
            {
                int read = this.sandboxPipe.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    throw new PDFConverterException("Communication error", cnvResult.CNV_R_INTERNAL);
                }
                offset += read;
            }
        }

        /// <summary>
        /// Starts a new request by discarding leftover bytes, then appends three 4-byte values:
        /// function code, target object id and member id. Send calls extend this 12-byte header
        /// with arguments.
        /// </summary>
        private void SendCallHeader(uint function, Int32 ifaceId, Int32 memberId)
        {
            this.sendBuff.Clear();

            byte[] functionBits = BitConverter.GetBytes(function);
            this.sendBuff.AddRange(functionBits);

            functionBits = BitConverter.GetBytes(ifaceId);
            this.sendBuff.AddRange(functionBits);

            functionBits = BitConverter.GetBytes(memberId);
            this.sendBuff.AddRange(functionBits);
        }
        /// <summary>
        /// CallMethod, GetProperty and SetProperty only write the header. Callers must then append
        /// arguments with Send and call ExecuteRemote.
        /// </summary>
        public void CallMethod(Int32 ifaceId, Int32 methodId)
        {
            SendCallHeader(FuncCallMethod, ifaceId, methodId);
        }

        public void GetProperty(Int32 ifaceId, Int32 propertyId)
        {
            SendCallHeader(FuncGetProperty, ifaceId, propertyId);
        }

        public void SetProperty(Int32 ifaceId, Int32 propertyId)
        {
            SendCallHeader(FuncSetProperty, ifaceId, propertyId);  
        }


        /// <summary>
        /// Maps a cnvResult to an English message for exceptions. Any value outside the listed
        /// cases falls to the default and reads as Unknown error.
        /// </summary>
        public static string ErrorCodeToMessage(cnvResult errorCode)
        {
            switch (errorCode)
            {
                case cnvResult.CNV_R_UNKNOWN:
                    return "Unknown error";
                case cnvResult.CNV_R_INTERNAL:
                    return "Internal error";
                case cnvResult.CNV_R_INVALID_PARAM:
                    return "Invalid parameter(s)";
                case cnvResult.CNV_R_INVALID_PDF:
                    return "Invalid PDF file format";
                case cnvResult.CNV_R_UNSUPPORTED_PDF_VERISON:
                    return "Unsupported PDF version";
                case cnvResult.CNV_R_INFILE_OPEN_FAILED:
                    return "Unable to open input file";
                case cnvResult.CNV_R_OUTFILE_OPEN_FAILED:
                    return "Unable to open output file";
                case cnvResult.CNV_R_PDF_ENCRYPTED:
                    return "PDF file is encrypted";
                case cnvResult.CNV_R_INVALID_PASSWORD:
                    return "Invalid password";
                case cnvResult.CNV_R_OWNER_PASSWORD_REQUIRED:
                    return "Owner password is required";
                case cnvResult.CNV_R_SETUP_INVALID:
                    return "This product is not setup correctly";
                case cnvResult.CNV_R_USER_CANCELED:
                    return "Operation canceled by user";
                case cnvResult.CNV_R_LICENSE_INVALID:
                    return "Invalid license";
                case cnvResult.CNV_R_LICENSE_EXPIRED:
                    return "License expired";
                case cnvResult.CNV_R_INIT_CONVERSION_TIMEOUT:
                    return "Operation timed out during initialization";
                case cnvResult.CNV_R_PAGE_CONVERSION_TIMEOUT:
                    return "Operation timed out during page conversion";
                case cnvResult.CNV_R_FILE_CONVERSION_TIMEOUT:
                    return "Operation timed out during file conversion";
                case cnvResult.CNV_R_PROCESS_GONE:
                    return "Process is terminated";
                case cnvResult.CNV_R_OUT_OF_MEMORY:
                    return "Not enough memory to continue";
                case cnvResult.CNV_R_FEATURE_NOT_ENABLED:
                    return "This feature is not enabled with supplied license";
                case cnvResult.CNV_R_SUCCESS:
                    return "Success";
                default:
                    return "Unknown error";
            }
        }

        /// <summary>
        /// Sends the pending request and loops until a reply starts with FuncReturn. Callback codes
        /// are handled locally, and their answer (FuncEventReturn plus the monitor's int) becomes
        /// the request sent in the next iteration.
        /// </summary>
        public void ExecuteRemote()
        {
            UInt32 transResult;

            while (true)
            {
                this.receivedBuff = TransactRaw(this.sendBuff.ToArray());

                transResult = BitConverter.ToUInt32(this.receivedBuff, 0);

                // Skips the 4-byte code so Receive starts at the first argument.
                this.receivedOffset = 4;

                if (transResult == IPC.FuncReturn)
                {
                    UInt32 remoteRetVal;
                    // The status follows the code. On success the cursor stays at 8, so a caller's
                    // next Receive reads the value that follows the status.
                    Receive(out remoteRetVal);
                    if (remoteRetVal != 0)
                    {
                        // A non-zero status is cast to cnvResult and thrown; for example,
                        // CNV_R_INVALID_PASSWORD gives the message Invalid password.
                        throw new PDFConverterException(ErrorCodeToMessage((cnvResult)remoteRetVal), (cnvResult)remoteRetVal);
                    }
                    break;
                }
                else if (transResult == IPC.CallbackInit)
                {
                    // Without a monitor, the answer is 0, which is the CNV_MON_CONTINUE_CONVERSION
                    // value; a handler returning cancel sends -1.
                    int retVal = 0;
                    if (this.converterMonitor != null)
                    {
                        retVal = (int)this.converterMonitor.FireInit();
                    }
                    // TransactRaw has already cleared sendBuff, so these two values form the whole
                    // next request.
                    Send(IPC.FuncEventReturn);
                    Send(retVal);
                    
                }
                else if (transResult == IPC.CallbackPageStart)
                {
                    int PageNumber;
                    // Read order must match what the remote side writes: page number, page count,
                    // then file name.
                    Receive(out PageNumber);
                    int PageCount;
                    Receive(out PageCount);
                    string FileName;
                    Receive(out FileName);

                    int retVal = 0;
                    if (this.converterMonitor != null)
                    {
                        retVal = (int)this.converterMonitor.FirePageStart(PageNumber, PageCount, FileName);
                    }
                    Send(IPC.FuncEventReturn);
                    Send(retVal);
                    
                }
                else if (transResult == IPC.CallbackEnd)
                {
                    int ErrCode;
                    // The end callback carries one int, handed unchanged to the monitor's OnEnd
                    // handlers.
                    Receive(out ErrCode);

                    int retVal = 0;
                    if (this.converterMonitor != null)
                    {
                        retVal = (int)this.converterMonitor.FireEnd(ErrCode);
                    }
                    Send(IPC.FuncEventReturn);
                    Send(retVal);
                    
                }                
                else
                {
                    // Any other leading code is not one this loop handles, so the call fails with
                    // CNV_R_INTERNAL.
                    throw new PDFConverterException("Communication error", cnvResult.CNV_R_INTERNAL);
                }
            }
        }

        /// <summary>
        /// Asks the remote side to quit, using a header that names object 0 and member 0 with no
        /// arguments. It still waits for FuncReturn and throws on a non-zero status.
        /// </summary>
        public void ExecuteQuit()
        {

            SendCallHeader(IPC.FuncQuit, 0, 0);
            ExecuteRemote();

            return;
        }
        

        /// <summary>
        /// Each Send appends after the header in the order the remote member expects. BitConverter
        /// writes integers as 4 bytes and doubles as 8 bytes, in machine byte order.
        /// </summary>
        public void Send(Int32 value)
        {
            byte[] tmpBits = BitConverter.GetBytes(value);
            this.sendBuff.AddRange(tmpBits);
        }
        public void Send(UInt32 value)
        {
            byte[] tmpBits = BitConverter.GetBytes(value);
            this.sendBuff.AddRange(tmpBits);
        }
        /// <summary>
        /// One byte, 1 for true and 0 for false, matching the one byte Receive(out bool) consumes.
        /// </summary>
        public void Send(bool value)
        {
            this.sendBuff.Add((value) ? (byte)1 : (byte)0);
        }
        public void Send(double value)
        {
            byte[] tmpBits = BitConverter.GetBytes(value);
            this.sendBuff.AddRange(tmpBits);
        }
        /// <summary>
        /// The length prefix counts UTF-16 code units, not bytes; "ab" is sent as 2 followed by 4
        /// bytes. The string must be non-null because its Length is read.
        /// </summary>
        public void Send(string value)
        {      
            Send(value.Length);
            byte[] tmpBits = Encoding.Unicode.GetBytes(value);
            this.sendBuff.AddRange(tmpBits);
        }
        /// <summary>
        /// Length prefix in bytes, then the bytes; an empty array sends only a 4-byte zero.
        /// </summary>
        public void Send(byte[] value)
        {
            Send(value.Length);
            if (value.Length > 0)
            {            
                this.sendBuff.AddRange(value);
            }
        }
        

        /// <summary>
        /// Values must be read in the same order and with the same types the remote side wrote
        /// them, since each Receive consumes from the shared cursor.
        /// </summary>
        public void Receive(out Int32 value)
        {
            value = BitConverter.ToInt32(this.receivedBuff, this.receivedOffset);
            this.receivedOffset += 4;
        }

        public void Receive(out UInt32 value)
        {
            value = BitConverter.ToUInt32(this.receivedBuff, this.receivedOffset);
            this.receivedOffset += 4;
        }

        public void Receive(out bool value)
        {
            // BitConverter.ToBoolean treats any non-zero byte as true.
            value = BitConverter.ToBoolean(this.receivedBuff, this.receivedOffset);
            this.receivedOffset += 1;
        }

        public void Receive(out double value)
        {
            value = BitConverter.ToDouble(this.receivedBuff, this.receivedOffset);
            this.receivedOffset += 8;
        }

        /// <summary>
        /// Mirrors Send(string): the prefix counts UTF-16 units, so the byte span is twice the
        /// prefix, and a prefix of 3 consumes 6 bytes. A prefix of zero or less yields an empty
        /// string and consumes only the prefix.
        /// </summary>
        public void Receive(out string value)
        {
            int tmpSize;
            Receive(out tmpSize);
            if (tmpSize > 0)
            {
                int tmpSize2 = tmpSize * 2;
                value = Encoding.Unicode.GetString(this.receivedBuff, this.receivedOffset, tmpSize2);
                this.receivedOffset += tmpSize2;               
            }
            else
            {
                value = "";
            }
        } 
        /// <summary>
        /// Length prefix in bytes, then the data. A prefix of zero gives an empty array and leaves
        /// the cursor just after the prefix.
        /// </summary>
        public void Receive(out byte[] value)
        {
            int tmpSize;
            Receive(out tmpSize);
            value = new byte[tmpSize];
            if (tmpSize > 0)
            {                
                Buffer.BlockCopy(this.receivedBuff, this.receivedOffset, value, 0, tmpSize);
                this.receivedOffset += tmpSize;
            }            
        }
    }


    /// <summary>
    /// Launch options read when PDFConverter first creates its IPC. The IPC constructor uses
    /// ForceUseLoader to choose between the loader pipe and starting the executable itself.
    /// </summary>
    public class LoaderSettings
    {
        public LoaderSettings()
        {
            this.ForceUseLoader = false;
            this.AutoStartLoader = false;
            this.UserName = null;
            this.SecurePassword = null;
            this.Password = null;
        }
        public bool ForceUseLoader;
        public bool AutoStartLoader;
        public String UserName;
        public System.Security.SecureString SecurePassword;
        public String Password;
    };

    /// <summary>
    /// Carries the cnvResult reported by the remote side, or CNV_R_INTERNAL for pipe failures; the
    /// parameterless form uses CNV_R_UNKNOWN.
    /// </summary>
    public class PDFConverterException : Exception
    {
        public PDFConverterException()
        {
            this.errorCode = cnvResult.CNV_R_UNKNOWN;
        }

        public PDFConverterException (String message,cnvResult a_errorCode) :base(message)
        {
            this.errorCode = a_errorCode;
        }

        public cnvResult ErrorCode { get { return this.errorCode; } }
        private cnvResult errorCode;
    }
    
    /// <summary>
    /// Builds a PDFConverter with credentials stored in its LoaderSettings.
    /// </summary>
    public class PDFConverterImpersonator
    {
        public PDFConverterImpersonator(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
            this.securePassword = null;
        }

        public PDFConverterImpersonator(string userName, System.Security.SecureString securePassword)
        {
            this.userName = userName;
            this.securePassword = securePassword;
            this.password = null;
        }
        
        /// <summary>
        /// If a SecureString was given, it is stored and the plain Password field stays null. No
        /// process starts here; launch happens on the converter's first remote call.
        /// </summary>
        public PDFConverter LaunchPDFConverter(int timeout)
        {
            PDFConverter converter = new PDFConverter();
            converter.LoaderSettings.UserName = this.userName;

            if (this.securePassword != null)
            {
                converter.LoaderSettings.SecurePassword = this.securePassword;
            }
            else
            {
                converter.LoaderSettings.Password = this.password;
            }
            converter.LaunchTimeout = timeout;

            return converter;
        }

        /// <summary>
        /// Default budget of 60000 ms, the same as PDFConverter's own default.
        /// </summary>
        public PDFConverter LaunchPDFConverter()
        {
            return LaunchPDFConverter(60000);
        }

        string userName;
        string password;
        System.Security.SecureString securePassword;
    }


    
    
    /// <summary>
    /// Builds a PDFConverter whose launch goes through the loader pipe when forceUseLoader is true.
    /// </summary>
    public class PDFConverterLoader
    {
        public PDFConverterLoader()
        {
            this.forceUseLoader = false;
        }

        public PDFConverterLoader(Boolean forceUseLoader)
        {
            this.forceUseLoader = forceUseLoader;
        }
        public PDFConverterLoader(Boolean forceUseLoader, Boolean autoStartLoader)
        {
            this.forceUseLoader = forceUseLoader;
        }

        /// <summary>
        /// Only sets fields on the new converter; the process is started lazily when the converter
        /// first needs its IPC.
        /// </summary>
        public PDFConverter LaunchPDFConverter(int timeout)
        {
            PDFConverter converter = new PDFConverter();
            converter.LoaderSettings.ForceUseLoader = this.forceUseLoader;
            converter.LoaderSettings.AutoStartLoader = false;

            converter.LaunchTimeout = timeout;

            return converter;
        }

        public PDFConverter LaunchPDFConverter()
        {
            return LaunchPDFConverter(60000);
        }

        Boolean forceUseLoader;
    }

    /// <summary>
    /// Root of the remote session with id 0. It owns the IPC and gives the same connection to the
    /// PDF2Image (id 1) and monitor (id 2) objects it creates on demand.
    /// </summary>
    public sealed class PDFConverter : IDisposable
    {        
        public PDFConverter()
        {
            this.LoaderSettings = new LoaderSettings();
            this.LaunchTimeout = 60000;
            this.id = 0;
        }
        /// <summary>
        /// Closes the pipe and clears the reference, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {   
            if (m_ipc != null)
            {
                m_ipc.Dispose();
                m_ipc = null;
            }
        }
        /// <summary>
        /// Write-only; sends the key as property 1 of object 0, and a non-zero remote status throws
        /// PDFConverterException.
        /// </summary>
        public string LicenseKey { set
        {
            this.c.SetProperty(this.id, 1);
            this.c.Send(value);
            this.c.ExecuteRemote();
        } }
        
        /// <summary>
        /// Remote method 2 of object 0, taking one string argument.
        /// </summary>
        public void Initialize(string Init)
        { 
            this.c.CallMethod(this.id, 2);
            this.c.Send(Init);
            this.c.ExecuteRemote();

            return;
        }
        
    
   
       /// <summary>
       /// The getter order is fixed (header, ExecuteRemote, then Receive) because the value follows
       /// the status in the reply.
       /// </summary>
       public Int32 LibraryVersionMajor { get {
            Int32 tmp;
            this.c.GetProperty(this.id, 3);
            this.c.ExecuteRemote();
            this.c.Receive(out tmp);
            return tmp;
        } }
        public Int32 LibraryVersionMinor { get {
            Int32 tmp;
            this.c.GetProperty(this.id, 4);
            this.c.ExecuteRemote();
            this.c.Receive(out tmp);
            return tmp;
        } }
        
        /// <summary>
        /// Creating the monitor also registers it with the IPC, so callbacks during later calls
        /// reach its events. The first access launches the converter if it is not running yet.
        /// </summary>
        public PDFConverterMonitor PDFConverterMonitor { get {
            if (this.m_PDFConverterMonitor == null) this.m_PDFConverterMonitor = new PDFConverterMonitor(this.c, 2);
            return this.m_PDFConverterMonitor;
        } }
        /// <summary>
        /// Cached wrapper for remote object 1; the first access also creates the IPC.
        /// </summary>
        public PDF2Image PDF2Image { get {
            if (this.m_PDF2Image == null) this.m_PDF2Image = new PDF2Image(this.c, 1);
            return this.m_PDF2Image;
        } }
    

        /// <summary>
        /// The first member that needs the connection launches the converter with the current
        /// LaunchTimeout and LoaderSettings, so both must be set before then.
        /// </summary>
        private IPC c { get {
            if (this.m_ipc == null)
            {
                this.m_ipc = new IPC(this.LaunchTimeout, this.LoaderSettings);
            }
            return this.m_ipc;
        } }

        private PDFConverterMonitor m_PDFConverterMonitor;
        private PDF2Image m_PDF2Image;
        
        /// <summary>
        /// Read only when the IPC is created; changes made afterwards do not affect an existing
        /// connection.
        /// </summary>
        public LoaderSettings LoaderSettings;
        /// <summary>
        /// Milliseconds allowed for launching and connecting, shared across both steps.
        /// </summary>
        public int LaunchTimeout;
    
        private IPC m_ipc;
        private Int32 id;
    }     

    /// <summary>
    /// Typed wrappers for remote object 1. Each property number is a member id the remote side must
    /// agree with, and each getter reads one value after ExecuteRemote.
    /// </summary>
    public sealed class PDF2Image
    {        
        /// <summary>
        /// Arguments go in this order: input path, output path, password, first page, last page.
        /// All three strings must be non-null for Send(string), and monitor callbacks may run
        /// inside ExecuteRemote while the conversion proceeds.
        /// </summary>
        public void Convert(string InputFileName, string OutputFileName, string Password, Int32 From, Int32 To)
        {
    	
            c.CallMethod(this.id, 1);
            c.Send(InputFileName);
            c.Send(OutputFileName);
            c.Send(Password);
            c.Send(From);
            c.Send(To);
            c.ExecuteRemote();
        }
        
        public Int32 PageConversionTimeout { get {
            Int32 tmp;
            c.GetProperty(this.id, 2);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return tmp;
        } set {			
            c.SetProperty(this.id, 2);
            c.Send(value);
            c.ExecuteRemote();
        } }
        public Int32 FileConversionTimeout { get {
            Int32 tmp;
            c.GetProperty(this.id, 3);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return tmp;
        } set {			
            c.SetProperty(this.id, 3);
            c.Send(value);
            c.ExecuteRemote();
        } }
        /// <summary>
        /// Enums travel as their Int32 value and are cast back without a range check, so the getter
        /// returns whatever number the remote side sent.
        /// </summary>
        public cnvImageFormat ImageFormat { get {
            Int32 tmp;
            c.GetProperty(this.id, 4);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return (cnvImageFormat)tmp;
        } set {			
            c.SetProperty(this.id, 4);
            c.Send((Int32)value);
            c.ExecuteRemote();
        } }
        public Int32 ImageQuality { get {
            Int32 tmp;
            c.GetProperty(this.id, 5);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return tmp;
        } set {			
            c.SetProperty(this.id, 5);
            c.Send(value);
            c.ExecuteRemote();
        } }
        public Int32 ImageResolution { get {
            Int32 tmp;
            c.GetProperty(this.id, 6);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return tmp;
        } set {			
            c.SetProperty(this.id, 6);
            c.Send(value);
            c.ExecuteRemote();
        } }
        public cnvImageColor ImageColor { get {
            Int32 tmp;
            c.GetProperty(this.id, 7);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return (cnvImageColor)tmp;
        } set {			
            c.SetProperty(this.id, 7);
            c.Send((Int32)value);
            c.ExecuteRemote();
        } }
        public Int32 MinimumPageNumberDigits { get {
            Int32 tmp;
            c.GetProperty(this.id, 8);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return tmp;
        } set {			
            c.SetProperty(this.id, 8);
            c.Send(value);
            c.ExecuteRemote();
        } }
        /// <summary>
        /// Booleans travel as one byte in each direction.
        /// </summary>
        public bool AddPageNumberForSingleFileOutput { get {
            bool tmp;
            c.GetProperty(this.id, 9);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return tmp;
        } set {			
            c.SetProperty(this.id, 9);
            c.Send(value);
            c.ExecuteRemote();
        } }
        /// <summary>
        /// Uses the length-prefixed UTF-16 form of Send and Receive.
        /// </summary>
        public string PageNumberSeparator { get {
            string tmp;
            c.GetProperty(this.id, 10);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return tmp;
        } set {			
            c.SetProperty(this.id, 10);
            c.Send(value);
            c.ExecuteRemote();
        } }
        public bool TiffMultiPage { get {
            bool tmp;
            c.GetProperty(this.id, 11);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return tmp;
        } set {			
            c.SetProperty(this.id, 11);
            c.Send(value);
            c.ExecuteRemote();
        } }
        public cnvTiffCompression TiffCompression { get {
            Int32 tmp;
            c.GetProperty(this.id, 12);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return (cnvTiffCompression)tmp;
        } set {			
            c.SetProperty(this.id, 12);
            c.Send((Int32)value);
            c.ExecuteRemote();
        } }
        public Int32 TiffResolutionX { get {
            Int32 tmp;
            c.GetProperty(this.id, 13);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return tmp;
        } set {			
            c.SetProperty(this.id, 13);
            c.Send(value);
            c.ExecuteRemote();
        } }
        public Int32 TiffResolutionY { get {
            Int32 tmp;
            c.GetProperty(this.id, 14);
            c.ExecuteRemote();
            c.Receive(out tmp);
            return tmp;
        } set {			
            c.SetProperty(this.id, 14);
            c.Send(value);
            c.ExecuteRemote();
        } }
        /// <summary>
        /// Shared with PDFConverter and the monitor, so all wrappers of one converter use one
        /// connection.
        /// </summary>
        internal IPC c;
        internal Int32 id;        
        

        /// <summary>
        /// Only PDFConverter creates this, passing its IPC and id 1.
        /// </summary>
        internal PDF2Image(IPC a_c, Int32 a_id)
        {
            this.c = a_c;
            this.id = a_id;
        }
    }

    /// <summary>
    /// Holds the handlers ExecuteRemote invokes when the remote side reports init, page start or
    /// end during a call. The cnvMonitorResponse a handler returns is sent back as the callback
    /// answer.
    /// </summary>
    public class PDFConverterMonitor
    {
    	public delegate cnvMonitorResponse OnInitEventHandler();
        public delegate cnvMonitorResponse OnPageStartEventHandler(int PageNumber, int PageCount, string FileName);
        public delegate cnvMonitorResponse OnEndEventHandler(int ErrCode);
    

        /// <summary>
        /// Adds or removes a handler without a lock. The new combined delegate is installed with
        /// CompareExchange only if the field still holds the value read; otherwise the loop retries
        /// with the newer value.
        /// </summary>
        public event OnInitEventHandler OnInit
        {
            add
            {
                OnInitEventHandler refVal, temp;
                refVal = this.OnInitMonitor;
                do
                {
                    temp = refVal;
                    OnInitEventHandler value2 = (OnInitEventHandler)Delegate.Combine(temp, value);
                    refVal = System.Threading.Interlocked.CompareExchange<OnInitEventHandler>(ref this.OnInitMonitor, value2, temp);
                } while (refVal != temp);
            }
            remove
            {
                OnInitEventHandler refVal, temp;
                refVal = this.OnInitMonitor;
                do
                {
                    temp = refVal;
                    OnInitEventHandler value2 = (OnInitEventHandler)Delegate.Remove(temp, value);
                    refVal = System.Threading.Interlocked.CompareExchange<OnInitEventHandler>(ref this.OnInitMonitor, value2, temp);
                } while (refVal != temp);
            }
        }
        /// <summary>
        /// Same compare-and-retry accessors as OnInit, applied to the page start handlers.
        /// </summary>
        public event OnPageStartEventHandler OnPageStart
        {
            add
            {
                OnPageStartEventHandler refVal, temp;
                refVal = this.OnPageStartMonitor;
                do
                {
                    temp = refVal;
                    OnPageStartEventHandler value2 = (OnPageStartEventHandler)Delegate.Combine(temp, value);
                    refVal = System.Threading.Interlocked.CompareExchange<OnPageStartEventHandler>(ref this.OnPageStartMonitor, value2, temp);
                } while (refVal != temp);
            }
            remove
            {
                OnPageStartEventHandler refVal, temp;
                refVal = this.OnPageStartMonitor;
                do
                {
                    temp = refVal;
                    OnPageStartEventHandler value2 = (OnPageStartEventHandler)Delegate.Remove(temp, value);
                    refVal = System.Threading.Interlocked.CompareExchange<OnPageStartEventHandler>(ref this.OnPageStartMonitor, value2, temp);
                } while (refVal != temp);
            }
        }
        /// <summary>
        /// Same compare-and-retry accessors as OnInit, applied to the end handlers.
        /// </summary>
        public event OnEndEventHandler OnEnd
        {
            add
            {
                OnEndEventHandler refVal, temp;
                refVal = this.OnEndMonitor;
                do
                {
                    temp = refVal;
                    OnEndEventHandler value2 = (OnEndEventHandler)Delegate.Combine(temp, value);
                    refVal = System.Threading.Interlocked.CompareExchange<OnEndEventHandler>(ref this.OnEndMonitor, value2, temp);
                } while (refVal != temp);
            }
            remove
            {
                OnEndEventHandler refVal, temp;
                refVal = this.OnEndMonitor;
                do
                {
                    temp = refVal;
                    OnEndEventHandler value2 = (OnEndEventHandler)Delegate.Remove(temp, value);
                    refVal = System.Threading.Interlocked.CompareExchange<OnEndEventHandler>(ref this.OnEndMonitor, value2, temp);
                } while (refVal != temp);
            }
        }

        internal IPC c;
        internal Int32 id;        

        /// <summary>
        /// Registering on the IPC replaces any monitor already set on that connection.
        /// </summary>
        internal PDFConverterMonitor(IPC a_c, Int32 a_id)
        {
            this.c = a_c;
            this.id = a_id;
            
            this.c.converterMonitor = this;
        }

        private OnInitEventHandler OnInitMonitor;
        private OnPageStartEventHandler OnPageStartMonitor;
        private OnEndEventHandler OnEndMonitor;

        /// <summary>
        /// With no handler, conversion continues. With several handlers, the multicast delegate
        /// returns the last handler's result.
        /// </summary>
        internal cnvMonitorResponse FireInit()
        {
            if (this.OnInitMonitor == null)
            {
                return cnvMonitorResponse.CNV_MON_CONTINUE_CONVERSION;
            }
            return this.OnInitMonitor();
        }
        internal cnvMonitorResponse FirePageStart(int PageNumber, int PageCount, string FileName)
        {
            if (this.OnPageStartMonitor == null)
            {
                return cnvMonitorResponse.CNV_MON_CONTINUE_CONVERSION;
            }
            return this.OnPageStartMonitor(PageNumber, PageCount, FileName);
        }
        internal cnvMonitorResponse FireEnd(int ErrCode)
        {
            if (this.OnEndMonitor == null)
            {
                return cnvMonitorResponse.CNV_MON_CONTINUE_CONVERSION;
            }
            return this.OnEndMonitor(ErrCode);
        }
    }


    /// <summary>
    /// Sent and received as Int32 through ImageColor.
    /// </summary>
    public enum cnvImageColor : int
    {
        CNV_IMAGE_CLR_BW = 0,
        CNV_IMAGE_CLR_GRAY = 1,
        CNV_IMAGE_CLR_8BIT = 2,
        CNV_IMAGE_CLR_24BIT = 3
    }

    /// <summary>
    /// Sent and received as Int32 through ImageFormat.
    /// </summary>
    public enum cnvImageFormat : int
    {
        CNV_IMAGE_FMT_BMP = 0,
        CNV_IMAGE_FMT_JPEG = 1,
        CNV_IMAGE_FMT_PNG = 2,
        CNV_IMAGE_FMT_GIF = 3,
        CNV_IMAGE_FMT_TIFF = 4,
        CNV_IMAGE_FMT_EMF = 5
    }

    /// <summary>
    /// Answer values for callbacks, sent as int: 0 continues and -1 cancels.
    /// </summary>
    public enum cnvMonitorResponse : int
    {
        CNV_MON_CONTINUE_CONVERSION = 0,
        CNV_MON_CANCEL_CONVERSION = -1
    }

    /// <summary>
    /// ExecuteRemote treats 0 as success and casts any other remote status to this type, which
    /// ErrorCodeToMessage turns into text.
    /// </summary>
    public enum cnvResult : int
    {
        CNV_R_UNKNOWN = -2147155969,
        CNV_R_INTERNAL = -2147155968,
        CNV_R_INVALID_PARAM = -2147155967,
        CNV_R_INVALID_PDF = -2147155966,
        CNV_R_UNSUPPORTED_PDF_VERISON = -2147155965,
        CNV_R_INFILE_OPEN_FAILED = -2147155964,
        CNV_R_OUTFILE_OPEN_FAILED = -2147155963,
        CNV_R_PDF_ENCRYPTED = -2147155962,
        CNV_R_INVALID_PASSWORD = -2147155961,
        CNV_R_OWNER_PASSWORD_REQUIRED = -2147155960,
        CNV_R_SETUP_INVALID = -2147155959,
        CNV_R_USER_CANCELED = -2147155958,
        CNV_R_LICENSE_INVALID = -2147155957,
        CNV_R_LICENSE_EXPIRED = -2147155956,
        CNV_R_INIT_CONVERSION_TIMEOUT = -2147155955,
        CNV_R_PAGE_CONVERSION_TIMEOUT = -2147155954,
        CNV_R_FILE_CONVERSION_TIMEOUT = -2147155953,
        CNV_R_PROCESS_GONE = -2147155952,
        CNV_R_OUT_OF_MEMORY = -2147155951,
        CNV_R_FEATURE_NOT_ENABLED = -2147155950,
        CNV_R_SUCCESS = 0
    }

    /// <summary>
    /// Sent and received as Int32 through TiffCompression.
    /// </summary>
    public enum cnvTiffCompression : int
    {
        CNV_TIFF_COMPRESSION_NONE = 0,
        CNV_TIFF_COMPRESSION_CCITTRLE = 1,
        CNV_TIFF_COMPRESSION_CCITTFAX3 = 2,
        CNV_TIFF_COMPRESSION_CCITTFAX4 = 3,
        CNV_TIFF_COMPRESSION_LZW = 4,
        CNV_TIFF_COMPRESSION_JPEG = 5,
        CNV_TIFF_COMPRESSION_PACKBITS = 6,
        CNV_TIFF_COMPRESSION_CLASSF204X98_G3 = 7,
        CNV_TIFF_COMPRESSION_CLASSF204X196_G3 = 8,
        CNV_TIFF_COMPRESSION_CLASSF204X98_G4 = 9,
        CNV_TIFF_COMPRESSION_CLASSF204X196_G4 = 10
    }
}
