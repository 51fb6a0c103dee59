/*
 * Drag-and-drop rules for component views, one pair per component kind: a source advisor that
 * decides whether a visual may be dragged, and a target advisor that decides how other items can
 * be dropped onto it. Each source allows only moving, and only for an element whose DataContext is
 * that advisor's component view model. Each target shows a visual copy of the dragged element as
 * its adorner, turns pixel snapping off, and lists drop strategies whose second type argument is
 * always its own component type; existing component view models get move strategies and NewItem
 * view models get add strategies.
 */
using Core.DragDrop;
using GaugeBuilder.ViewModel.Components;
using GaugeBuilder.ViewModel.NewItem;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace GaugeBuilder.ViewModel.DragDrop
{
	#region Tick Value
	public class TickValueDragSourceAdvisor : DragSourceAdvisorBase, IDragSourceAdvisor
	{
		public override DragDropEffects SupportedEffects { get { return DragDropEffects.Move; } }

		/// <summary>
		/// Returns false for null or for a UIElement that is not a FrameworkElement, since only a
		/// FrameworkElement has a DataContext; the is test also accepts subclasses of
		/// TickValueComponentViewModel.
		/// </summary>
		public bool IsDraggable(UIElement draggedElement)
		{
			if ((draggedElement != null) && (draggedElement is FrameworkElement))
			{
				var Visual = (draggedElement as FrameworkElement);
				return Visual.DataContext is TickValueComponentViewModel;
			}
			return false;
		}
	}

	/// <summary>
	/// Accepts moves of existing ticks and tick values onto a tick value, and new ticks or tick
	/// values through the add-after-self strategy.
	/// </summary>
	public class TickValueDropTargetAdvisor : DropTargetAdvisorBase, IDropTargetAdvisor
	{
		/// <summary>
		/// The adorner is built from the element carried in the drag data, drawn as a visual copy
		/// rather than the element itself.
		/// </summary>
		public override FrameworkElement GetAdornerContent(IDataObject obj)
		{
			var Element = _ExtractElement(obj);
			return DrawVisualCopy(Element);
		}

		/// <summary>
		/// Snapping is fixed off: the getters return constants and the setters discard any value,
		/// so setting PixelSnapEnabled to true still reads back false.
		/// </summary>
		public bool PixelSnapEnabled { get { return false; } set { } }

		/// <summary>
		/// Zero distance matches the disabled snapping; setting 5 is discarded and 0 is read back.
		/// </summary>
		public int PixelSnapDistance { get { return 0; } set { } }

		protected override IList<IDropStrategy> _GetRelevantStrategies()
		{
			return new List<IDropStrategy>()
			{
				new MoveDropStrategy<TickComponentViewModel, TickValueComponentViewModel>(),
				new MoveDropStrategy<TickValueComponentViewModel, TickValueComponentViewModel>(),
				new AddAfterSelfDropStrategy<NewItemTickViewModel, TickValueComponentViewModel>(),
				new AddAfterSelfDropStrategy<NewItemTickValueViewModel, TickValueComponentViewModel>()
			};
		}
	}
	#endregion

	#region Tick
	public class TickDragSourceAdvisor : DragSourceAdvisorBase, IDragSourceAdvisor
	{
		public override DragDropEffects SupportedEffects { get { return DragDropEffects.Move; } }

		/// <summary>
		/// Same checks as the tick value source, but only a TickComponentViewModel context makes
		/// the element draggable.
		/// </summary>
		public bool IsDraggable(UIElement draggedElement)
		{
			if ((draggedElement != null) && (draggedElement is FrameworkElement))
			{
				var Visual = (draggedElement as FrameworkElement);
				return Visual.DataContext is TickComponentViewModel;
			}
			return false;
		}
	}

	public class TickDropTargetAdvisor : DropTargetAdvisorBase, IDropTargetAdvisor
	{
		public override FrameworkElement GetAdornerContent(IDataObject obj)
		{
			var Element = _ExtractElement(obj);
			return DrawVisualCopy(Element);
		}

		public bool PixelSnapEnabled { get { return false; } set { } }

		public int PixelSnapDistance { get { return 0; } set { } }

		/// <summary>
		/// Mirrors the tick value list with the target type swapped, so a tick target accepts
		/// exactly the same dragged types as a tick value target.
		/// </summary>
		protected override IList<IDropStrategy> _GetRelevantStrategies()
		{
			return new List<IDropStrategy>()
			{
				new MoveDropStrategy<TickComponentViewModel, TickComponentViewModel>(),
				new MoveDropStrategy<TickValueComponentViewModel, TickComponentViewModel>(),
				new AddAfterSelfDropStrategy<NewItemTickViewModel, TickComponentViewModel>(),
				new AddAfterSelfDropStrategy<NewItemTickValueViewModel, TickComponentViewModel>()
			};
		}
	}
	#endregion

	#region Tick Scale
	public class TickScaleDragSourceAdvisor : DragSourceAdvisorBase, IDragSourceAdvisor
	{
		public override DragDropEffects SupportedEffects { get { return DragDropEffects.Move; } }

		public bool IsDraggable(UIElement draggedElement)
		{
			if ((draggedElement != null) && (draggedElement is FrameworkElement))
			{
				var Visual = (draggedElement as FrameworkElement);
				return Visual.DataContext is TickScaleComponentViewModel;
			}
			return false;
		}
	}

	public class TickScaleDropTargetAdvisor : DropTargetAdvisorBase, IDropTargetAdvisor
	{
		public override FrameworkElement GetAdornerContent(IDataObject obj)
		{
			var Element = _ExtractElement(obj);
			return DrawVisualCopy(Element);
		}

		public bool PixelSnapEnabled { get { return false; } set { } }

		public int PixelSnapDistance { get { return 0; } set { } }

		/// <summary>
		/// Tick scale targets take moved icons, speedometers, images and other tick scales. New
		/// ticks and tick values use AddDropStrategy, while new tick scales and images use
		/// AddAfterSelfDropStrategy, so the two groups go through different add strategies.
		/// </summary>
		protected override IList<IDropStrategy> _GetRelevantStrategies()
		{
			var Strategies = new List<IDropStrategy>()
			{
				new MoveDropStrategy<IconComponentViewModel, TickScaleComponentViewModel>(),
				new MoveDropStrategy<SpeedometerComponentViewModel, TickScaleComponentViewModel>(),
				new MoveDropStrategy<ImageComponentViewModel, TickScaleComponentViewModel>(),
				new MoveDropStrategy<TickScaleComponentViewModel, TickScaleComponentViewModel>(),

				new AddDropStrategy<NewItemTickViewModel, TickScaleComponentViewModel>(),
				new AddDropStrategy<NewItemTickValueViewModel, TickScaleComponentViewModel>(),

				new AddAfterSelfDropStrategy<NewItemTickScaleViewModel, TickScaleComponentViewModel>(),
				new AddAfterSelfDropStrategy<NewItemImageViewModel, TickScaleComponentViewModel>()
			};

			return Strategies;
		}
	}
	#endregion

	#region Icon
	public class IconDragSourceAdvisor : DragSourceAdvisorBase, IDragSourceAdvisor
	{
		public override DragDropEffects SupportedEffects { get { return DragDropEffects.Move; } }

		public bool IsDraggable(UIElement draggedElement)
		{
			if ((draggedElement != null) && (draggedElement is FrameworkElement))
			{
				var Visual = (draggedElement as FrameworkElement);
				return Visual.DataContext is IconComponentViewModel;
			}
			return false;
		}
	}

	public class IconDropTargetAdvisor : DropTargetAdvisorBase, IDropTargetAdvisor
	{
		public override FrameworkElement GetAdornerContent(IDataObject obj)
		{
			var Element = _ExtractElement(obj);
			return DrawVisualCopy(Element);
		}

		public bool PixelSnapEnabled { get { return false; } set { } }

		public int PixelSnapDistance { get { return 0; } set { } }

		/// <summary>
		/// Icon targets accept only moved images and tick scales; new tick scales and images use
		/// the add-after-self strategy, and a new range is the one new item handled with
		/// AddDropStrategy. Moving another icon onto an icon has no strategy here.
		/// </summary>
		protected override IList<IDropStrategy> _GetRelevantStrategies()
		{
			return new List<IDropStrategy>()
			{
				new MoveDropStrategy<ImageComponentViewModel, IconComponentViewModel>(),
				new MoveDropStrategy<TickScaleComponentViewModel, IconComponentViewModel>(),

				new AddAfterSelfDropStrategy<NewItemTickScaleViewModel, IconComponentViewModel>(),
				new AddAfterSelfDropStrategy<NewItemImageViewModel, IconComponentViewModel>(),

				new AddDropStrategy<NewItemRangeViewModel, IconComponentViewModel>()
			};
		}
	}
	#endregion

	#region Speedometer
	public class SpeedometerDragSourceAdvisor : DragSourceAdvisorBase, IDragSourceAdvisor
	{
		public override DragDropEffects SupportedEffects { get { return DragDropEffects.Move; } }

		public bool IsDraggable(UIElement draggedElement)
		{
			if ((draggedElement != null) && (draggedElement is FrameworkElement))
			{
				var Visual = (draggedElement as FrameworkElement);
				return Visual.DataContext is SpeedometerComponentViewModel;
			}
			return false;
		}
	}

	public class SpeedometerDropTargetAdvisor : DropTargetAdvisorBase, IDropTargetAdvisor
	{
		public override FrameworkElement GetAdornerContent(IDataObject obj)
		{
			var Element = _ExtractElement(obj);
			return DrawVisualCopy(Element);
		}

		public bool PixelSnapEnabled { get { return false; } set { } }

		public int PixelSnapDistance { get { return 0; } set { } }

		/// <summary>
		/// Speedometer targets accept only moved images, unlike image and tick scale targets which
		/// also accept speedometers; a new image with ID is the only new item taken through
		/// AddDropStrategy.
		/// </summary>
		protected override IList<IDropStrategy> _GetRelevantStrategies()
		{
			return new List<IDropStrategy>()
			{
				new MoveDropStrategy<ImageComponentViewModel, SpeedometerComponentViewModel>(),
				new AddAfterSelfDropStrategy<NewItemTickScaleViewModel, SpeedometerComponentViewModel>(),
				new AddAfterSelfDropStrategy<NewItemImageViewModel, SpeedometerComponentViewModel>(),
				new AddDropStrategy<NewItemImageWithIDViewModel, SpeedometerComponentViewModel>()
			};
		}
	}
	#endregion

	#region Image
	public class ImageDragSourceAdvisor : DragSourceAdvisorBase, IDragSourceAdvisor
	{
		public override DragDropEffects SupportedEffects { get { return DragDropEffects.Move; } }

		public bool IsDraggable(UIElement draggedElement)
		{
			if ((draggedElement != null) && (draggedElement is FrameworkElement))
			{
				var Visual = (draggedElement as FrameworkElement);
				return Visual.DataContext is ImageComponentViewModel;
			}
			return false;
		}
	}

	public class ImageDropTargetAdvisor : DropTargetAdvisorBase, IDropTargetAdvisor
	{
		public override FrameworkElement GetAdornerContent(IDataObject obj)
		{
			var Element = _ExtractElement(obj);
			return DrawVisualCopy(Element);
		}

		public bool PixelSnapEnabled { get { return false; } set { } }

		public int PixelSnapDistance { get { return 0; } set { } }

		/// <summary>
		/// The widest list: five moved component types, including ranges, which no other target in
		/// this file accepts as a move, plus four new item types, all added through the
		/// add-after-self strategy.
		/// </summary>
		protected override IList<IDropStrategy> _GetRelevantStrategies()
		{
			var Result = new List<IDropStrategy>()
			{
				new MoveDropStrategy<IconComponentViewModel, ImageComponentViewModel>(),
				new MoveDropStrategy<SpeedometerComponentViewModel, ImageComponentViewModel>(),
				new MoveDropStrategy<ImageComponentViewModel, ImageComponentViewModel>(),
				new MoveDropStrategy<RangeComponentViewModel, ImageComponentViewModel>(),
				new MoveDropStrategy<TickScaleComponentViewModel, ImageComponentViewModel>(),

				new AddAfterSelfDropStrategy<NewItemTickScaleViewModel, ImageComponentViewModel>(),
				new AddAfterSelfDropStrategy<NewItemRangeViewModel, ImageComponentViewModel>(),

				new AddAfterSelfDropStrategy<NewItemImageWithIDViewModel, ImageComponentViewModel>(),
				new AddAfterSelfDropStrategy<NewItemImageViewModel, ImageComponentViewModel>()
			};
			return Result;
		}
	}
	#endregion
}
