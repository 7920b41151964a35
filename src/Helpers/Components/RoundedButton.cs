/*
 * A Button with an Elevation value (4 by default) and a font size that can be set as a multiple of
 * a named platform size. FontSizeFactor and NamedFontSize each register a static change callback
 * that casts the bindable back to RoundedButton and runs one shared recompute step. Elevation has
 * no callback, so changing it does not touch the font size.
 */
using Xamarin.Forms;
using SolmeZa.Helpers.Enums;

namespace SolmeZa.Helpers.Components
{
    public class RoundedButton : Button
    {
        public static BindableProperty ElevationProperty = BindableProperty.Create("Elevation", typeof(float), typeof(RoundedButton), 4f, BindingMode.OneWay, null, null, null, null, null);
        public float Elevation
        {
            get { return (float)GetValue(ElevationProperty); }
            set { SetValue(ElevationProperty, value); }
        }
        public static readonly BindableProperty FontSizeFactorProperty = BindableProperty.Create("FontSizeFactor", typeof(double), typeof(RoundedButton), 1.0, BindingMode.OneWay, null, OnFontSizeFactorChanged);

        public double FontSizeFactor
        {
            get { return (double)GetValue(FontSizeFactorProperty); }
            set { SetValue(FontSizeFactorProperty, value); }
        }

        static void OnFontSizeFactorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RoundedButton)bindable).OnFontSizeChangedImpl();
        }

        public static readonly BindableProperty NamedFontSizeProperty = BindableProperty.Create("NamedFontSize", typeof(NamedSize), typeof(RoundedButton), NamedSize.Small, BindingMode.OneWay, null, OnNamedFontSizeChanged);

        public NamedSize NamedFontSize
        {
            get { return (NamedSize)GetValue(NamedFontSizeProperty); }
            set { SetValue(NamedFontSizeProperty, value); }
        }

        static void OnNamedFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RoundedButton)bindable).OnFontSizeChangedImpl();
        }

        /// <summary>
        /// Recomputes only when the factor differs from exactly 1.0, otherwise FontSize stays as it
        /// is. The base size is looked up for Label, not Button: if Small resolved to 14, a factor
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
