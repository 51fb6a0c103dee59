using System.Windows;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace Core.Utils
{
    [ComVisible(false)]
    public static class VisualTreeTypeHelper
    {
        // finds the first visual parent of type T in the visual tree of the child
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            // GetParent throws on a child that is not a Visual or Visual3D. The result stops at
            // the first match, not the nearest of all ancestors.
            var parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) return null;

            //check if the parent matches the type you're looking for
            var parent = parentObject as T;
            return parent ?? FindVisualParent<T>(parentObject);
        }

        //finds the first visual child of type T
        public static T FindVisualChild<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                var result = (child as T) ?? FindVisualChild<T>(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}
