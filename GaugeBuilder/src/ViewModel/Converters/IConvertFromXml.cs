using System.Collections.Generic;
using System.Xml.Linq;
using Core.Utils;
using GaugeBuilder.ViewModel.Components;

namespace GaugeBuilder.ViewModel.Converters
{
	/// <summary>
	/// Builds component view models from Configurator.xml.
	/// </summary>
	public interface IConvertFromXml
	{
		ComponentViewModelBase Convert(WorkingDir workingDir);

		ComponentViewModelBase ConvertXElement(WorkingDir workingDir, XElement element);

		void ConvertXElementsAndReplace(WorkingDir workingDir, IEnumerable<XElement> childElements, ComponentViewModelBase viewModel);
	}
}
