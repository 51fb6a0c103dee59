/*
 * Opens a CAB gauge file by extracting it into the working directory on the base class's
 * background worker. Once extraction has finished, GetOpenedGauge converts the extracted files
 * into a component view model.
 */
using System.ComponentModel;
using CabLib;
using GaugeBuilder.ViewModel.Components;
using GaugeBuilder.ViewModel.Converters;

namespace GaugeBuilder.Helpers
{
    public sealed class AsyncOpenCabFileStrategy : AsyncFileBase, OpenFileHelper.IOpenGaugeStrategy, IDoToFileStrategy
    {
        private Extract _extractor;
        /// <summary>
        /// Creates the extractor lazily; assigning a new one aborts and cleans up the previous one.
        /// </summary>
        private Extract _Extractor
        {
            get
            {
                if (_extractor == null)
                {
                    _extractor = new Extract();
                }
                return _extractor;
            }
            set
            {
                if(_extractor!=null)
                {
                    _extractor.AbortOperation();
                    _extractor.CleanUp();
                }
                _extractor = value;
            }
        }

        public override void DoWorkAsync(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; FilePath and workingDir were set by DoToFile.
            _Extractor.ExtractFile(FilePath, workingDir.Path);
        }

        /// <summary>
        /// Reads the extracted files, so it only has meaningful input after OnDone has reported
        /// success.
        /// </summary>
        public ComponentViewModelBase GetOpenedGauge()
        {
            return ConverterHelper.Convert(workingDir);
        }
    }
}
