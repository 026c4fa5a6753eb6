/*
 * Registers an attached double property, ItemHeight, that can be set on any element through the
 * static accessors below.
 */
using System.Windows;
using System.Windows.Controls;

namespace Brimeria
{
    public static class ComboBoxHelper
    {
        /// <summary>
        /// The default is the double 0.0, so the unboxing cast in GetItemHeight always finds a
        /// double even when the property was never set.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.RegisterAttached("ItemHeight", typeof(double), typeof(ComboBoxHelper), new PropertyMetadata(0.0));

        public static void SetItemHeight(DependencyObject element, double value)
        {
            element.SetValue(ItemHeightProperty, value);
        }

        public static double GetItemHeight(DependencyObject element)
        {
            return (double)element.GetValue(ItemHeightProperty);
        }
    }
}
