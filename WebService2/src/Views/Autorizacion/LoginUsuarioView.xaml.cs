/*
 * Login page that sets the shared navigation bar's colors when built and handles toolbar actions,
 * either replacing the whole app page with a new MasterView or opening the company website.
 */
using WebService2.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WebService2.Views.AdministracionCliente;

namespace WebService2.Views.Autorizacion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginUsuarioView : ContentPage
    {
        public LoginUsuarioView()
        {
            InitializeComponent();
            // App.Navigator is reached through the type, so these colors stay on every page shown
            // in that navigation bar.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }
        private void HomeItem_Activated(object sender, EventArgs e)
        {
            // Replacing MainPage drops the current navigation stack.
            Application.Current.MainPage = new MasterView();
        }
        private void WebEmpresa_Activated(object sender, EventArgs e)
        {
            var uri = new Uri("https://www.company.example");
            // Xamarin.Essentials hands the URI to the device's default browser.
            Launcher.OpenAsync(uri);
        }

        private void BtnIngresar_Clicked(object sender, EventArgs e)
        {
        }
    }
}
