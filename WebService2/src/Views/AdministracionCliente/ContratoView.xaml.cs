/*
 * Page whose constructor recolors the shared navigation bar, with toolbar items that reset the app
 * to MasterView or open a website, and a button that shows a timed refresh on the contract list.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContratoView : ContentPage
    {
        public string NumeroContrato;

        public ContratoView()
        {
            InitializeComponent();
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }
        private void HomeItem_Activated(object sender, EventArgs e)
        {
            // Replacing MainPage swaps the whole root, so this page and its navigation stack are
            // left behind.
            Application.Current.MainPage = new MasterView();
        }
        void WebEmpresa_Activated(object sender, EventArgs e)
        {
            Uri uri = new Uri("https://empresa.example");
            Xamarin.Essentials.Launcher.OpenAsync(uri);
        }
        async void Boton_Clicked(object sender, EventArgs e)
        {
            ctrlListaContrato.IsRefreshing = true;
            ctrlListaContrato.IsEnabled = false;
            // The list stays disabled with its spinner for 3.5 seconds; nothing is loaded
            // meanwhile.
            await System.Threading.Tasks.Task.Delay(3500);
            ctrlListaContrato.IsRefreshing = false;
            ctrlListaContrato.IsEnabled = true;
        }
    }
}
