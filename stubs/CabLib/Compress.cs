/*
 * Stand-in for the CabLib archive library (not served here), handing the cabinet work on to
 * Debian's gcab command. There is no gcab on Windows, so there every call fails when it starts gcab.
 */
using System.Collections;
using System.IO;

namespace CabLib
{
    /// <summary>
    /// Writes cabinets.
    /// </summary>
    public class Compress
    {
        private readonly Gcab _gcab = new Gcab();

        /// <summary>
        /// Writes a cabinet of the listed files. Each item is a string[2] { path on disk, name inside };
        /// the name inside may hold sub folders, separated by backslashes. The items name every path,
        /// so the two path flags change nothing. A compression level of 0 stores the files, any other
        /// uses MSZIP. Throws when a file cannot be read, the cabinet cannot be written or gcab fails.
        /// </summary>
        public void CompressFileList(ArrayList fileList, string s_CabFile, bool b_DeletePath, bool b_RecursePath, int s32_CompressionLevel)
        {
            // The files are staged under their inside names, so gcab stores exactly those names.
            var tempFolder = Gcab.CreateTempFolder();
            try
            {
                var stageFolder = Path.Combine(tempFolder, "files");
                var tempCab = Path.Combine(tempFolder, "cabinet.cab");
                var arguments = new ArrayList { "-c" };
                if (s32_CompressionLevel != 0)
                {
                    arguments.Add("-z");
                }
                arguments.Add(tempCab);
                Directory.CreateDirectory(stageFolder);
                foreach (string[] item in fileList)
                {
                    var name = item[1].Replace('\\', Path.DirectorySeparatorChar);
                    var stagedPath = Path.Combine(stageFolder, name);
                    Directory.CreateDirectory(Path.GetDirectoryName(stagedPath));
                    File.Copy(item[0], stagedPath);
                    arguments.Add(name);
                }

                _gcab.Run(stageFolder, (string[])arguments.ToArray(typeof(string)));
                File.Copy(tempCab, s_CabFile, true);
            }
            finally
            {
                Directory.Delete(tempFolder, true);
            }
        }

        /// <summary>
        /// Kills a running gcab; the interrupted call then throws OperationCanceledException.
        /// </summary>
        public void AbortOperation()
        {
            _gcab.Abort();
        }
    }
}
