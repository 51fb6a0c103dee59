/*
 * Reads a legacy gauge package in .cab form: only the Configurator.xml entry is extracted into
 * memory, then parsed to set the title, system flag and whether the gauge can be edited. The
 * properties raise change notifications through ObservableObject and are assigned only after the
 * package and its XML have been read. A failure leaves them as they were.
 */
using CabLib;
using GalaSoft.MvvmLight;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace GaugeBuilder.Model.Wizard
{
    public class Pre2014GaugeInfo : ObservableObject, IGaugeInfo
    {
        bool _Supported = false;
        bool _SystemGauge = false;
        string _Title;

        public string Title
        {
            get { return _Title; }
            set
            {
                // Set raises PropertyChanged only when the value actually changes.
                Set(() => this.Title, ref _Title, value);
            }
        }

        public bool SystemGauge
        {
            get { return _SystemGauge; }
            set
            {
                Set(() => this.SystemGauge, ref _SystemGauge, value);
            }
        }

        public bool Supported
        {
            get { return _Supported; }
            set
            {
                Set(() => this.Supported, ref _Supported, value);
            }
        }

        public void ReadFromCab(string cabPath)
        {
            Boolean bl_R;

            Extract o_Extract = new Extract();
            CabLib.Extract.kHeaderInfo o_Temp;

            try
            {
                // Filled by the after-copy handler. It stays null when no non-empty
                // Configurator.xml entry was copied or its content failed to parse, and the check
                // below turns that into an exception.
                XDocument configXml = null;

                // Attach to BeforeCopyFile event and if detected file is Configurator.xml then return true, otherwise false
                o_Extract.evBeforeCopyFile += (i) => i.s_FullPath.Equals("MEMORY\\Configurator.xml", StringComparison.InvariantCultureIgnoreCase) && i.s32_Size > 0;

                // Attach to AfterCopyFile event (called after each file extraction)
                o_Extract.evAfterCopyFile += (s, d) =>
                {
                    try
                    {
                        // DTD processing is prohibited and no resolver is set, so a document
                        // carrying a DTD raises XmlException and is treated as not a gauge.
                        var settings = new XmlReaderSettings
                        {
                            DtdProcessing = DtdProcessing.Prohibit,
                            XmlResolver = null,
                            IgnoreWhitespace = true
                        };
                        using (var reader = XmlReader.Create(new MemoryStream(d), settings))
                        {
                            configXml = XDocument.Load(reader);
                        }
                    }
                    catch(XmlException)
                    {
                        // No need to do anything.
                        configXml = null;
                    }
                };

                // Is it a file cabinet, return true/false
                bl_R = o_Extract.IsFileCabinet(cabPath, out o_Temp);
                if (bl_R)
                {
                    // Extract one file from cabinet (only Configurator.xml will be extracted)
                    o_Extract.ExtractFile(cabPath, "MEMORY");
                }
                else
                {
                    throw new FileFormatException("Not a .CAB file");
                }

                if (configXml == null)
                {
                    throw new FileFormatException("Not a gauge file");
                }

                // A missing title attribute yields null.
                Title = (string) configXml.Root.Attribute("title");
                // A missing system attribute means false; the bool conversion accepts "true",
                // "false", "1" or "0" and throws FormatException on other text.
                SystemGauge = (bool?)configXml.Root.Attribute("system") ?? false;
                // Editable only when the root has no direct child named "progressbar".
                Supported = ! configXml.Root.Elements("progressbar").Any();
            }
            finally
            {
                // CleanUp runs after success and after every throw above.
                o_Extract.CleanUp();
            }
        }
    }
}
