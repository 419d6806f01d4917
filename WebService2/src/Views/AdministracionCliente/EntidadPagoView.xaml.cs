/*
 * Page whose toolbar items either reset the app's root page to a new MasterView or open an
 * external website.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntidadPagoView : ContentPage
    {
        public EntidadPagoView()
        {
            InitializeComponent();
            // These colors are set on the shared App.Navigator, so they stay in effect for other
            // pages shown in it.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        private void HomeItem_Activated(object sender, System.EventArgs e)
        {
            // Replacing MainPage discards the current navigation stack instead of pushing onto it.
            Application.Current.MainPage = new MasterView();
        }

        private void WebEmpresa_Activated(object sender, System.EventArgs e)
        {
            var url = new System.Uri("https://www.empresa.example");
            // The returned task is not awaited, so the handler returns before the browser opens.
            Xamarin.Essentials.Launcher.OpenAsync(url);
        }
    }
}
