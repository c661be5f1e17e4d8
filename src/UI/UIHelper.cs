using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;

namespace MobileScanner.Host.App
{
    public static class UIHelper
    {
        //Utility method to find child control.
        public static T GetChildOfType<T>(this DependencyObject depObj) where T : DependencyObject
        {
            // This is a depth-first search: each child is tested before its descendants. It
            // returns the first match in child order, or null.
            if (depObj == null) return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Returns first child of the given type, matching the name when one is supplied.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null) return null;

            T found = null;

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                // The search descends only into children not of type T, so the descendants of a T
                // with a non-matching name are never searched.
                if (!(child is T))
                {
                    found = FindChild<T>(child, childName);
                    if (found != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var element = child as FrameworkElement;
                    if (element != null && element.Name == childName)
                    {
                        found = (T)child;
                        break;
                    }
                }
                else
                {
                    found = (T)child;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Returns first item which owns the header supplied. 
        /// </summary>
        /// <param name="Menu"></param>
        /// <param name="Header"></param>
        /// <returns>Menu Item</returns>
        public static MenuItem FindItemByHeader(this ContextMenu Menu, string Header)
        {
            foreach (var item in Menu.Items)
            {
                // Entries that are not MenuItem, such as separators, are skipped. The header
                // comparison is exact and case-sensitive.
                if (item is MenuItem)
                {
                    if (((MenuItem)item).Header.Equals(Header))
                        return (MenuItem)item;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the pixel size of an element by getting
        /// the composition matrix that has DPI & scaling transforms
        /// and applying it to the element.
        /// </summary>
        public static Size GetPixelSize(this UIElement element)
        {
            Matrix matrix;
            var source = PresentationSource.FromVisual(element);

            if (source != null)
            {
                matrix = source.CompositionTarget.TransformToDevice;
            }
            else
            {
                // An element outside a presented tree (for example, a tooltip not yet shown) has
                // no source. A temporary HwndSource then supplies the system DPI transform and is
                // disposed right after.
                using (var src = new HwndSource(new HwndSourceParameters()))
                {
                    matrix = src.CompositionTarget.TransformToDevice;
                }
            }

            // Measure the element to get the right size.
            if (element.DesiredSize == new Size())
            {
                // The element is measured only if it has not been measured yet. Infinite space
                // lets it report its own requested size.
                element.Measure(new Size(double.PositiveInfinity,double.PositiveInfinity));
            }

            // The size is transformed as a Vector so translation is ignored. For example, at a
            // scale of 1.5, 100x100 DIPs becomes 150x150 pixels.
            return (Size)matrix.Transform((Vector)element.DesiredSize);
        }
    }
}
