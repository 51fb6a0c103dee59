/*
 * Base for drag sources. It wraps the dragged UI element in a DataObject under a fixed format
 * name, which drop targets read back, and it finds the Root container enclosing the source UI. By
 * default it offers no drag effects and reports nothing as draggable.
 */
namespace GaugeBuilder.ViewModel.DragDrop
{
    using System.Windows;
    using Core.Utils;
    using View.Controls;

    public abstract class DragSourceAdvisorBase
    {
        /// <summary>
        /// GetDataObject and DropTargetAdvisorBase both use this name, so a drop target only finds
        /// dragged data stored under the same value.
        /// </summary>
        public static string DataObjectName = "ComponentDragDropData";
        private UIElement _sourceUI;

        public UIElement SourceUI
        {
            get { return _sourceUI; }
            set
            {
                if (_sourceUI == value)
                    return;

                _sourceUI = value;
            }
        }

        public virtual DragDropEffects SupportedEffects
        {
            get { return DragDropEffects.None; }
        }

        public DataObject GetDataObject(UIElement draggedElement)
        {
            return new DataObject(DataObjectName, draggedElement);
        }

        public virtual void FinishDrag(UIElement draggedElement, DragDropEffects finalEffects)
        {
        }

        public bool IsDraggable(UIElement draggedElement)
        {
            return false;
        }

        public UIElement GetTopContainer()
        {
            // The search walks up the visual tree from SourceUI to the nearest Root control.
            return VisualTreeTypeHelper.FindVisualParent<Root>(SourceUI);
        }
    }
}
