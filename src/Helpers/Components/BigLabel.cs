/*
 * A label whose font size can be given as a multiple of a named size. Changing either the factor
 * or the named size recomputes FontSize from both.
 */
using Xamarin.Forms;

namespace SolmeZa.Helpers.Components
{
    public class BigLabel : Label
    {
        /// <summary>
        /// Defaults to 1.0, and at that factor the label keeps the FontSize it already has.
        /// </summary>
        public static readonly BindableProperty FontSizeFactorProperty = BindableProperty.Create("FontSizeFactor", typeof(double), typeof(BigLabel), 1.0, BindingMode.OneWay, null, OnFontSizeFactorChanged);

        public double FontSizeFactor
        {
            get { return (double)GetValue(FontSizeFactorProperty); }
            set { SetValue(FontSizeFactorProperty, value); }
        }

        static void OnFontSizeFactorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((BigLabel)bindable).OnFontSizeChangedImpl();
        }

        public static readonly BindableProperty NamedFontSizeProperty = BindableProperty.Create("NamedFontSize", typeof(NamedSize), typeof(BigLabel), NamedSize.Small, BindingMode.OneWay, null, OnNamedFontSizeChanged);

        public NamedSize NamedFontSize
        {
            get { return (NamedSize)GetValue(NamedFontSizeProperty); }
            set { SetValue(NamedFontSizeProperty, value); }
        }

        static void OnNamedFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((BigLabel)bindable).OnFontSizeChangedImpl();
        }

        protected virtual void OnFontSizeChangedImpl()
        {
            // At factor 1.0 nothing is set, so NamedFontSize alone never sizes the label, and
            // moving the factor back to 1.0 keeps the last computed size. For example, factor 1.5
            // on Medium, which the text-screen platform gives as 16, sets FontSize to 24.
            if (FontSizeFactor != 1.0)
            {
                FontSize = FontSizeFactor * Device.GetNamedSize(NamedFontSize, typeof(Label));
            }
        }
    }
}
