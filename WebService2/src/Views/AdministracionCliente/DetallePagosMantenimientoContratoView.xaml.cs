/*
 * Backs a contract-maintenance payment detail page. The constructor recolors the shared
 * App.Navigator bar, toolbar handlers reset the app to MasterView or open an external site, and
 * the switch handler reads installment rows from the singleton MainViewModel's
 * DetalleDeudaContrato and passes one installment number to Activar or Desactivar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WebService2.Model.AdministracionCliente;
using WebService2.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetallePagosMantenimientoContratoView : ContentPage
    {
        public DetallePagosMantenimientoContratoView()
        {
            InitializeComponent();
            // Establecer colores principales de la NavigationPage
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        private void HomeItem_Activated(object sender, EventArgs e)
        {
            // Replacing MainPage drops the current navigation stack instead of pushing a page.
            Application.Current.MainPage = new MasterView();
        }

        private void WebEmpresa_Activated(object sender, EventArgs e)
        {
            Uri uri = new Uri("https://www.empresa.example");
            Xamarin.Essentials.Launcher.OpenAsync(uri);
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                List<CuotasPendientesPagoModel> lista = MainViewModel.GetInstance().DetalleDeudaContrato.ColDetalleDeudaContrato.Where(p => p.Selected).Select(p => p.Data).ToList();
                // Selected installments 1, 2 and 3 give ultimaCuota 3, so Activar(3) runs; with no
                // selected row, Max throws InvalidOperationException.
                short ultimaCuota = lista.Max(p => p.NumeroCuota);
                MainViewModel.GetInstance().DetalleDeudaContrato.Activar(ultimaCuota);
            }
            else
            {
                List<CuotasPendientesPagoModel> lista = MainViewModel.GetInstance().DetalleDeudaContrato.ColDetalleDeudaContrato.Where(p => !p.Selected).Select(p => p.Data).ToList();
                // Unselected installments 4 and 5 give primeraCuota 4, passed to Desactivar.
                short primeraCuota = lista.Min(p => p.NumeroCuota);
                MainViewModel.GetInstance().DetalleDeudaContrato.Desactivar(primeraCuota);
            }
        }
    }
}
