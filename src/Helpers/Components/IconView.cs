/*
 * A plain View that carries a foreground color and a source string as one-way bindable properties
 * for whatever consumes it.
 */
using Xamarin.Forms;

namespace SolmeZa.Helpers.Components
{
    public class IconView: View
    {
        public IconView()
        {
        }

        /// <summary>
        /// Defaults to default(Color) until a binding or setter supplies a color.
        /// </summary>
        public static readonly BindableProperty ForegroundProperty = BindableProperty.Create("Foreground", typeof(Color), typeof(IconView), default(Color), BindingMode.OneWay, null, null, null, null, null);

        public Color Foreground
        {
            get { return (Color)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        /// <summary>
        /// Holds the icon source as a string that starts as null, with no parsing or checking here.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(propertyName: "Source", returnType: typeof(string), declaringType: typeof(IconView), defaultValue: default(string), defaultBindingMode: BindingMode.OneWay, null, null, null, null, null);

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
