/*
 * Code-behind for a compiled XAML page whose data and commands all come from XAML bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObituarioView : ContentPage
    {
        public ObituarioView()
        {
            // Builds the XAML tree and applies its bindings.
            InitializeComponent();
        }
    }
}
