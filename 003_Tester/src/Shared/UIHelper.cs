using System.Windows;
using System.Windows.Media;

namespace Shared
{
    public static class UIHelper
    {
        /// <summary>
        /// Depth-first search of the visual tree below parent for the first T named childName (any
        /// T when the name is empty); null when there is none.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found && (string.IsNullOrEmpty(childName) || (child as FrameworkElement)?.Name == childName))
                    return found;
                T below = FindChild<T>(child, childName);
                if (below != null)
                    return below;
            }
            return null;
        }
    }
}
