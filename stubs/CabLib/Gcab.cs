/*
 * Stand-in for the CabLib archive library (not served here), handing the cabinet work on to
 * Debian's gcab command. There is no gcab on Windows, so there every call fails when it starts gcab.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace CabLib
{
    /// <summary>
    /// Runs one gcab command at a time and can kill it from another thread.
    /// </summary>
    internal sealed class Gcab
    {
        private readonly object _lock = new object();
        private Process _process;
        private bool _aborted;

        public static string CreateTempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "CabLib", Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Runs gcab in the given folder. Throws OperationCanceledException when aborted and
        /// IOException with gcab's message when it fails.
        /// </summary>
        public void Run(string workingFolder, params string[] arguments)
        {
            var startInfo = new ProcessStartInfo("gcab", string.Join(" ", arguments.Select(a => "\"" + a + "\"")))
            {
                WorkingDirectory = workingFolder,
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            using (var process = new Process { StartInfo = startInfo })
            {
                lock (_lock)
                {
                    _aborted = false;
                    process.Start();
                    _process = process;
                }
                var error = process.StandardError.ReadToEndAsync();
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                lock (_lock)
                {
                    _process = null;
                }

                if (_aborted)
                {
                    throw new OperationCanceledException("The cabinet operation was aborted");
                }
                if (process.ExitCode != 0)
                {
                    throw new IOException("gcab failed: " + error.Result.Trim());
                }
            }
        }

        public void Abort()
        {
            lock (_lock)
            {
                _aborted = true;
                if (_process != null && !_process.HasExited)
                {
                    _process.Kill();
                }
            }
        }
    }
}
