/*
 * Page for a contract's pending installment payments that styles the shared navigation bar, offers
 * toolbar shortcuts, and forwards switch toggles to the singleton view model. Turning a switch on
 * passes the highest selected installment number to Activar; turning one off passes the lowest
 * unselected number to Desactivar.
 */
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using WebService2.Model.AdministracionCliente;
using WebService2.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetallePagosContratoView : ContentPage
    {
        public DetallePagosContratoView()
        {
            InitializeComponent();

            // Colors are set on the app-wide navigator, so they stay in effect for later pages
            // shown in it.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        private void HomeItem_Activated(object sender, EventArgs e)
        {
            // Replacing MainPage drops the current navigation stack instead of popping back.
            Application.Current.MainPage = new MasterView();
        }

        private void WebEmpresa_Activated(object sender, EventArgs e)
        {
            var uri = new Uri("https://empresa.example");
            Launcher.OpenAsync(uri);
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                List<CuotasPendientesPagoModel> cuotasSeleccionadas = MainViewModel.GetInstance().DetalleDeudaContrato.ColDetalleDeudaContrato.Where(p => p.Selected).Select(p => p.Data).ToList();
                // Example: installments 1–3 selected gives 3.
                short ultimaCuotaSeleccionada = cuotasSeleccionadas.Max(p => p.NumeroCuota);
                MainViewModel.GetInstance().DetalleDeudaContrato.Activar(ultimaCuotaSeleccionada);
            }
            else
            {
                List<CuotasPendientesPagoModel> cuotasDestildadas = MainViewModel.GetInstance().DetalleDeudaContrato.ColDetalleDeudaContrato.Where(p => !p.Selected).Select(p => p.Data).ToList();
                // Example: 1–2 selected and 3–5 unselected gives 3.
                short primeraCuotaDestildada = cuotasDestildadas.Min(p => p.NumeroCuota);
                MainViewModel.GetInstance().DetalleDeudaContrato.Desactivar(primeraCuotaDestildada);
            }
        }
    }
}
