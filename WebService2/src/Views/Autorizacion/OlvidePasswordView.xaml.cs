/*
 * Code-behind for the forgot-password page: it builds the XAML layout, recolours the shared
 * navigation bar, and handles toolbar taps that replace the app's root page or open a website
 * externally.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace WebService2.Views.Autorizacion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OlvidePasswordView : ContentPage
    {
        public OlvidePasswordView()
        {
            InitializeComponent();
            // Sets colours on the shared App.Navigator rather than on this page alone.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        private void HomeItem_Activated(object sender, EventArgs e)
        {
            // Assigning MainPage replaces the root instead of pushing, so this page's navigation
            // stack is discarded.
            Application.Current.MainPage = new AdministracionCliente.MasterView();
        }
        private void WebEmpresa_Activated(object sender, EventArgs e)
        {
            var uri = new Uri("https://empresa.example");
            Xamarin.Essentials.Launcher.OpenAsync(uri);
        }
    }
}
