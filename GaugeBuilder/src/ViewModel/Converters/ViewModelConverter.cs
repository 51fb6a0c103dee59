/*
 * Builds component view models from XML config. Convert loads the working directory's default
 * config file and passes its root to ConvertXElement, which picks a strategy by element name and
 * lets that strategy create the view model. ConvertXElementsAndReplace runs the same per-element
 * path to rebuild an existing view model's parts.
 */
using System;
using System.Windows;
using System.Xml.Linq;
using GaugeBuilder.ViewModel.Components;
using System.Collections.Generic;
using Core.Utils;
using GaugeBuilder.Helpers;
using System.IO;

namespace GaugeBuilder.ViewModel.Converters
{
	internal class ViewModelConverter : DependencyObject, IConvertFromXml, IHaveDirPath
	{
		public string DirPath
		{
			get;
			set;
		}

		#region IConvertFromXml implementation
		public void ConvertXElementsAndReplace(WorkingDir workingDir, IEnumerable<XElement> childElements, ComponentViewModelBase viewModel)
		{
			// Only view models with parts are changed; any other view model is left as it was and
			// the elements are ignored.
			if (viewModel is ViewModelWithParts)
			{
				(viewModel as ViewModelWithParts).Parts.Clear();

				foreach (var childElement in childElements)
				{
					var childViewModel = ConvertXElement(workingDir, childElement);
					// Elements whose strategy yields null add no part, so the rebuilt part list
					// can be shorter than childElements.
					if (childViewModel != null)
					{
						(viewModel as ViewModelWithParts).AddPart(childViewModel);
					}
				}
			}
		}

		public ComponentViewModelBase ConvertXElement(WorkingDir workingDir, XElement element)
		{
			var strategy = _SelectStrategy(element);
			if (strategy != null)
			{
				return strategy.Convert(workingDir);
			}
			return null;
		}

		public ComponentViewModelBase Convert(WorkingDir workingDir)
		{
			var fileName = workingDir.Combine(FileHelper.DefaultConfigFileName);
			if (File.Exists(fileName))
			{
				var doc = XDocument.Load(fileName);
				if (doc != null)
				{
					return ConvertXElement(workingDir, doc.Root);
				}
			}
			else
			{
				// A missing config file is an error here, not a null result.
				throw new FileNotFoundException();
			}
			return null;
		}
		#endregion

		#region Private methods
		private ElementConversionStrategyBase _SelectStrategy(XElement Element)
		{
			// Matching uses only the local name, so namespaces do not matter, but it is
			// case-sensitive: "Gauge" falls to the default branch. Only "progressbar" builds its
			// strategy without the element.
			switch (Element.Name.LocalName)
			{
				case "gauge":
					return new GaugeElementConversionStrategy(Element);

				case "icon":
					return new IconElementConversionStrategy(Element);

				case "speedometer":
					return new SpeedometerElementConversionStrategy(Element);

				case "progressbar":
					return new NotifyOnConversionStrategy();

				case "range":
					return new RangeElementConversionStrategy(Element);

				case "image":
					return new ImageElementConversionStrategy(Element);

				case "tickscale":
					return new TickScaleElementConversionStrategy(Element);

				case "tick":
					return new TickElementConversionStrategy(Element);

				case "tickvalue":
					return new TickValueElementConversionStrategy(Element);

				default:
					return new NoConversionStrategy();
			}
		}
		#endregion
	}
}
