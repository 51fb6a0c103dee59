/*
 * Static entry point that forwards whole-directory conversion and child-element replacement to one
 * lazily created ViewModelConverter, so callers never hold a converter themselves.
 */
using GaugeBuilder.ViewModel.Components;
using System.Collections.Generic;
using System.Xml.Linq;

namespace GaugeBuilder.ViewModel.Converters
{
	public static class ConverterHelper
	{
		private static IConvertFromXml _xmlConverter;
		/// <summary>
		/// Creates the converter on first access and reuses that same instance for every later
		/// call.
		/// </summary>
		private static IConvertFromXml _XmlConverter
		{
			get
			{
				if (_xmlConverter == null)
				{
					_xmlConverter = new ViewModelConverter();
				}

				return _xmlConverter;
			}
		}

		public static ComponentViewModelBase Convert(Core.Utils.WorkingDir workingDir)
		{
			return _XmlConverter.Convert(workingDir);
		}

		public static void ConvertXmlAndReplaceParts(Core.Utils.WorkingDir workingDir, IEnumerable<XElement> elements, ComponentViewModelBase viewModel)
		{
			_XmlConverter.ConvertXElementsAndReplace(workingDir, elements, viewModel);
		}
	}
}
