/*
 * Payment confirmation page: the constructor restyles the shared navigation bar, the toolbar items
 * return to the main view or open the company website, and two switches choose the currency. The
 * bolivianos and dollars switches are kept opposite to each other. Only the dollars handler moves
 * the highlight colour between the label pairs, and a change to either switch reaches it.
 */
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using System;
using WebService2.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmacionPagoView : ContentPage
    {
        //variables
        public string NumeroContrato;

        public ConfirmacionPagoView()
        {
            InitializeComponent();
            //camabiar el color de la barra de navegacion
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            // The bar belongs to App.Navigator rather than to this page, so these colours stay on
            // pages shown afterwards.
            App.Navigator.BarTextColor = Color.White;
        }
        private void HomeItem_Activated(object sender, EventArgs e)
        {
            // Replacing MainPage discards the current navigation stack instead of pushing a new
            // page onto it.
            App.Current.MainPage = new MasterView();
        }
        private void WebEmpresa_Activated(object sender, EventArgs e)
        {
            var uri = new Uri("https://empresa.example");
            Launcher.OpenAsync(uri);

        }
       
        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            
        }

        private void SwitchBolivianos_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value == true)
            {
                // Changing the other switch raises its Toggled event, so SwitchDolares_Toggled
                // runs and applies the label colours.
                SwitchDolares.IsToggled = false;
            }
            else
            {
                SwitchDolares.IsToggled = true;
            }
        }

        private void SwitchDolares_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value == true)
            {
                SwitchBolivianos.IsToggled = false;
                // The bolivianos labels take the dollar labels' current colour before the dollar
                // labels receive F5F6CE. Reversing this order would copy the highlight to both
                // pairs.
                LblMonedaBol.BackgroundColor = LblMonedaUss.BackgroundColor;
                LblMontoBol.BackgroundColor = LblMontoUss.BackgroundColor;   
                LblMonedaUss.BackgroundColor = Color.FromHex("F5F6CE");
                LblMontoUss.BackgroundColor = Color.FromHex("F5F6CE");

            }
            else
            {
                SwitchBolivianos.IsToggled = true;
                LblMonedaUss.BackgroundColor = LblMonedaBol.BackgroundColor;
                LblMontoUss.BackgroundColor = LblMontoBol.BackgroundColor;
                LblMonedaBol.BackgroundColor = Color.FromHex("F5F6CE");
                LblMontoBol.BackgroundColor = Color.FromHex("F5F6CE");
            }
        }
    }
}
