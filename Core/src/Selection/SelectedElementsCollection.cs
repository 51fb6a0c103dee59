using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Core.Selection
{
	/// <summary>
	/// The selected elements; every change goes through Elements, so its CollectionChanged reports
	/// each addition and removal.
	/// </summary>
	[ComVisible( false )]
	public class SelectedElementsCollection<T>
	{
		public ObservableCollection<T> Elements { get; } = new ObservableCollection<T>();

		public int Count
		{
			get { return Elements.Count; }
		}

		public void Add( T element )
		{
			Elements.Add( element );
		}

		public void RemoveAt( int index )
		{
			Elements.RemoveAt( index );
		}

		public bool Contains( T element )
		{
			return Elements.Contains( element );
		}
	}
}
