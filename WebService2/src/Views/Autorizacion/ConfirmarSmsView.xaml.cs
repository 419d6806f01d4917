/*
 * Code-behind for a XAML page that recolors the app's navigation bar when built and handles two
 * Activated events: one swaps the app's root page, the other opens a fixed web address externally.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.Autorizacion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmarSmsView : ContentPage
    {
        public ConfirmarSmsView()
        {
            InitializeComponent();
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        private void HomeItem_Activated(object sender, EventArgs e)
        {

            // Replacing MainPage drops the current navigation stack, so back navigation cannot
            // return to this page.
            Application.Current.MainPage = new AdministracionCliente.MasterView();
        }
        private void WebEmpresa_Activated(object sender, EventArgs e)
        {
            var uri = new Uri("https://empresa.example");
            Xamarin.Essentials.Launcher.OpenAsync(uri);
        }
    }
}
