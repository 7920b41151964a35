/*
 * An Entry whose font size can be set as a multiple of a named platform size. FontSizeFactor and
 * NamedFontSize each register a static change callback that casts the bindable back to
 * RoundedEntry and runs the same recompute step. The two properties can therefore be set in either
 * order, and the later change sees both values.
 */
using Xamarin.Forms;

namespace SolmeZa.Helpers.Components
{
    public class RoundedEntry: Entry
    {
        public static readonly BindableProperty FontSizeFactorProperty = BindableProperty.Create("FontSizeFactor", typeof(double), typeof(RoundedEntry), 1.0, BindingMode.OneWay, null, OnFontSizeFactorChanged);

        public double FontSizeFactor
        {
            get { return (double)GetValue(FontSizeFactorProperty); }
            set { SetValue(FontSizeFactorProperty, value); }
        }

        static void OnFontSizeFactorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RoundedEntry)bindable).OnFontSizeChangedImpl();
        }

        public static readonly BindableProperty NamedFontSizeProperty = BindableProperty.Create("NamedFontSize", typeof(NamedSize), typeof(RoundedEntry), NamedSize.Small, BindingMode.OneWay, null, OnNamedFontSizeChanged);

        public NamedSize NamedFontSize
        {
            get { return (NamedSize)GetValue(NamedFontSizeProperty); }
            set { SetValue(NamedFontSizeProperty, value); }
        }

        static void OnNamedFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RoundedEntry)bindable).OnFontSizeChangedImpl();
        }

        /// <summary>
        /// Recomputes only when the factor differs from exactly 1.0, otherwise FontSize stays as it
        /// is. The base size is looked up for Label, not Entry: if Small resolved to 14, a factor
        /// of 1.5 would give 21.
        /// </summary>
        protected virtual void OnFontSizeChangedImpl()
        {
            if (FontSizeFactor != 1.0)
            {
                FontSize = FontSizeFactor * Device.GetNamedSize(NamedFontSize, typeof(Label));
            }
        }
    }

}
