/*
 * Manages a folder for file work: either one the caller names or a new temporary one named by a
 * random hex number under a base folder. Every constructor makes sure the folder exists, and the
 * helpers build paths inside it or list its files. Only an explicit Dispose of a temporary folder
 * deletes it, after clearing attributes on everything below it; the finalizer deletes nothing.
 * IsHandedOverTo tells whether another object now holds this same instance.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;

namespace Core.Utils {
    [ComVisible (false)]
    public class WorkingDir : IDisposable {
        private readonly string path;
        private readonly bool temporary;
        private static readonly Random r = new Random ();

        /// <summary>
        /// The folder is created if it is missing; with temporary false it is kept on disposal.
        /// </summary>
        public WorkingDir (string path, bool temporary) {
            this.path = path;
            this.temporary = temporary;
            if (!Directory.Exists (path)) {
                Directory.CreateDirectory (path);
            }
        }

        public WorkingDir () : this (CreateTempPath (System.IO.Path.GetTempPath ()), true) {
        }

        public WorkingDir (string baseDir) : this (CreateTempPath (baseDir), true) {
        }

        public void Dispose () {
            Dispose (true);
            GC.SuppressFinalize (this);
        }

        /// <summary>
        /// Tries random non-negative numbers written in hex, such as 255 giving "ff", until the
        /// name is unused; the constructor creates the folder itself.
        /// </summary>
        private static string CreateTempPath (string baseDir) {
            string wrkDir;
            do {
                wrkDir = System.IO.Path.Combine (baseDir, r.Next ().ToString ("x"));
            } while (Directory.Exists (wrkDir));
            return wrkDir;
        }

        ~WorkingDir () {
            Dispose (false);
        }

        public string Path {
            get { return path; }
        }

        /// <summary>
        /// Path.Combine returns path1 unchanged when it is rooted, so the result may lie outside
        /// this folder.
        /// </summary>
        public string Combine (string path1) {
            return System.IO.Path.Combine (path, path1);
        }

        public string Combine (string path1, string path2) {
            return System.IO.Path.Combine (path, path1, path2);
        }

        /// <summary>
        /// Combines a path with the WorkingDir specified here
        /// </summary>
        /// <param name="paths">The series of paths to combine</param>
        /// <returns>The combined path</returns>
        public string Combine (params string[] paths) {
            return System.IO.Path.Combine (path, System.IO.Path.Combine (paths));
        }

        public string[] GetFiles () {
            return Directory.GetFiles (path);
        }

        public string[] GetFiles (string searchPattern) {
            return Directory.GetFiles (path, searchPattern);
        }

        public string[] GetFiles (string searchPattern, SearchOption searchOption) {
            return Directory.GetFiles (path, searchPattern, searchOption);
        }

        protected virtual void Dispose (bool disposing) {
            // Attributes are reset to Normal first so that read-only files or folders do not make
            // the recursive delete fail.
            if (disposing && temporary && Directory.Exists (path)) {
                var dir = new DirectoryInfo (path);
                foreach (FileInfo file in dir.EnumerateFiles ("*", SearchOption.AllDirectories)) {
                    file.Attributes = FileAttributes.Normal;
                }
                foreach (DirectoryInfo subdir in dir.EnumerateDirectories ("*", SearchOption.AllDirectories)) {
                    subdir.Attributes = FileAttributes.Normal;
                }
                Directory.Delete (path, true);
            }
        }
		
        /// <summary>
        /// Checks if this working directory has been handed over to the object
        /// </summary>
        /// <param name="obj">The object to check</param>
        /// <returns>True if the object is an IHaveWorkingDir and the working directory object is the same as this</returns>
        public bool IsHandedOverTo (object obj) {
            if (obj == null) {
                return false;
            }
            var ihwd = obj as IHaveWorkingDir;
            // References are compared, so a different WorkingDir for the same path gives false.
            return ihwd != null && ihwd.WorkingDir == this;
        }
    }
}
