/*
 * Xunit tests check three behaviours: an event-args converter passes on only a tapped item, a
 * time-gap helper returns the millisecond difference whatever the argument order, and several text
 * controls combine a named size and a factor into FontSize.
 */
using System;
using SolmeZa.Converters;
using SolmeZa.Helpers;
using SolmeZa.Helpers.Components;
using TextPhone;
using Xamarin.Forms;
using Xunit;

namespace Wallet.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ItemTappedEventArgsConverter_hands_on_the_tapped_item_and_refuses_anything_else()
        {
            var converter = new ItemTappedEventArgsConverter();
            var item = new object();

            Assert.Same(item, converter.Convert(new ItemTappedEventArgs(null, item, 0), typeof(object), null, null));
            // Anything that is not ItemTappedEventArgs, null included, must raise
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => converter.Convert(EventArgs.Empty, typeof(object), null, null));
            Assert.Throws<ArgumentException>(() => converter.Convert(null, typeof(object), null, null));
        }

        [Fact]
        public void GetTimeDiff_is_the_gap_in_milliseconds_in_either_order()
        {
            var start = new DateTime(2024, 1, 1, 10, 0, 0);
            // A 2.5 second gap is 2500 milliseconds, expected unchanged when the arguments swap.
            var end = start.AddSeconds(2.5);

            Assert.Equal(2500, Utilities.GetTimeDiff(start, end));
            Assert.Equal(2500, Utilities.GetTimeDiff(end, start));
        }

        [Theory]
        [InlineData(typeof(BigLabel))]
        [InlineData(typeof(RoundedEntry))]
        [InlineData(typeof(RoundedButton))]
        [InlineData(typeof(NumericEntry))]
        [InlineData(typeof(CustomEditor))]
        public void A_font_size_factor_of_one_leaves_the_size_and_another_scales_the_named_size(Type control)
        {
            Phone.Start();
            // Reflection lets one theory drive each control through the same property names.
            var view = (BindableObject)Activator.CreateInstance(control);
            var fontSize = control.GetProperty("FontSize");
            fontSize.SetValue(view, 33.0);

            // Before any factor is set, a named size must leave the explicit 33.0 untouched.
            control.GetProperty("NamedFontSize").SetValue(view, NamedSize.Large);
            Assert.Equal(33.0, fontSize.GetValue(view));

            control.GetProperty("FontSizeFactor").SetValue(view, 2.0);
            // A factor of 2.0 replaces 33.0 with twice Label's Large size.
            Assert.Equal(2.0 * Device.GetNamedSize(NamedSize.Large, typeof(Label)), fontSize.GetValue(view));
        }
    }
}
