/*
 * Builds the XAML page, then recolors the shared navigation bar green with white text; one toolbar
 * handler swaps the app's root page for a new MasterView, another opens a fixed website
 * externally.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CiudadObituarioView : ContentPage
    {
        public CiudadObituarioView()
        {
            InitializeComponent();
            // The bar belongs to the app-wide navigator, so this color stays for other pages until
            // something resets it.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        private void HomeItem_Activated(object sender, EventArgs e)
        {
            // Replacing MainPage drops the current navigation stack instead of pushing onto it.
            Application.Current.MainPage = new MasterView();
        }

        private void WebEmpresa_Activated(object sender, EventArgs e)
        {
            var uri = new Uri("https://vallesereno.example");
            Launcher.OpenAsync(uri);
        }
    }
}
