/*
 * Shows a compiled XAML page that sets the Version element's text to the version number from a
 * platform service resolved through DependencyService.
 */
using WebService2.DependencyServices;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuView : ContentPage
    {
        public MenuView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the Version element.
            Version.Text = DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();
        }
    }
}
