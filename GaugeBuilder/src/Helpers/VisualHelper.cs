using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GaugeBuilder.Helpers
{
    /// <summary>
    /// Visual-tree lookups; every search is depth-first and returns the first match in child order.
    /// </summary>
    public static class VisualHelper
    {
        /// <summary>
        /// Searches the main window each time it is read; the result is null when nothing named
        /// Workspace exists.
        /// </summary>
        public static Grid Workspace { get { return Application.Current.MainWindow.FindChild<Grid>("Workspace"); } }

        public static ScrollViewer LayersScrollViewer
        {
            get
            {
                // Takes the first open window that contains the layers scroll viewer.
                return Application.Current.Windows.Cast<Window>().Select(window => window.FindChild<ScrollViewer>("layersScrollViewer")).FirstOrDefault(r => r != null);
            }
        }

        public static Rectangle SelectedLayersItem
        {
            get
            {
                // The selected row is recognised only by its exact fill color, so changing that
                // brush color breaks this lookup.
                return LayersScrollViewer == null ? null : LayersScrollViewer.FindChild<Rectangle>(rectangle =>
                {
                    var brush = rectangle.Fill as SolidColorBrush;
                    if (brush != null)
                    {
                        string color = brush.Color.ToString();
                        return color == "#FFBBBBBB";
                    }
                    return false;
                });
            }
        }

        public static T FindChild<T>(this DependencyObject depObj, string childName) where T : DependencyObject
        {
            if (depObj == null) return null;

            // The cast assumes every match of T is a FrameworkElement; a T that is not would throw
            // here.
            if ((depObj is T) && ((FrameworkElement)depObj).Name == childName)
                return depObj as T;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                var result = FindChild<T>(child, childName);
                if (result != null) return result;
            }
            return null;
        }

        public static T FindChild<T>(this DependencyObject depObj, System.Predicate<T> predicate) where T : DependencyObject
        {
            if (depObj == null) return null;

            // The node itself is tested before its children, so an outer match wins over a nested
            // one.
            if ((depObj is T) && predicate((depObj as T)))
                return depObj as T;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                var result = FindChild<T>(child, predicate);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Collects every match, including nested matches inside an earlier one, in depth-first
        /// order.
        /// </summary>
        public static List<T> FindAllChildren<T>(this DependencyObject depObj, System.Predicate<T> predicate) where T : DependencyObject
        {
            var result = new List<T>();
            if (depObj == null) return result;

            if ((depObj is T) && predicate((depObj as T)))
                result.Add(depObj as T);

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                var children = FindAllChildren(child, predicate);
                result.AddRange(children);
            }
            return result;
        }

        /// <summary>
        /// Unlike FindChild, the starting node itself is never returned, only its descendants.
        /// </summary>
        public static T FindFirstVisualChild<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                if (child is T)
                {
                    return (T)child;
                }

                var childOfChild = FindFirstVisualChild<T>(child);
                if (childOfChild != null) return childOfChild;
            }

            return null;
        }

        public static T FindElementByDataContext<T>(this DependencyObject depObj, object dataContext) where T : DependencyObject
        {
            if (depObj == null) return null;

            if ((depObj is T) && ((FrameworkElement)depObj).IsPossibleDataContext(dataContext))
                return depObj as T;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                var result = FindElementByDataContext<T>(child, dataContext);
                if (result != null) return result;
            }
            return null;
        }

        public static bool IsPossibleDataContext(this FrameworkElement element, object dataContext)
        {
            var currentDataContext = element.DataContext;

            return IsSubViewModel(currentDataContext, dataContext);
        }

        /// <summary>
        /// True when the models are the same reference, or when model sits anywhere in curModel's
        /// nested Parts tree.
        /// </summary>
        public static bool IsSubViewModel(object curModel, object model)
        {
            if (curModel == model)
                return true;

            var viewModelWithParts = curModel as GaugeBuilder.ViewModel.Components.ViewModelWithParts;
            if (viewModelWithParts == null)
                return false;

            for (int i = 0; i < viewModelWithParts.Parts.Count; i++)
            {
                bool isSubViewModel = IsSubViewModel(viewModelWithParts.Parts[i], model);
                if (isSubViewModel)
                    return true;
            }

            return false;
        }
    }
}
