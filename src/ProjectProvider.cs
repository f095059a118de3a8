/*
 * Visual-tree search helpers built on VisualTreeHelper: three find descendants of a given type and
 * one finds the nearest ancestor. They differ in search order. ClearTextFile and GetChildOfType go
 * depth-first, CopyPciture checks each node's direct children before descending, and PrintBitmap
 * walks parents upward.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace IxdaRex
{
    public static class ProjectProvider
    {    
        /// <summary>
        /// Lazily yields every descendant of type T in depth-first pre-order, including descendants
        /// of matches. A null node yields nothing.
        /// </summary>
        private static IEnumerable<T> ClearTextFile<T>(this DependencyObject node) where T : DependencyObject
        {
            if (node != null)
            {
                    var childrenCount = VisualTreeHelper.GetChildrenCount(node);
            
                    for (var counter = 0; counter < childrenCount; counter++)
                    {
                        var child = VisualTreeHelper.GetChild(node, counter);
            
                        if (child is T)
                        { 
                            yield return (T) child;
                        }
            
                        foreach (var nextOfKin in ProjectProvider.ClearTextFile<T>(child))
                        {
                            yield return nextOfKin;
                        }
                    }
            }
        }

        /// <summary>
        /// Search for a child of given type
        /// </summary>
        /// <typeparam name="T">Child type</typeparam>
        /// <param name="depObj">Parent item</param>
        /// <returns>Return child control or null</returns>
        public static T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) 
            {
                return null;
            }

            int childrenCount = VisualTreeHelper.GetChildrenCount(depObj);

            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                // A non-matching child is replaced by the first match in its own subtree, or null.
                // The first hit in depth-first order therefore wins, and a match is returned
                // without looking inside it.
                if (!(child is T))
                    child = GetChildOfType<T>(child);

                if (child is T)
                {
                    return (T) child;
                }
            }

            return null;
        }


        /// <summary>
        /// Search for a child of given type, checking the direct children first
        /// </summary>
        /// <typeparam name="T">Child type</typeparam>
        /// <param name="depObj">Parent item</param>
        /// <returns>Return child control or null</returns>
        public static T CopyPciture<T>(FrameworkElement depObj) where T : FrameworkElement
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(depObj);
            var unwrapEventArgsCall = new FrameworkElement[childrenCount];

            for (int i = 0; i < childrenCount; i++)
            {
                // Children that are not FrameworkElements are stored as null and skipped below, so
                // their subtrees are never searched.
                var child = VisualTreeHelper.GetChild(depObj, i) as FrameworkElement;
                unwrapEventArgsCall[i] = child;

                if ( child is T )
                    return child as T;
            }

            // Descends one child at a time, so this is not a full breadth-first search. For
            // root→A→A1→X and root→B→Y, with both X and Y of type T, X is returned although Y is
            // shallower.
            for ( int i = 0; i < childrenCount; i ++ )
            {
                if ( unwrapEventArgsCall[i] != null )
                {
                    T tempChild2 = CopyPciture<T>(unwrapEventArgsCall[i]);
                    if ( tempChild2 != null )
                        return tempChild2;
                }
            }

            return null;
        }


        /// <summary>
        /// Search for a parent of given type
        /// </summary>
        /// <typeparam name="T">Parent type</typeparam>
        /// <param name="depObj">Child item</param>
        /// <returns>Return parent control or null</returns>
        public static T PrintBitmap<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Starts at the parent, so depObj itself is never returned even if it is a T. Returns
            // null once the root of the visual tree is passed.
            DependencyObject parent = VisualTreeHelper.GetParent(depObj);
            if ( parent == null ) return null;

            T currentWrapper = parent as T;
            return  currentWrapper != null ? currentWrapper : PrintBitmap<T>(parent);
        }
    }
}
