using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using CabLib;
using Core.Utils;
using GaugeBuilder.Helpers;
using GaugeBuilder.Model.Wizard;
using GaugeBuilder.ViewModel.Converters;
using Xunit;

namespace GaugeBuilder.Tests.Cab
{
    /// <summary>
    /// Reading gauge files: the wizard's gauge info and the open strategy's extraction. The
    /// cabinets are made here through CabLib's Compress (gcab).
    /// </summary>
    public class GaugeFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "GaugeFileTests" + Guid.NewGuid().ToString("N"));

        public GaugeFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A cabinet holding an image and, unless config is "", Configurator.xml; for a null config a
        /// text file that is not a cabinet.
        /// </summary>
        private string MakeCab(string name, string config)
        {
            var path = Path.Combine(_folder, name);
            if (config == null)
            {
                File.WriteAllText(path, "not a cabinet");
                return path;
            }
            var image = Path.Combine(_folder, "A1.png");
            File.WriteAllText(image, "image");
            var files = new ArrayList { new[] { image, "A1.png" } };
            if (config != "")
            {
                var xml = Path.Combine(_folder, "Configurator.xml");
                File.WriteAllText(xml, config);
                files.Add(new[] { xml, "Configurator.xml" });
            }
            new Compress().CompressFileList(files, path, true, true, 1);
            return path;
        }

        private string Files(WorkingDir workingDir)
        {
            return string.Join(",", workingDir.GetFiles().Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        }

        /// <summary>
        /// Holds back the BackgroundWorker's completion (it reaches the WPF main window) and tells
        /// when the work has finished.
        /// </summary>
        private sealed class HeldCompletion : SynchronizationContext
        {
            public readonly ManualResetEventSlim Posted = new ManualResetEventSlim();
            public RunWorkerCompletedEventArgs Args;

            public static HeldCompletion Run(Action start)
            {
                var context = new HeldCompletion();
                var previous = Current;
                SetSynchronizationContext(context);
                try { start(); }
                finally { SetSynchronizationContext(previous); }
                return context;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                Args = state as RunWorkerCompletedEventArgs;
                Posted.Set();
            }
        }

        [Theory]
        [InlineData("speed.cab", "<gauge title=\"Speed\" system=\"true\"><icon /></gauge>", "Speed|True|True")]
        [InlineData("old.CAB", "<gauge title=\"Old\"><progressbar /></gauge>", "Old|False|False")]
        [InlineData("picture.cab", null, "FileFormatException: Not a .CAB file")]
        [InlineData("images.cab", "", "FileFormatException: Not a gauge file")]
        [InlineData("broken.cab", "<gauge title=", "FileFormatException: Not a gauge file")]
        [InlineData("speed.zip", "<gauge title=\"Speed\" />", "ArgumentException: filePath")]
        public void GaugeInfoReadsTitleSystemAndSupportFromConfigurator(string name, string config, string expected)
        {
            var path = MakeCab(name, config);
            string actual;
            try
            {
                var info = GaugeInfoFactory.Build(path);
                actual = info.Title + "|" + info.SystemGauge + "|" + info.Supported;
            }
            catch (Exception e)
            {
                actual = e.GetType().Name + ": " + e.Message;
            }
            Assert.Equal(expected, actual);
        }

        [Theory]
        [InlineData("gauge.CAB", true)]
        [InlineData("gauge.txt", false)]
        [InlineData("missing.cab", false)]
        public void OpenFileOpensOnlyAnExistingCabFile(string name, bool opens)
        {
            var path = name == "missing.cab" ? Path.Combine(_folder, name) : MakeCab(name, "<gauge />");
            var workingDir = new WorkingDir(Path.Combine(_folder, "work"), false);
            object doneBy = null;
            var completion = HeldCompletion.Run(() => OpenFileHelper.OpenFile(workingDir, path, (s, e) => doneBy = s));

            Assert.Equal(opens, completion.Posted.Wait(opens ? 30000 : 0));
            Assert.Equal(opens ? "A1.png,Configurator.xml" : "", Files(workingDir));
            // The fallback reports done at once, with no gauge.
            Assert.Equal(opens, doneBy == null);
            Assert.True(opens || ((OpenFileHelper.IOpenGaugeStrategy)doneBy).GetOpenedGauge() == null);
        }

        [Fact]
        public void SaveStrategyReportsDoneOnlyThroughTheWorkersCompletion()
        {
            // With no gauge set nothing is written; OnDone waits for the held completion.
            var strategy = new AsyncSaveCabFileStrategy();
            var done = 0;
            strategy.OnDone += (s, e) => done++;
            var workingDir = new WorkingDir(Path.Combine(_folder, "work"), false);
            var completion = HeldCompletion.Run(() => strategy.DoToFile(workingDir, Path.Combine(_folder, "gauge.cab")));

            Assert.True(completion.Posted.Wait(30000));
            Assert.Null(completion.Args.Error);
            Assert.Equal(0, done);
        }

        [Fact]
        public void ConfiguratorBoundsReadWithAPointWhateverTheCulture()
        {
            var element = XElement.Parse("<image left=\"12.5\" top=\"7.25\" width=\"40\" height=\"0.5\" />");
            var read = typeof(ElementConversionStrategyBase).GetMethod("GetBoundsFromElement", BindingFlags.NonPublic | BindingFlags.Static);
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(new Rect(12.5, 7.25, 40, 0.5), read.Invoke(null, new object[] { element }));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("<dial />", "A1.png,Configurator.xml", null)]
        [InlineData("", "A1.png", typeof(FileNotFoundException))]
        [InlineData(null, "", typeof(FileNotFoundException))]
        public void OpenCabStrategyExtractsIntoTheWorkingDirAndConvertsConfigurator(string config, string files, Type error)
        {
            var path = MakeCab("gauge.cab", config);
            var workingDir = new WorkingDir(Path.Combine(_folder, "work"), false);
            var strategy = new AsyncOpenCabFileStrategy();
            var completion = HeldCompletion.Run(() => strategy.DoToFile(workingDir, path));

            Assert.True(completion.Posted.Wait(30000));
            Assert.Equal(config == null, completion.Args.Error != null);
            Assert.Equal(files, Files(workingDir));
            // An unknown root element gives no gauge; a missing Configurator.xml throws.
            var exception = Record.Exception(() => Assert.Null(strategy.GetOpenedGauge()));
            Assert.Equal(error, exception?.GetType());
        }
    }
}
