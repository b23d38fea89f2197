using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Tests.Support
{
    /// <summary>Runs a program (a saved project's `dotnet build`, a built exe) and collects its output.</summary>
    public static class ChildProcess
    {
        /// <summary>Arguments for `dotnet build` that leave no build server running after the test.</summary>
        public const string NoBuildServers = " -nologo -v:q -nodeReuse:false -p:UseSharedCompilation=false";

        public static int Run(string file, string args, string cwd, out string log)
        {
            ProcessStartInfo start = new ProcessStartInfo(file, args);
            start.WorkingDirectory = cwd;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            // The test host's own MSBuild settings are not the child build's.
            foreach (string name in start.EnvironmentVariables.Keys.Cast<string>().ToList())
                if (name.StartsWith("MSBuild", StringComparison.OrdinalIgnoreCase) || name == "VSTEST_HOST_DEBUG")
                    start.EnvironmentVariables.Remove(name);
            using (Process p = Process.Start(start))
            {
                Task<string> stdout = p.StandardOutput.ReadToEndAsync();
                Task<string> stderr = p.StandardError.ReadToEndAsync();
                if (!p.WaitForExit(300000))
                {
                    p.Kill();
                    log = file + " " + args + ": still running after 5 minutes";
                    return -1;
                }
                log = stdout.Result + stderr.Result;
                return p.ExitCode;
            }
        }
    }
}
