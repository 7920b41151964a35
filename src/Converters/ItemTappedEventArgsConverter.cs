/*
 * Turns an ItemTappedEventArgs value into the item that was tapped, so a binding can use the item
 * directly; conversion runs one way only.
 */
using SolmeZa.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolmeZa.Converters
{
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var e = value as ItemTappedEventArgs;
            // Any other value, null included, raises ArgumentException instead of passing through
            // unchanged.
            if (e is ItemTappedEventArgs)
                return e.Item;
            else
                throw new ArgumentException("Expected value to be of type ItemTappedEventArgs", nameof(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
