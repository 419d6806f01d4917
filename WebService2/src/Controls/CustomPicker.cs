/*
 * A Picker with one extra bindable string, Image, stored through ImageProperty and empty by
 * default; this class itself only stores it.
 */
using Xamarin.Forms;

namespace WebService2.Controls
{
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomPicker), string.Empty);

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }
}
