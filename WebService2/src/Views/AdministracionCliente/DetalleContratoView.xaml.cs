/*
 * A XAML page whose constructor loads its markup and recolors the app's shared navigation bar; its
 * two toolbar handlers either replace the whole app with a new MasterView or open a fixed web
 * address in the device browser.
 */
using System;
using WebService2.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalleContratoView : ContentPage
    {
        public DetalleContratoView()
        {
            InitializeComponent();
            
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        void HomeItem_Activated(System.Object sender, System.EventArgs e)
        {
            Application.Current.MainPage = new MasterView();
        }

        void WebEmpresa_Activated(System.Object sender, System.EventArgs e)
        {
            var uri = new Uri("https://empresa.example");
            Launcher.OpenAsync(uri);
        }
    }
}
