/*
 * Code-behind for the menu whose buttons lead to obituaries, payment places and contracts. The
 * burial-obituary handler shows the burial-service list in the menu's body; the payment-place
 * handler pushes a new page onto the app-wide navigation page.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuView : ContentView
    {
        public MenuView()
        {
            InitializeComponent();
            
        }

        private void BtnObituario_Clicked(object sender, EventArgs e)
        {
            
        }

        private void BtnObituarioEntierro_Clicked(object sender, EventArgs e)
        {
            Views.AdministracionCliente.ObituarioEntierroView obituarioEntierroView = new Views.AdministracionCliente.ObituarioEntierroView();
            ContendedorCuerpo.Children.Clear();
            ContendedorCuerpo.BindingContext = obituarioEntierroView.BindingContext;
            ContendedorCuerpo.Children.Add(obituarioEntierroView.Content);
        }

        private void BtnInhumado_Clicked(object sender, EventArgs e)
        {
           
        }

        private async void BtnEntidadPago_Clicked(object sender, EventArgs e)
        {
            // Needs App.Navigator to be set before the tap. Because the handler is async void, its
            // caller cannot await the push.
            await App.Navigator.PushAsync(new Views.AdministracionCliente.EntidadPagoView());
            
        }

        private void BtnContratosPagos_Clicked(object sender, EventArgs e)
        {
            
        }
    }
}
