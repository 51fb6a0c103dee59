/*
 * Saves a gauge as a CAB file. SetGaugeToSave must be called before DoToFile, because DoWorkAsync
 * does nothing without a gauge. _Fill writes Configurator.xml and copies each image into the
 * gauge's own working directory, collecting pairs of disk path and archive name. DoWorkAsync then
 * compresses that list into a temporary file beside the target and swaps it into place. When no
 * files are collected, the target is left untouched.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CabLib;
using GaugeBuilder.Model.Components.Pre2014;
using GaugeBuilder.ViewModel.Components;
using Core.Utils;

namespace GaugeBuilder.Helpers
{
    public sealed class AsyncSaveCabFileStrategy : AsyncFileBase, SaveFileAsHelper.ISaveGaugeStrategy, IDoToFileStrategy
    {
        /// <summary>
        /// The same name is used for the XML file on disk and for its entry inside the CAB.
        /// </summary>
        public static string ConfigFileName = "Configurator.xml";

        private Compress _compressor;
        /// <summary>
        /// Creates the compressor lazily; assigning a new one aborts the previous one.
        /// </summary>
        private Compress _Compressor
        {
            get
            {
                if (_compressor == null)
                {
                    _compressor = new Compress();
                }
                return _compressor;
            }
            set
            {
                if (_compressor != null)
                {
                    _compressor.AbortOperation();
                }
                _compressor = value;
            }
        }

        /// <summary>
        /// Set by SetGaugeToSave and read on the worker thread.
        /// </summary>
        private ViewModelWithParts _gaugeToSave;

        public override void DoWorkAsync(object sender, DoWorkEventArgs args)
        {
            if (_gaugeToSave != null)
            {
                const int maximumCompression = int.MaxValue;
                const bool deletePathFlag = true;
                const bool recursivePathSearchFlag = true;
                // Each entry is a two-element string array: the source path on disk, then the name
                // inside the archive.
                var fileList = new ArrayList();
                // Files are gathered in the gauge's own working directory, not in the workingDir
                // passed to DoToFile.
                _Fill(_gaugeToSave.GetWorkingDir(), fileList);

                if (fileList.Count > 0)
                {
                    var currentDirectory = Path.GetDirectoryName(FilePath);
                    // The temporary file is created in the target's folder so the final move stays
                    // on the same volume. For a root path with no directory part, the empty string
                    // makes it relative to the current directory.
                    var tempName = Path.Combine(currentDirectory ?? "", Path.GetRandomFileName());
                    _Compressor.CompressFileList(fileList,
                        tempName,
                        deletePathFlag,
                        recursivePathSearchFlag,
                        maximumCompression);
                    // The old file is deleted only after compression succeeds, so a failed
                    // compression leaves the existing target intact. File.Delete does not throw
                    // when the file is absent.
                    File.Delete(FilePath);
                    File.Move(tempName, FilePath);
                }
            }
        }

        private void _Fill(WorkingDir workingDir, ArrayList fileList)
        {
            if (_gaugeToSave != null)
            {
                var xml = new XDocument();
                xml.Add(XmlUtils.BuildXmlTreeFrom(_gaugeToSave));

                // The root element is looked up as gauge here and below; the later steps assume it
                // exists.
                _SetLngsectAttributeValue(xml.Element("gauge"));

                // Lifts each image out of its range and into the enclosing icon, so
                // <icon><range><image/></range></icon> becomes <icon><range/><image/></icon>.
                // ToList snapshots the matches before the tree is edited.
                var imageElements = xml.Element("gauge").Elements("icon").Elements("range").Elements("image").ToList();
                foreach (var element in imageElements)
                {
                    element.Parent.Parent.Add(new XElement(element));
                    element.Remove();
                }

                var iconElements = xml.Element("gauge").Elements("icon").ToList();
                foreach (var element in iconElements)
                {
                    // Sorts each icon's child elements by local name, so image now comes before
                    // range. Only elements are passed back, so text or comment children of icon
                    // are dropped; attributes are kept.
                    var orderedSubElements = element.Elements().OrderBy(x => x.Name.LocalName);
                    element.ReplaceNodes(orderedSubElements);
                }

                xml.Save(workingDir.Combine(ConfigFileName));
                {
                    if (File.Exists(workingDir.Combine(ConfigFileName)))
                    {
                        string[] item = { workingDir.Combine(ConfigFileName), ConfigFileName };
                        fileList.Add(item);

                        // DistinctBy on FilePath copies and lists each source image once, even
                        // when several components use it.
                        var imageComponentViewModels = ComponentViewModelBase.GetViewModelsOfType<ImageComponentViewModel>(_gaugeToSave).DistinctBy(x => x.FilePath).ToList();
                        foreach (var imageViewModel in imageComponentViewModels)
                        {
                            // The archive name is the Md5Helper hash of the image's FilePath plus
                            // its original extension; an existing copy with that name is reused
                            // rather than overwritten.
                            var imageFilename = Md5Helper.CalculateMd5Hash(imageViewModel.FilePath) + Path.GetExtension(imageViewModel.FilePath);
                            var copyFilePath = workingDir.Combine(imageFilename);
                            if (!File.Exists(copyFilePath))
                            {
                                File.Copy(imageViewModel.FilePath, copyFilePath);
                            }

                            item = new string[] { copyFilePath, imageFilename };
                            fileList.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only acts when the root has a lngsect attribute. It then sets system to "false" and, if
        /// an icon or speedometer child exists, sets lngsect to "Gauges". With neither child,
        /// lngsect keeps its value but system is still set.
        /// </summary>
        private static void _SetLngsectAttributeValue(XElement element)
        {
            if (element.Attribute("lngsect")!=null)
            {
                element.SetAttributeValue("system", "false");

                var subElement = element.Elements().FirstOrDefault(x => x.Name.LocalName=="icon" || x.Name.LocalName == "speedometer");
                if (subElement != null)
                {
                    var value = "";

                    switch (subElement.Name.LocalName)
                    {
                        case "icon":
                            value = "Gauges";
                            break;

                        case "speedometer":
                            value = "Gauges";
                            break;
                    }

                    element.Attribute("lngsect").Value = value;
                }
            }
        }

        /// <summary>
        /// Only stores the reference; the tree is read later, on the worker thread.
        /// </summary>
        public void SetGaugeToSave(ViewModelWithParts saveMe)
        {
            _gaugeToSave = saveMe;
        }
    }
}
