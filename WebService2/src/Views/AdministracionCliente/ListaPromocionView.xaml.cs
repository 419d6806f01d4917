/*
 * Page that loads its XAML, recolors the app-wide navigation bar, and answers two events: one
 * replaces the main page with a new MasterView, the other opens a website externally.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaPromocionView : ContentPage
    {
        public ListaPromocionView()
        {
            InitializeComponent();
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }


        #region

        void HomeItem_Activated(object sender, EventArgs e)
        {
            // Assigning MainPage swaps the whole root page instead of pushing, so the current
            // navigation stack is dropped.
            Application.Current.MainPage = new MasterView();
        }
        void WebEmpresa_Activated(object sender, EventArgs e)
        {
            var url = new Uri("https://www.empresa.example");
            // Not awaited, so the handler returns while the launch continues.
            Launcher.OpenAsync(url);
        }
        #endregion
    }
}
