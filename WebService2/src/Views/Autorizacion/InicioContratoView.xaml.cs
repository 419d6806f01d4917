/*
 * Xamarin.Forms page that recolors the app's shared navigation bar when built, swaps the app root
 * to a MasterView from the home item, opens a fixed web address in the system browser, and shows
 * an alert when the contract picker gets a non-null selection.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Xamarin.Essentials;
using WebService2.Views.AdministracionCliente;

namespace WebService2.Views.Autorizacion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InicioContratoView : ContentPage
    {
        public InicioContratoView()
        {
            InitializeComponent();
            // App.Navigator is shared, so these colors also apply to pages shown on it afterwards.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;

        }

        private void HomeItem_Activated(object sender, System.EventArgs e)
        {
            // Replacing MainPage drops the current navigation stack instead of pushing onto it.
            Application.Current.MainPage = new MasterView();
        }

        private void WebEmpresa_Activated(object sender, System.EventArgs e)
        {
            var uri = new Uri("https://empresa.example");
            // The returned task is not awaited, so the handler returns before the browser opens.
            Launcher.OpenAsync(uri);
        }

        private void pickerContrato_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is Picker picker)
            {
                // Clearing the picker raises this event with a null item, which this check skips.
                if (picker.SelectedItem != null)
                {
                    Application.Current.MainPage.DisplayAlert("Información", "Debe ingresar su fecha de nacimiento", "Aceptar");
                }
            }


        }
    }
}
