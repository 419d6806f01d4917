/*
 * Page that recolors the shared navigation bar when built, and whose handlers either replace the
 * app's root page with MasterView or open a web address outside the app.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using WebService2.Views.AdministracionCliente;
using static WebService2.Views.AdministracionCliente.MasterView;

namespace WebService2.Views.Autorizacion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CambiarPasswordView : ContentPage
    {
        public CambiarPasswordView()
        {
            InitializeComponent();

            // These colors apply to App.Navigator itself, so other pages shown in it keep them.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        private void HomeItem_Activated(object sender, System.EventArgs e)
        {
            // Replacing MainPage discards the current navigation stack instead of pushing a page.
            Application.Current.MainPage = new MasterView();
        }

        private void WebEmpresa_Activated(object sender, System.EventArgs e)
        {
            Uri url = new Uri("https://company.example");
            Launcher.OpenAsync(url);
        }
    }
}
