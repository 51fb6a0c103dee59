/*
 * Runs one file job per instance on a BackgroundWorker, with the job itself supplied by a subclass
 * through DoWorkAsync. DoToFile stores the working directory and file path, wires the handlers and
 * starts the worker. The completion handler shows any error, raises OnDone, and on success resets
 * the main view model's change state. The static helpers remove the application's temporary folder
 * tree.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Core.Service;
using Core.Utils;
using MainWindow = GaugeBuilder.MainWindow;

namespace GaugeBuilder.Helpers
{
    public abstract class AsyncFileBase : DependencyObject, IDisposable, IHaveDirPath
    {
        /// <summary>
        /// Null until DoToFile runs; a non-null worker is what marks the instance as already used.
        /// </summary>
        protected BackgroundWorker BackgroundWorker;
        public string DirPath { get; set; }
        /// <summary>
        /// FilePath and workingDir are set by DoToFile before the worker starts, so DoWorkAsync can
        /// read them.
        /// </summary>
        protected string FilePath;
        protected WorkingDir workingDir;
        /// <summary>
        /// Runs on a pool thread; an exception thrown here reaches the completion handler as
        /// e.Error.
        /// </summary>
        public abstract void DoWorkAsync(object sender, DoWorkEventArgs e);

        public void Dispose()
        {
            if (BackgroundWorker != null)
            {
                BackgroundWorker.Dispose();
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// BackgroundWorker raises this on the synchronization context captured by RunWorkerAsync,
        /// so on the UI thread when DoToFile was called from it.
        /// </summary>
        protected void _BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Errors are shown to the user, and OnDone sees them in e.Error.
            if (e.Error != null)
            {
                // An UnauthorizedAccessException gets the "Access denied" caption; every other
                // exception gets "Error".
                ServiceLocator.UIService.ShowErrorMessage(e.Error is UnauthorizedAccessException ? "Access denied" : "Error", e.Error.Message);
            }
            
            if (OnDone != null)
            {
                // OnDone runs before ChangesMade is reset, so its handlers still see the old
                // value.
                OnDone.Invoke(this, e);
            }

            // Finishing without an error marks the document as unchanged. IsOpening is cleared
            // one second later on a pool thread, so model-change messages during that window can
            // be told apart from user edits.
            if (e.Error != null)
                return;
            MainWindow.MainWindowViewModel.ChangesMade = false;
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(1000);

                MainWindow.MainWindowViewModel.IsOpening = false;
            });
        }

        /// <summary>
        /// One-shot and non-blocking: it returns as soon as the worker is started, and completion
        /// is reported through OnDone.
        /// </summary>
        public void DoToFile(WorkingDir workingDir, string filename)
        {
            if (BackgroundWorker == null)
            {
                this.workingDir = workingDir;
                FilePath = filename;
                BackgroundWorker = new BackgroundWorker();
                BackgroundWorker.DoWork += DoWorkAsync;
                BackgroundWorker.RunWorkerCompleted += _BackgroundWorker_RunWorkerCompleted;
                BackgroundWorker.RunWorkerAsync();
            }
            else
            {
                // A second call throws because the worker and its handlers are bound to the first
                // file.
                throw new Exception("Do not reuse this instance. Create another.");
            }
        }

        public event EventHandler OnDone;
        /// <summary>
        /// Deletes depth first, so for A containing B, B is removed before A; on IOException or
        /// UnauthorizedAccessException the delete is tried once more and a second failure
        /// propagates.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            var directories = Directory.GetDirectories(path);
            foreach (var directory in directories)
            {
                DeleteDirectory(directory);
            }
            try
            {
                Directory.Delete(path, true);
            }
            catch (IOException)
            {
                Directory.Delete(path, true);
            }
            catch (UnauthorizedAccessException)
            {
                Directory.Delete(path, true);
            }
        }

        public static void DeleteTemporaryFiles()
        {
            // The folder sits under the user's temp path; if it does not exist, nothing happens.
            var tempFolder = Path.Combine(Path.GetTempPath(), FileHelper.GaugeBuilderDirName);
            if (Directory.Exists(tempFolder))
            {
                DeleteDirectory(tempFolder);
            }
        }
    }
}
