using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CabLib;
using GaugeBuilder.ViewModel.Wizard;
using Xunit;

namespace GaugeBuilder.Tests.Wizard
{
    public class GaugeWizardViewModelTests : IDisposable
    {
        /// <summary>
        /// Stands for the main window and logs each call.
        /// </summary>
        private class Commands : IGaugeWizardCommands
        {
            public readonly List<string> Calls = new List<string>();
            public bool CanOpenWizard() { return true; }
            public void CreateIconGauge(string name, string[] iconImagePaths) { Calls.Add("icon " + name + ": " + string.Join(",", iconImagePaths.Select(Path.GetFileName))); }
            public void CreateSpeedometerGauge(string name, string backgroundImagePath, string needleImagePath) { Calls.Add("speedometer " + name + ": " + Path.GetFileName(backgroundImagePath) + "," + Path.GetFileName(needleImagePath)); }
            public void OpenExisting(string path) { Calls.Add("open " + Path.GetFileName(path)); }
        }

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "GaugeWizardTests" + Guid.NewGuid().ToString("N"));
        private readonly Commands _commands = new Commands();
        private bool _finished;

        public GaugeWizardViewModelTests()
        {
            Directory.CreateDirectory(_folder);
            foreach (var name in new[] { "a.png", "b.png", "c.png", "notes.txt" })
                File.WriteAllText(Path.Combine(_folder, name), "image");
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string In(string name)
        {
            return name == "" ? "" : Path.Combine(_folder, name);
        }

        private GaugeWizardViewModel Wizard(string gaugeDirectory = null)
        {
            var wizard = new GaugeWizardViewModel(_commands, gaugeDirectory);
            wizard.Finished += (s, e) => _finished = true;
            return wizard;
        }

        [Fact]
        public void CreatesAnIconGaugeFromANameAndTheStateImages()
        {
            var wizard = Wizard();
            wizard.GaugeName = "Fuel";
            wizard.AddIconImages(new[] { In("a.png"), In("b.png"), In("c.png") });
            wizard.SelectedIconImagePath = In("b.png");
            wizard.RemoveIconImageCommand.Execute(null);

            wizard.FinishCommand.Execute(null);

            Assert.Equal(new[] { "icon Fuel: a.png,c.png" }, _commands.Calls);
            Assert.True(_finished);
        }

        [Fact]
        public void CreatesASpeedometerGaugeFromANameABackgroundAndANeedle()
        {
            var wizard = Wizard();
            wizard.IsSpeedometerGauge = true;
            wizard.GaugeName = "Speed";
            wizard.BackgroundImagePath = In("a.png");
            wizard.NeedleImagePath = In("b.png");

            wizard.FinishCommand.Execute(null);

            Assert.Equal(new[] { "speedometer Speed: a.png,b.png" }, _commands.Calls);
            Assert.True(_finished);
        }

        private string MakeCab(string name, string config)
        {
            var path = Path.Combine(_folder, name);
            if (config == null)
            {
                File.WriteAllText(path, "not a cabinet");
                return path;
            }
            var xml = Path.Combine(_folder, "Configurator.xml");
            File.WriteAllText(xml, config);
            new Compress().CompressFileList(new ArrayList { new[] { xml, "Configurator.xml" } }, path, true, true, 1);
            return path;
        }

        [Fact]
        public void ListsTheFoldersGaugesAndOpensOnlyAnEditableOne()
        {
            MakeCab("b.cab", "<gauge title=\"Speed\" system=\"true\" />");
            MakeCab("a.cab", "<gauge title=\"Level\"><progressbar /></gauge>");
            MakeCab("c.cab", null);
            var wizard = Wizard(_folder);
            wizard.IsOpenExisting = true;

            Assert.Equal(new[] { "a.cab Level False False", "b.cab Speed True True" },
                wizard.Gauges.Select(g => string.Join(" ", g.FileName, g.Info.Title, g.Info.SystemGauge, g.Info.Supported)));
            wizard.SelectedGauge = wizard.Gauges[0];
            Assert.False(wizard.FinishCommand.CanExecute(null));

            wizard.SelectedGauge = wizard.Gauges[1];
            wizard.FinishCommand.Execute(null);

            Assert.Equal(new[] { "open b.cab" }, _commands.Calls);
            Assert.True(_finished);
        }

        /// <summary>
        /// Images are given as names in the test folder, separated by '|'; "missing.png" does not
        /// exist and notes.txt is not an image.
        /// </summary>
        [Theory]
        [InlineData(GaugeWizardChoice.IconGauge, " ", "a.png", "", "")]
        [InlineData(GaugeWizardChoice.IconGauge, "Fuel", "", "", "")]
        [InlineData(GaugeWizardChoice.IconGauge, "Fuel", "notes.txt|missing.png", "", "")]
        [InlineData(GaugeWizardChoice.SpeedometerGauge, "", "", "a.png", "b.png")]
        [InlineData(GaugeWizardChoice.SpeedometerGauge, "Speed", "", "a.png", "")]
        [InlineData(GaugeWizardChoice.SpeedometerGauge, "Speed", "", "a.png", "missing.png")]
        [InlineData(GaugeWizardChoice.SpeedometerGauge, "Speed", "", "notes.txt", "b.png")]
        [InlineData(GaugeWizardChoice.OpenExisting, "Speed", "a.png", "a.png", "b.png")]
        public void FinishNeedsANameAndImagesOrAnEditableGauge(GaugeWizardChoice choice, string name, string iconImages, string background, string needle)
        {
            var wizard = Wizard(_folder);
            wizard.Choice = choice;
            wizard.GaugeName = name;
            wizard.AddIconImages(iconImages.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(In));
            wizard.BackgroundImagePath = In(background);
            wizard.NeedleImagePath = In(needle);

            Assert.False(wizard.FinishCommand.CanExecute(null));
            wizard.Finish();
            Assert.Empty(_commands.Calls);
            Assert.False(_finished);
        }
    }
}
