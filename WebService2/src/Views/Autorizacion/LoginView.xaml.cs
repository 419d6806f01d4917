/*
 * Code-behind for the login page. It styles the shared navigation bar and handles toolbar items
 * that either reset the app to the main view or open the company website in an external handler.
 */
using WebService2.Helpers;
using WebService2.Views.AdministracionCliente;
using System;
using WebService2.Views;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace WebService2.Views.Autorizacion
{
    public partial class LoginView : ContentPage
    {
        public LoginView()
        {
            InitializeComponent();
            // Sets the colours on the shared App.Navigator, not on this page, so they apply to the
            // whole navigation bar.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;

        }

        void HomeItem_Activated(System.Object sender, System.EventArgs e)
        {
            // Reset app back to main page...
            Application.Current.MainPage = new MasterView();
        }

        private void WebEmpresa_Activated(object sender, EventArgs e)
        {
            var uri = new Uri("https://empresa.example");
            Launcher.OpenAsync(uri);
        }

        private void BtnIngresar_Clicked(object sender, EventArgs e)
        {

        }
    }
}
