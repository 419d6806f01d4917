/*
 * Page that recolors the shared navigation bar and offers toolbar actions to return home or open
 * an external web page.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CiudadEntidadPagoView : ContentPage
    {
        public CiudadEntidadPagoView()
        {
            InitializeComponent();
            // The change stays on the shared navigator for later pages.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        private void HomeItem_Activated(object sender, EventArgs e)
        {
            // Replacing MainPage drops the current navigation stack rather than popping back
            // through it.
            App.Current.MainPage = new MasterView();
        }

        private void WebEmpresa_Activated(object sender, EventArgs e)
        {
            Launcher.OpenAsync(new Uri("https://empresa-pagos.example"));
        }
    }
}
