/*
 * Runs a length-prefixed request/response protocol over a named pipe to a separate helper process
 * that does the printing work. The public constructor picks one of three ways to start that
 * helper: a request written to a loader service pipe, a process launched under a logged-on user's
 * token, or a plain child process. It then waits on a named event and connects the pipe, all
 * within one shared time budget. Callers build a request with CallMethod, GetProperty or
 * SetProperty plus Send calls, then call ExecuteRemote, which answers callback messages through
 * printJobMonitor until a return message arrives. StartPrinterMonitor opens a second instance on a
 * derived pipe, whose ListenOnPrinterMonitor loop serves callbacks for printerMonitor; Send and
 * Receive share per-instance buffers, so one instance carries one conversation at a time.
 */
#pragma warning disable 108

using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.AccessControl;
using System.ServiceProcess;

namespace TORMENEX.easyPDF.Printer
{
	/// <summary>
	/// Owns the client end of one pipe to the helper, the outgoing message being built and the
	/// incoming message being parsed; Dispose closes the pipe.
	/// </summary>
	internal sealed class IPC : IDisposable
	{
																												// C# Side
		private const uint FuncCallMethod						= 0xCAFEBABE;									// CallMethod
		private const uint FuncSetProperty						= 0xFAADBAF0;									// SetProperty
		private const uint FuncGetProperty						= 0xFAADCED1;									// GetProperty
		/// <summary>
		/// Sent by ExecuteQuit with zero interface and member ids, then awaited like any other
		/// request.
		/// </summary>
		private const uint FuncQuit								= 0x000F0FFF;									// ExecuteQuit
		/// <summary>
		/// Prefixes every reply this side writes back after handling a callback, in both
		/// ExecuteRemote and ListenOnPrinterMonitor.
		/// </summary>
		private const uint FuncEventReturn						= 0x0001DE2D;									// Response to all callbacks
		/// <summary>
		/// Ends the ExecuteRemote loop, carrying a result code; in ListenOnPrinterMonitor it ends
		/// the listening loop with nothing read after it.
		/// </summary>
		private const uint FuncReturn							= 0x000FADED;									// ExecuteRemote
		
			///////////////////////////////////////////////////////////////////////////////////////////
																												// Callbacks
		private const uint CallbackPrinterInit					= 0xDEADC001;
		/// <summary>
		/// Callback codes arrive as the first four bytes of an incoming message; each selects a
		/// branch that reads that callback's fields in a fixed order and builds a reply.
		/// </summary>
		private const uint CallbackPrinterUpdate				= 0xDEADC002;
		private const uint CallbackPrinterStart					= 0xDEADC003;
		private const uint CallbackPageStart					= 0xDEADC004;
		private const uint CallbackPrinterEnd					= 0xDEADC005;

		/// <summary>
		/// Fixed pipe of the loader service; the 37-byte launch request is written here when the
		/// loader path is chosen.
		/// </summary>
		private const string LoaderPipeName						= "80561910-CE52-4A37-A6A0-64FD34F09586";
		/// <summary>
		/// Service whose Running state is checked before the loader is used from a process outside
		/// session 0.
		/// </summary>
		private const string LoaderServiceName					= "bepldr8Service";

		/// <summary>
		/// Client end of the duplex pipe the helper serves; every framed read and write goes
		/// through it.
		/// </summary>
		private NamedPipeClientStream sandboxPipe;
		/// <summary>
		/// Outgoing message under construction; SendCallHeader clears it, the Send overloads append
		/// to it, and TransactRaw clears it after a round trip.
		/// </summary>
		private List<byte> sendBuff;
		/// <summary>
		/// Last framed message read from the pipe; the Receive overloads parse it starting at
		/// receivedOffset.
		/// </summary>
		private byte[] receivedBuff;
		/// <summary>
		/// Read cursor into receivedBuff; set to 4 after every read so parsing starts just past the
		/// function code.
		/// </summary>
		private int receivedOffset;																		// Not used on the send side

		/// <summary>
		/// Handler for callbacks arriving during ExecuteRemote; when null, every callback is
		/// answered with a response of 0.
		/// </summary>
		internal PrintJobMonitor printJobMonitor;
		/// <summary>
		/// Handler for callbacks arriving in ListenOnPrinterMonitor; null likewise yields a
		/// response of 0.
		/// </summary>
		internal PrinterMonitor printerMonitor;

		/// <summary>
		/// The pipe and event names with a "_Mon" suffix, kept so StartPrinterMonitor can open the
		/// second channel later.
		/// </summary>
		private string monitorPipeName;
		private string monitorEventName;
		/// <summary>
		/// The launch timeout, reused as the time budget for connecting the monitor channel.
		/// </summary>
		private int monitorTimeout;

		/// <summary>
		/// Floor for every computed wait, so a budget that is already spent still allows 50 ms for
		/// a connect or event wait.
		/// </summary>
		private const int MinTimeout = 50;
		
		/// <summary>
		/// Sequential Unicode layout for the native startup record passed by ref to
		/// CreateProcessAsUser; cb must hold its marshalled size.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct STARTUPINFO
		{
			public Int32 cb;
			public String lpReserved;
			public String lpDesktop;
			public String lpTitle;
			public Int32 dwX;
			public Int32 dwY;
			public Int32 dwXSize;
			public Int32 dwYSize;
			public Int32 dwXCountChars;
			public Int32 dwYCountChars;
			public Int32 dwFillAttribute; 
			public Int32 dwFlags;
			public Int16 wShowWindow;
			public Int16 cbReserved2;
			public IntPtr lpReserved2; 
			public IntPtr hStdInput;
			public IntPtr hStdOutput; 
			public IntPtr hStdError; 
		}

		/// <summary>
		/// Filled by CreateProcessAsUser; both handles are closed right away, since the helper is
		/// not tracked afterwards.
		/// </summary>
		internal struct PROCESS_INFORMATION
		{
			public IntPtr hProcess;
			public IntPtr hThread;
			public int dwProcessId;
			public int dwThreadId;
		}

		/// <summary>
		/// Default-charset overload taking the password as a managed string, used when
		/// SecurePassword is null.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern bool LogonUserEx(String lpszUsername, String lpszDomain, String lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken, IntPtr ppLogonSid, IntPtr ppProfileBuffer, IntPtr pdwProfileLength, IntPtr pQuotaLimits);

		/// <summary>
		/// Unicode overload taking an unmanaged password buffer, used with the pointer from
		/// SecureStringToGlobalAllocUnicode.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool LogonUserEx(String lpszUsername, String lpszDomain, IntPtr lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken, IntPtr ppLogonSid, IntPtr ppProfileBuffer, IntPtr pdwProfileLength, IntPtr pQuotaLimits);

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool ImpersonateLoggedOnUser(IntPtr hToken);

		/// <summary>
		/// Starts the helper with the logged-on user's token while the calling thread is
		/// impersonating that user.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool CreateProcessAsUser(
			IntPtr			hToken,
			string			lpApplicationName,
			string			lpCommandLine,
			IntPtr			lpProcessAttributes,
			IntPtr			lpThreadAttributes,
			bool			bInheritHandles,
			uint			dwCreationFlags,
			IntPtr			lpEnvironment,
			string			lpCurrentDirectory,
			ref STARTUPINFO	lpStartupInfo,
			out PROCESS_INFORMATION lpProcessInformation);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool CloseHandle(IntPtr hObject);

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool RevertToSelf();

		/// <summary>
		/// Batch logon type and logon provider passed to LogonUserEx; CREATE_UNICODE_ENVIRONMENT is
		/// the creation flag for CreateProcessAsUser.
		/// </summary>
		private const int LOGON32_LOGON_BATCH = 4;
		private const int LOGON32_PROVIDER_WINNT50 = 3;
		private const int CREATE_UNICODE_ENVIRONMENT = 0x00000400;

		/// <summary>
		/// Starts the helper and connects to it within launchTimeout milliseconds, measured from
		/// entry. The loader service is used in session 0 or when ForceUseLoader is set, unless a
		/// user name and a password are both given; in that case the helper is launched as that
		/// user, and otherwise as a plain child process. Throws PrinterException when logon,
		/// impersonation or process creation fails.
		/// </summary>
		public IPC(int launchTimeout, LoaderSettings loaderSettings)
		{
			int startTime = Environment.TickCount;
			int execTime = 0;
			// Services run in session 0, so a session-0 process is treated here as a system
			// account.
			bool isSysAccount = System.Diagnostics.Process.GetCurrentProcess().SessionId == 0;
			bool hasUserName = loaderSettings.UserName != null && loaderSettings.UserName.Length > 0;
			
			bool hasPlainPassword = loaderSettings.Password != null && loaderSettings.Password.Length > 0;
			bool hasSecurePassword = loaderSettings.SecurePassword != null && loaderSettings.SecurePassword.Length > 0;
			
			bool hasPassword = hasPlainPassword || hasSecurePassword;
			
			// Example: in session 0 with both a user name and a password, useLoader is false and
			// the logon branch runs; if either is missing, the loader pipe is used.
			bool canUseServiceLoader = isSysAccount || loaderSettings.ForceUseLoader;
			bool useLoader = canUseServiceLoader && (!hasUserName || !hasPassword);
			// Only checked from an interactive session; a session-0 process goes straight to the
			// loader pipe.
			if (useLoader && !isSysAccount)
			{
				try
				{
					using (var loaderServiceController = new ServiceController(LoaderServiceName))
					{
						if (loaderServiceController.Status != ServiceControllerStatus.Running)
						{
							throw new PrinterException("Loader is not running." +
							                           " Please make sure the TORMENEX easyPDF SDK Loader service is running.",
							                           prnResult.PRN_R_SETUP_INVALID);
						}
					}
				}
				catch
				{
				}
			}

			// Grant everyone modify/synchronize access so that services or elevated apps can also use the Event.
			Guid uuid = Guid.NewGuid();
			// The upper-case GUID makes the pipe and event names unique per instance; its 36
			// characters are also the payload of the loader request.
			string uuidStringVal = uuid.ToString().ToUpper();
			string pipeName = string.Format("TormenexEpPipe_{0}", uuidStringVal);
			string eventName = string.Format("Global\\TormenexEpReady_{0}", uuidStringVal);
			this.monitorPipeName = pipeName + "_Mon";
			this.monitorEventName = eventName + "_Mon";
			this.monitorTimeout = launchTimeout;

			// Created now but connected only at the end, after the helper has had its chance to
			// signal readiness.
			this.sandboxPipe = new NamedPipeClientStream(
				".",
				pipeName,
				PipeDirection.InOut,
				PipeOptions.None,
				TokenImpersonationLevel.Impersonation);

			EventWaitHandleSecurity eventSecurity = new EventWaitHandleSecurity();
			SecurityIdentifier everyoneSID = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			NTAccount everyoneAccount = everyoneSID.Translate(typeof(NTAccount)) as NTAccount;
			EventWaitHandleAccessRule rule = new EventWaitHandleAccessRule(
				everyoneAccount,
				EventWaitHandleRights.Synchronize | EventWaitHandleRights.Modify,
				AccessControlType.Allow);
			eventSecurity.AddAccessRule(rule);

			bool wasCreated;
			// Create an event semaphore and wait for sandbox side (bepserver) to signal it.
			using (EventWaitHandle sandboxReadyEvent = new EventWaitHandle(false, EventResetMode.ManualReset, eventName, out wasCreated, eventSecurity))
			{
				// The program directory comes from the 64-bit value, then the plain value, then a
				// fixed default; a missing key gives null and a missing value gives empty, and
				// IsNullOrEmpty handles both.
				string tempProgramPath = (string)Registry.GetValue(
					@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath64", String.Empty);
				if (String.IsNullOrEmpty(tempProgramPath))
				{
					tempProgramPath = (string)Registry.GetValue(
						@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath", String.Empty);
				}
				if (String.IsNullOrEmpty(tempProgramPath))
				{
					tempProgramPath = @"c:\Program Files\Common Files\TORMENEX Technologies\easyPDF 8\";
				}

				// Launch a new instance of bepserver (sandbox side) and pass it the UUID, event semaphore and pipe names.

				IntPtr phToken = IntPtr.Zero;

				if (useLoader)
				{
					// Loader request: one command byte followed by the 36 characters of the GUID
					// string, each cast to a byte, 37 bytes in all.
					byte[] loaderSendBuffer = new byte[37];
					loaderSendBuffer[0] = 0x50;
					for (int ub = 0; ub < 36; ub++)
					{
						loaderSendBuffer[ub + 1] = (byte)uuidStringVal[ub];
					}
					using (NamedPipeClientStream loaderPipe = new NamedPipeClientStream(
						".",
						LoaderPipeName,
						PipeDirection.InOut,
						PipeOptions.None,
						TokenImpersonationLevel.Impersonation))
					{
						// The connect timeout is what is left of launchTimeout, but at least
						// MinTimeout. For example, launchTimeout 5000 after 120 ms gives 4880;
						// after 4980 ms the test 5000 > 5030 fails and 50 is used.
						execTime = Environment.TickCount - startTime;
						int timeout = (launchTimeout > (execTime + MinTimeout)) ? launchTimeout - execTime : MinTimeout;
						loaderPipe.Connect(timeout);
						loaderPipe.Write(loaderSendBuffer, 0, loaderSendBuffer.Length);
					}
				}
				else if (canUseServiceLoader)
				{
					// Log on as the given user and launch the helper process with that user's token.
					IntPtr ptrPassword = loaderSettings.SecurePassword == null ? IntPtr.Zero : Marshal.SecureStringToGlobalAllocUnicode(loaderSettings.SecurePassword); // UNICODE
					try
					{
						// The null check on SecurePassword picks the overload: the plain string
						// when there is no secure password, otherwise the unmanaged Unicode copy
						// made above.
						bool bResult = (loaderSettings.SecurePassword == null ?
							LogonUserEx(loaderSettings.UserName, ".", loaderSettings.Password, // For NonSecure
								LOGON32_LOGON_BATCH, LOGON32_PROVIDER_WINNT50,
								out phToken,
								IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) :
							LogonUserEx(loaderSettings.UserName, ".", ptrPassword,
								LOGON32_LOGON_BATCH, LOGON32_PROVIDER_WINNT50,
								out phToken,
								IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero));
						if (bResult)
						{
							try
							{
								// Impersonation happens before process creation, and RevertToSelf
								// runs in finally, so the thread gets its own token back even when
								// creation throws.
								bResult = ImpersonateLoggedOnUser(phToken);
								if (bResult)
								{
									try
									{
										PROCESS_INFORMATION pInfo = new PROCESS_INFORMATION();
										STARTUPINFO sInfo = new STARTUPINFO();
										sInfo.cb = Marshal.SizeOf(sInfo);
										sInfo.lpDesktop = "";
										string appPath = Path.Combine(tempProgramPath, "bepprint.exe");
										// In this branch the command line carries the quoted path,
										// the pipe name, the event name and a trailing 1; the
										// plain-launch branch passes only the two names.
										string commandLine = String.Format("\"{0}\" {1} {2} 1", appPath, pipeName, eventName);
										bResult = CreateProcessAsUser(phToken, appPath, commandLine,
											IntPtr.Zero, IntPtr.Zero, false, CREATE_UNICODE_ENVIRONMENT,
											IntPtr.Zero, null, ref sInfo, out pInfo);
										if (bResult)
										{
											CloseHandle(pInfo.hProcess);
											CloseHandle(pInfo.hThread);
										}
										else
										{
											throw new PrinterException("Could not launch helper process",
												prnResult.PRN_R_INVALID_PARAM);
										}
									}
									finally
									{
										// Revert to the system token.
										RevertToSelf();
									}
								}
								else
								{
									throw new PrinterException("Could not impersonate user",
										prnResult.PRN_R_INVALID_PARAM);
								}
							}
							finally
							{
								// The logon token is closed whether or not impersonation and
								// launch succeed.
								CloseHandle(phToken);
							}
						}
						else
						{
							throw new PrinterException("Could not log on user",
								prnResult.PRN_R_INVALID_PARAM);
						}
					}
					finally
					{
						// Clean up the unmanaged representation of the password. To prevent it from being swappable to the disk and being
						// left behind to sit in memory area.
						if (ptrPassword != IntPtr.Zero)
						{
							Marshal.ZeroFreeGlobalAllocUnicode(ptrPassword);
						}
					}
				}
				else
				{
					// Invoke the loader directly from our process.
					using (Process loaderProcess = new Process())
					{
						// No window and no shell, so FileName is run directly with the pipe and
						// event names as arguments; the Process object is disposed without waiting
						// for the helper.
						loaderProcess.StartInfo.CreateNoWindow = true;
						loaderProcess.StartInfo.UseShellExecute = false;
						loaderProcess.StartInfo.FileName = Path.Combine(tempProgramPath, "bepprint.exe");
						loaderProcess.StartInfo.Arguments = pipeName + " " + eventName;
						loaderProcess.Start();
					}
				}

				// Measure how much time has passed and use that plus a constant to
				// determine how much remaining time to wait for the sandbox process to
				// signal us it is ready for the pipe connection.
				execTime = Environment.TickCount - startTime;
				// WaitOne returns when the helper sets the event or the wait runs out; in both
				// cases the pipe connect below follows with whatever time is left.
				int waitTime = (launchTimeout > (execTime + MinTimeout)) ? launchTimeout - execTime : MinTimeout;
				sandboxReadyEvent.WaitOne(waitTime);
			}

			// Measure how much time has passed and use that plus a constant to
			// determine how much remaining time to wait for the sandbox process to
			// complete the named pipe connection to us.
			execTime = Environment.TickCount - startTime;
			int pipeWaitTime = (launchTimeout > (execTime + MinTimeout)) ? launchTimeout - execTime : MinTimeout;
			// Connect throws TimeoutException if the helper has not opened the pipe within the
			// remaining time.
			this.sandboxPipe.Connect(pipeWaitTime);

			// The send buffer is created only after a successful connect.
			this.sendBuff = new List<byte>();
		}

		/// <summary>
		/// Opens the monitor channel. StartPrinterMonitor has already created the event, so this
		/// only waits for it and connects, using the same remaining-time rule as the public
		/// constructor.
		/// </summary>
		private IPC(string pipeName, EventWaitHandle sandboxReadyEvent, int launchTimeout)
		{
			int startTime = Environment.TickCount;
			int execTime = 0;
			
			this.sandboxPipe = new NamedPipeClientStream(
				".",
				pipeName,
				PipeDirection.InOut,
				PipeOptions.None,
				TokenImpersonationLevel.Impersonation);

			// Measure how much time has passed and use that plus a constant to
			// determine how much remaining time to wait for the sandbox process to
			// signal us it is ready for the pipe connection.
			execTime = Environment.TickCount - startTime;
			int waitTime = (launchTimeout > (execTime + MinTimeout)) ? launchTimeout - execTime : MinTimeout;
			sandboxReadyEvent.WaitOne(waitTime);

			// Measure how much time has passed and use that plus a constant to
			// determine how much remaining time to wait for the sandbox process to
			// complete the named pipe connection to us.
			execTime = Environment.TickCount - startTime;
			int pipeWaitTime = (launchTimeout > (execTime + MinTimeout)) ? launchTimeout - execTime : MinTimeout;

			this.sandboxPipe.Connect(pipeWaitTime);

			this.sendBuff = new List<byte>();
		}

		/// <summary>
		/// Creates the monitor event before asking the helper for a monitor, so the event already
		/// exists when the helper looks for it. The request is CallMethod with interface 0 and
		/// method -1, no arguments, sent through ExecuteRemote. Returns a new IPC on the monitor
		/// pipe that the caller owns and must dispose; the event handle is closed once that
		/// instance has connected.
		/// </summary>
		public IPC StartPrinterMonitor()
		{
			// Grant everyone modify/synchronize access so that services or elevated apps can also use the Event.
			EventWaitHandleSecurity eventSecurity = new EventWaitHandleSecurity();
			SecurityIdentifier everyoneSID = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			NTAccount everyoneAccount = everyoneSID.Translate(typeof(NTAccount)) as NTAccount;
			EventWaitHandleAccessRule rule = new EventWaitHandleAccessRule(
				everyoneAccount,
				EventWaitHandleRights.Synchronize | EventWaitHandleRights.Modify,
				AccessControlType.Allow);
			eventSecurity.AddAccessRule(rule);

			bool wasCreated;
			using (EventWaitHandle sandboxReadyEvent = new EventWaitHandle(false, EventResetMode.ManualReset, this.monitorEventName, out wasCreated, eventSecurity))
			{
				// Inform the sandbox we are creating a monitor.
				this.CallMethod(0, -1);
				this.ExecuteRemote();
				IPC monitorPipe = new IPC(this.monitorPipeName, sandboxReadyEvent, this.monitorTimeout);
				return monitorPipe;
			}
		}

		/// <summary>
		/// Frames a message as a four-byte length from BitConverter, followed by the payload bytes.
		/// </summary>
		private void TransactWrite(byte[] sendRaw)
        {
			int length = sendRaw.Length;
			byte[] lengthRaw = BitConverter.GetBytes(length);
			this.sandboxPipe.Write(lengthRaw, 0, lengthRaw.Length);
			this.sandboxPipe.Write(sendRaw, 0, sendRaw.Length);
        }

		/// <summary>
		/// Reads one framed message: exactly four length bytes, then the payload in reads of up to
		/// 64 KiB. A negative length, or a read returning nothing before the payload is complete,
		/// throws PrinterException; a zero length returns an empty array.
		/// </summary>
		private byte[] TransactRead()
        {
			byte[] lengthBuf = new byte[4];
			this.ReadFully(lengthBuf, lengthBuf.Length);
			int length = BitConverter.ToInt32(lengthBuf, 0);
			if (length < 0)
			{
				throw new PrinterException("Communication error", prnResult.PRN_R_INTERNAL);
			}

			// Grow the buffer only as data actually arrives.
			using (MemoryStream receiveStream = new MemoryStream())
			{
				byte[] chunk = new byte[Math.Min(length, 65536)];
				int remaining = length;
				while (remaining > 0)
				{
					int read = this.sandboxPipe.Read(chunk, 0, Math.Min(remaining, chunk.Length));
					if (read <= 0)
					{
						throw new PrinterException("Communication error", prnResult.PRN_R_INTERNAL);
					}
					receiveStream.Write(chunk, 0, read);
					remaining -= read;
				}
				return receiveStream.ToArray();
			}
		}

		/// <summary>
		/// Loops because a pipe read may return fewer bytes than asked; a return of 0 means the
		/// other end closed, and raises PrinterException.
		/// </summary>
		private void ReadFully(byte[] buffer, int count)
		{
			int offset = 0;
			while (offset < count)
			{
				int read = this.sandboxPipe.Read(buffer, offset, count - offset);
				if (read <= 0)
				{
					throw new PrinterException("Communication error", prnResult.PRN_R_INTERNAL);
				}
				offset += read;
			}
		}

		/// <summary>
		/// One round trip: write the built message, read the reply, then clear sendBuff so a
		/// callback reply is built from empty.
		/// </summary>
		private byte[] TransactRaw(byte[] sendRaw)
        {
			this.TransactWrite(sendRaw);
			byte[] receiveRaw = this.TransactRead();

			this.sendBuff.Clear();
			return receiveRaw;
        }

		/// <summary>
		/// Header of every request: function code, interface id and member id, four bytes each, 12
		/// in all; clearing first drops anything not yet sent.
		/// </summary>
		private void SendCallHeader(uint function, int ifaceId, int memberId)
		{
			this.sendBuff.Clear();
			byte[] raw = BitConverter.GetBytes(function);
			this.sendBuff.AddRange(raw);
			raw = BitConverter.GetBytes(ifaceId);
			this.sendBuff.AddRange(raw);
			raw = BitConverter.GetBytes(memberId);
			this.sendBuff.AddRange(raw);
		}

		/// <summary>
		/// Only builds the header; arguments are appended with Send and go out when ExecuteRemote
		/// is called.
		/// </summary>
		public void CallMethod(int ifaceId, int methodId)
		{
			this.SendCallHeader(FuncCallMethod, ifaceId, methodId);
		}

		public void GetProperty(int ifaceId, int propertyId)
		{
			this.SendCallHeader(FuncGetProperty, ifaceId, propertyId);
		}

		public void SetProperty(int ifaceId, int propertyId)
		{
			this.SendCallHeader(FuncSetProperty, ifaceId, propertyId);
		}

		/// <summary>
		/// Maps a result code to fixed text; any value not listed gets the same text as
		/// PRN_R_UNKNOWN.
		/// </summary>
		public static String ErrorCodeToMessage(prnResult errorCode)
		{
			switch (errorCode)
			{
				case prnResult.PRN_R_UNKNOWN:
					return "Unknown error";
				case prnResult.PRN_R_INTERNAL:
					return "Internal error";
				case prnResult.PRN_R_INVALID_PARAM:
					return "Invalid parameter(s)";
				case prnResult.PRN_R_SETUP_INVALID:
					return "This product is not setup correctly";
				case prnResult.PRN_R_LICENSE_INVALID:
					return "Invalid license";
				case prnResult.PRN_R_LICENSE_EXPIRED:
					return "License expired";
				case prnResult.PRN_R_PRINTER_ACCESS_DENIED:
					return "Printer access denied";
				case prnResult.PRN_R_PRINTER_NOT_FOUND:
					return "Unable to find printer";
				case prnResult.PRN_R_CANCELED:
					return "Operation canceled";
				case prnResult.PRN_R_USER_CANCELED:
					return "Operation canceled by user";
				case prnResult.PRN_R_OUT_OF_MEMORY:
					return "Not enough memory to continue";
				case prnResult.PRN_R_CONVERSION_FAILED:
					return "Conversion failed";
				case prnResult.PRN_R_OPEN_INFILE:
					return "Unable to open input file";
				case prnResult.PRN_R_CREATE_OUTFILE:
					return "Unable to create output file";
				case prnResult.PRN_R_CREATE_TEMPFILE:
					return "Unable to create temporary file";
				case prnResult.PRN_R_REGISTRY_ACCESS_DENIED:
					return "Registry access denied";
				case prnResult.PRN_R_FEATURE_NOT_ENABLED:
					return "This feature is not enabled with supplied license";
				case prnResult.PRN_R_FONT_EMBED_FAILED:
					return "Font embedding failed";
				case prnResult.PRN_R_UNSUPPORTED_ICC:
					return "Invalid or unsupported ICC color profile";
				default:
					return "Unknown error";
			}
		}

		/// <summary>
		/// Blocks while serving callbacks on the monitor channel. Each message read is dispatched
		/// on its first four bytes, and the reply is built in sendBuff and written back before the
		/// loop repeats. It ends when a FuncReturn message arrives, or when a read throws
		/// ObjectDisposedException because the pipe was disposed; an unknown code throws
		/// PrinterException.
		/// </summary>
		public void ListenOnPrinterMonitor()
		{
			while (true)
			{
				try
				{
					receivedBuff = this.TransactRead();
				}
				catch (ObjectDisposedException)
				{
					return; // Monitor has been Dispose()d in Client side.
				}
				// Cleared here because replies go out through TransactWrite, which, unlike
				// TransactRaw, leaves the buffer as it is.
				sendBuff.Clear();

				uint function = BitConverter.ToUInt32(receivedBuff, 0);
				receivedOffset = 4;
				
				if (function == FuncReturn)
				{
                    return;	// Means remote calls were from sandbox thread, not the event.
				}
				else if (function == CallbackPrinterInit)
				{
					int callback;
					PrintJobInfo pji = new PrintJobInfo();
					PrintJobInfoPDFSetting pjpdfs = new PrintJobInfoPDFSetting();
					pji.pdfSetting = pjpdfs;

					// Fields are read in the helper's send order: callback id, output file name,
					// process id, job id, paper width, paper height, process name, then UI flags.
					// Reordering breaks parsing of every field after the change.
					this.Receive(out callback);
					this.Receive(out pji.OutputFileName);
					this.Receive(out pji.processID);
					this.Receive(out pji.jobID);
					this.Receive(out pji.paperWidth);
					this.Receive(out pji.paperHeight);
					this.Receive(out pji.processName);

					int uiFlags;
					this.Receive(out uiFlags);
					// Bit 0 is alerts, bit 1 the file dialog and bit 2 the properties dialog; for
					// example, flags 5 turn on alerts and the properties dialog and leave the file
					// dialog off.
					pjpdfs.UiAlerts = (uiFlags & 0x00000001) != 0 ? true : false;
					pjpdfs.UiFileDialog = (uiFlags & 0x00000002) != 0 ? true : false;
					pjpdfs.UiPropertiesDialog = (uiFlags & 0x00000004) != 0 ? true : false;

					int response = 0;
					if (printerMonitor != null)
					{
						// The reply below is built from pji after this call, so any change the
						// handler makes to the output name or UI flags goes back to the helper.
						response = (int)this.printerMonitor.FirePrinterInit(callback, pji);
					}

					// Return
					this.Send(FuncEventReturn);
					this.Send(pji.OutputFileName);

					// Rebuilt with the same bit layout; a handler that clears UiFileDialog turns
					// flags 7 into 5.
					uiFlags = (pjpdfs.UiAlerts ? 0x00000001 : 0x0) | (pjpdfs.UiFileDialog ? 0x00000002 : 0x0) | (pjpdfs.UiPropertiesDialog ? 0x00000004 : 0x0);
					this.Send(uiFlags);
					this.Send(response);
				}
				else if (function == CallbackPrinterUpdate)
				{
					int callback;
					PrintJobInfo pji = new PrintJobInfo();
					PrintJobInfoPDFSetting pjpdfs = new PrintJobInfoPDFSetting();
					pji.pdfSetting = pjpdfs;

					this.Receive(out callback);
					this.Receive(out pji.OutputFileName);
					this.Receive(out pji.processID);
					this.Receive(out pji.jobID);
					this.Receive(out pji.paperWidth);
					this.Receive(out pji.paperHeight);
					this.Receive(out pji.processName);

					int uiFlags;
					this.Receive(out uiFlags);
					pjpdfs.UiAlerts = (uiFlags & 0x00000001) != 0 ? true : false;
					pjpdfs.UiFileDialog = (uiFlags & 0x00000002) != 0 ? true : false;
					pjpdfs.UiPropertiesDialog = (uiFlags & 0x00000004) != 0 ? true : false;

					int response = 0;
					if (printerMonitor != null)
					{
						// An update reply carries only the response code; changes the handler
						// makes to pji are not sent back.
						response = (int)this.printerMonitor.FirePrinterUpdate(callback, pji);
					}

					// Return
					this.Send(FuncEventReturn);
					this.Send(response);
				}
				else if (function == CallbackPrinterStart)
				{
					int callback;
					
					this.Receive(out callback);

					int response = 0;
					if (printerMonitor != null)
					{
						response = (int)this.printerMonitor.FirePrinterStart(callback);
					}

					// Return
					this.Send(FuncEventReturn);
					this.Send(response);
				}
				else if (function == CallbackPageStart)
				{
					int callback, idx;
					this.Receive(out callback);
					this.Receive(out idx);
					
					int response = 0;
					if (printerMonitor != null)
					{
						response = (int)this.printerMonitor.FirePageStart(callback, idx);
					}

					// Return
					this.Send(FuncEventReturn);
					this.Send(response);
				}
				else if (function == CallbackPrinterEnd)
				{
					int callback, prnResult;
					this.Receive(out callback);
					// The second value is the helper's result code, passed to the handler as a
					// plain int.
					this.Receive(out prnResult);
					
					int response = 0;
					if (printerMonitor != null)
					{
						response = (int)this.printerMonitor.FirePrinterEnd(callback, prnResult);
					}

					// Return
					this.Send(FuncEventReturn);
					this.Send(response);
				}
				else
				{
					// A function code outside the known set means the stream can no longer be
					// parsed.
					throw new PrinterException("Communication error", prnResult.PRN_R_INTERNAL);
				}
				
				// Writes the framed reply without waiting; the next loop pass reads the helper's
				// next message.
				this.TransactWrite(sendBuff.ToArray());
			}
		}

		/// <summary>
		/// Sends the built request, then keeps looping over request and callback. Each callback's
		/// reply is left in sendBuff and goes out on the next TransactRaw, until FuncReturn arrives
		/// with a result code. A non-zero code throws PrinterException with the text from
		/// ErrorCodeToMessage, and zero returns normally; callbacks go to printJobMonitor.
		/// </summary>
		public void ExecuteRemote()
		{
			while (true)
			{
				receivedBuff = this.TransactRaw(sendBuff.ToArray());

				uint function = BitConverter.ToUInt32(receivedBuff, 0);
				receivedOffset = 4;

				if (function == FuncReturn)
				{
					uint returnVal;
					this.Receive(out returnVal);
					// For example, a result equal to PRN_R_LICENSE_EXPIRED is raised with the text
					// "License expired" and that code.
					if (returnVal != 0)
					{
						throw new PrinterException(ErrorCodeToMessage((prnResult)returnVal), (prnResult)returnVal);
					}
					return;
				}
				else if (function == CallbackPrinterInit)
				{
					int callback;
					PrintJobInfo pji = new PrintJobInfo();
					PrintJobInfoPDFSetting pjpdfs = new PrintJobInfoPDFSetting();
					pji.pdfSetting = pjpdfs;
					
					this.Receive(out callback);
					this.Receive(out pji.OutputFileName);
					this.Receive(out pji.processID);
					this.Receive(out pji.jobID);
					this.Receive(out pji.paperWidth);
					this.Receive(out pji.paperHeight);
					this.Receive(out pji.processName);

					int uiFlags;
					this.Receive(out uiFlags);
					pjpdfs.UiAlerts = (uiFlags & 0x00000001) != 0 ? true : false;
					pjpdfs.UiFileDialog = (uiFlags & 0x00000002) != 0 ? true : false;
					pjpdfs.UiPropertiesDialog = (uiFlags & 0x00000004) != 0 ? true : false;

					int response = 0;
					if (this.printJobMonitor != null)
					{
						// Same field order and flag layout as the monitor loop; the reply here is
						// built from pji after the handler returns.
						response = (int)this.printJobMonitor.FirePrinterInit(callback, pji);
					}

					// Return
					this.Send(FuncEventReturn);
					this.Send(pji.OutputFileName);

					uiFlags = (pjpdfs.UiAlerts ? 0x00000001 : 0x0) | (pjpdfs.UiFileDialog ? 0x00000002 : 0x0) | (pjpdfs.UiPropertiesDialog ? 0x00000004 : 0x0);
					this.Send(uiFlags);
					this.Send(response);
				}
				else if (function == CallbackPrinterUpdate)
				{
					int callback;
					PrintJobInfo pji = new PrintJobInfo();
					PrintJobInfoPDFSetting pjpdfs = new PrintJobInfoPDFSetting();
					pji.pdfSetting = pjpdfs;
					
					this.Receive(out callback);
					this.Receive(out pji.OutputFileName);
					this.Receive(out pji.processID);
					this.Receive(out pji.jobID);
					this.Receive(out pji.paperWidth);
					this.Receive(out pji.paperHeight);
					this.Receive(out pji.processName);

					int uiFlags;
					this.Receive(out uiFlags);
					pjpdfs.UiAlerts = (uiFlags & 0x00000001) != 0 ? true : false;
					pjpdfs.UiFileDialog = (uiFlags & 0x00000002) != 0 ? true : false;
					pjpdfs.UiPropertiesDialog = (uiFlags & 0x00000004) != 0 ? true : false;

					int response = 0;
					if (this.printJobMonitor != null)
					{
						response = (int)this.printJobMonitor.FirePrinterUpdate(callback, pji);
					}

					// Return
					this.Send(FuncEventReturn);
					this.Send(response);
				}
				else if (function == CallbackPrinterStart)
				{
					int callback;
					
					this.Receive(out callback);

					int response = 0;
					if (this.printJobMonitor != null)
					{
						response = (int)this.printJobMonitor.FirePrinterStart(callback);
					}

					// Return
					this.Send(FuncEventReturn);
					this.Send(response);
				}
				else if (function == CallbackPageStart)
				{
					int callback, idx;
					this.Receive(out callback);
					this.Receive(out idx);
					
					int response = 0;
					if (this.printJobMonitor != null)
					{
						response = (int)this.printJobMonitor.FirePageStart(callback, idx);
					}

					// Return
					this.Send(FuncEventReturn);
					this.Send(response);
				}
				else if (function == CallbackPrinterEnd)
				{
					int callback, prnResult;
					this.Receive(out callback);
					this.Receive(out prnResult);
					
					int response = 0;
					if (this.printJobMonitor != null)
					{
						response = (int)this.printJobMonitor.FirePrinterEnd(callback, prnResult);
					}

					// Return
					this.Send(FuncEventReturn);
					this.Send(response);
				}
				else
				{
					throw new PrinterException("Communication error", prnResult.PRN_R_INTERNAL);
				}
			}
		}

		/// <summary>
		/// Builds a quit header with zero ids and waits for the helper's FuncReturn like any
		/// request; a non-zero result throws.
		/// </summary>
		public void ExecuteQuit()
		{
			this.SendCallHeader(FuncQuit, 0, 0);
			this.ExecuteRemote();
		}

		// We always write little endian.
		// Just the way it is done.

		public void Send(Int32 value)
		{
			byte[] raw = BitConverter.GetBytes(value);
			this.sendBuff.AddRange(raw);
		}

		public void Send(UInt32 value)
		{
			byte[] raw = BitConverter.GetBytes(value);
			this.sendBuff.AddRange(raw);
		}

		/// <summary>
		/// Booleans take one byte, 1 or 0, matching the one-byte step in Receive(out Boolean).
		/// </summary>
		public void Send(Boolean value)
		{
			this.sendBuff.Add(value ? (byte)1 : (byte)0);
		}

		public void Send(Double value)
		{
			byte[] raw = BitConverter.GetBytes(value);
			this.sendBuff.AddRange(raw);
		}

		/// <summary>
		/// Strings go out as a four-byte count of UTF-16 code units followed by two bytes per unit;
		/// for example, "ab" becomes 2 followed by 4 bytes.
		/// </summary>
		public void Send(String value)
		{
			Send(value.Length);
			byte[] raw = Encoding.Unicode.GetBytes(value);
			this.sendBuff.AddRange(raw);
		}

		/// <summary>
		/// Byte arrays are a four-byte length followed by the raw bytes; an empty array sends only
		/// the length 0.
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
		/// Each fixed-size Receive reads at receivedOffset and advances by the value's size;
		/// reading past the end of the buffer throws from BitConverter.
		/// </summary>
		public void Receive(out Int32 value)
		{
			value = BitConverter.ToInt32(receivedBuff, receivedOffset);
			this.receivedOffset += 4;
		}

		public void Receive(out UInt32 value)
		{
			value = BitConverter.ToUInt32(receivedBuff, receivedOffset);
			this.receivedOffset += 4;
		}

		public void Receive(out Boolean value)
		{
			// Any non-zero byte reads as true.
			value = BitConverter.ToBoolean(receivedBuff, receivedOffset);
			this.receivedOffset += 1;
		}

		public void Receive(out Double value)
		{
			value = BitConverter.ToDouble(receivedBuff, receivedOffset);
			this.receivedOffset += 8;
		}

		/// <summary>
		/// Reads a count of UTF-16 units, then two bytes per unit, after checking that the count
		/// fits in the bytes left. For example, a count of 3 with 4 bytes left fails, because 3
		/// &gt; 4 / 2. A zero or negative count yields an empty string and consumes only the count.
		/// </summary>
		public void Receive(out String value)
		{
			Int32 length;
			Receive(out length);
			if (length > 0)
			{
				if (length > (receivedBuff.Length - receivedOffset) / 2)
				{
					throw new PrinterException("Communication error", prnResult.PRN_R_INTERNAL);
				}
				int byteCount = length * 2;
				value = Encoding.Unicode.GetString(receivedBuff, receivedOffset, byteCount);
				this.receivedOffset += byteCount;
			}
			else
			{
				value = String.Empty;
			}
		}

		/// <summary>
		/// Unlike strings, a negative length throws here, and the length is checked against the
		/// bytes left before anything is copied.
		/// </summary>
		public void Receive(out byte[] value)
		{
			Int32 length;
			Receive(out length);
			if (length < 0 || length > receivedBuff.Length - receivedOffset)
			{
				throw new PrinterException("Communication error", prnResult.PRN_R_INTERNAL);
			}
			value = new byte[length];
			if (length > 0)
			{
				Buffer.BlockCopy(receivedBuff, receivedOffset, value, 0, length);
				this.receivedOffset += length;
			}
		}

		/// <summary>
		/// Only the pipe is released, and only when disposing is true.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing && this.sandboxPipe != null)
			{
				this.sandboxPipe.Dispose();
			}
		}

		/// <summary>
		/// Disposes the pipe; a later read on this instance that raises ObjectDisposedException is
		/// what ListenOnPrinterMonitor treats as its signal to stop.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
    }
}
