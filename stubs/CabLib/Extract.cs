/*
 * Stand-in for the CabLib archive library (not served here), handing the cabinet work on to
 * Debian's gcab command. There is no gcab on Windows, so there every call fails when it starts gcab.
 */
using System;
using System.IO;
using System.Threading;

namespace CabLib
{
    /// <summary>
    /// Reads cabinets: checks the header, and extracts into a folder or, for the folder "MEMORY",
    /// into byte arrays handed to evAfterCopyFile.
    /// </summary>
    public class Extract
    {
        /// <summary>
        /// What the cabinet header tells.
        /// </summary>
        public class kHeaderInfo
        {
            public int s32_CabinetSize;
            public int s32_FileCount;
        }

        /// <summary>
        /// A file about to be extracted: its target path ("MEMORY\name" when extracting to memory)
        /// and its size in bytes.
        /// </summary>
        public class kCabinetFileInfo
        {
            public string s_FullPath;
            public int s32_Size;
        }

        /// <summary>
        /// Returns true to extract the file, false to skip it.
        /// </summary>
        public delegate bool delBeforeCopyFile(kCabinetFileInfo k_Info);

        /// <summary>
        /// Raised after a file has been extracted; u8_ExtractMem holds its content when extracting to
        /// memory, and is null otherwise.
        /// </summary>
        public delegate void delAfterCopyFile(string s_File, byte[] u8_ExtractMem);

        public event delBeforeCopyFile evBeforeCopyFile;
        public event delAfterCopyFile evAfterCopyFile;

        private const string Memory = "MEMORY";
        private readonly Gcab _gcab = new Gcab();
        private string _tempFolder;

        /// <summary>
        /// True when the file starts with a cabinet header (signature "MSCF"). An unreadable file
        /// throws.
        /// </summary>
        public bool IsFileCabinet(string s_CabFile, out kHeaderInfo k_Info)
        {
            k_Info = new kHeaderInfo();
            var header = new byte[36];
            var length = 0;
            using (var stream = File.OpenRead(s_CabFile))
            {
                int read;
                while (length < header.Length && (read = stream.Read(header, length, header.Length - length)) > 0)
                {
                    length += read;
                }
            }

            if (length < header.Length || header[0] != 'M' || header[1] != 'S' || header[2] != 'C' || header[3] != 'F')
            {
                return false;
            }
            k_Info.s32_CabinetSize = BitConverter.ToInt32(header, 8);
            k_Info.s32_FileCount = BitConverter.ToUInt16(header, 28);
            return true;
        }

        /// <summary>
        /// Extracts the cabinet into s_Folder, or into memory for the folder "MEMORY". Each file is
        /// first offered to evBeforeCopyFile (all are taken when nothing is attached); each one taken
        /// is then reported to evAfterCopyFile. Throws when the cabinet cannot be read or gcab fails.
        /// </summary>
        public void ExtractFile(string s_CabFile, string s_Folder)
        {
            var toMemory = s_Folder == Memory;
            var tempFolder = Gcab.CreateTempFolder();
            _tempFolder = tempFolder;
            try
            {
                _gcab.Run(tempFolder, "-x", "-C", tempFolder, Path.GetFullPath(s_CabFile));

                foreach (var path in Directory.GetFiles(tempFolder, "*", SearchOption.AllDirectories))
                {
                    var name = path.Substring(tempFolder.Length + 1);
                    var fullPath = toMemory
                        ? Memory + "\\" + name.Replace(Path.DirectorySeparatorChar, '\\')
                        : Path.Combine(s_Folder, name);

                    var beforeCopy = evBeforeCopyFile;
                    var info = new kCabinetFileInfo { s_FullPath = fullPath, s32_Size = (int)new FileInfo(path).Length };
                    if (beforeCopy != null && !beforeCopy(info))
                    {
                        continue;
                    }

                    byte[] content = null;
                    if (toMemory)
                    {
                        content = File.ReadAllBytes(path);
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
                        File.Copy(path, fullPath, true);
                    }

                    var afterCopy = evAfterCopyFile;
                    if (afterCopy != null)
                    {
                        afterCopy(fullPath, content);
                    }
                }
            }
            finally
            {
                CleanUp();
            }
        }

        /// <summary>
        /// Kills a running gcab; the interrupted call then throws OperationCanceledException.
        /// </summary>
        public void AbortOperation()
        {
            _gcab.Abort();
        }

        /// <summary>
        /// Removes what an extraction left in the temp folder.
        /// </summary>
        public void CleanUp()
        {
            var tempFolder = Interlocked.Exchange(ref _tempFolder, null);
            if (tempFolder != null && Directory.Exists(tempFolder))
            {
                Directory.Delete(tempFolder, true);
            }
        }
    }
}
