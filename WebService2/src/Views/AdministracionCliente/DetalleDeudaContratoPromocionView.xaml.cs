/*
 * Code-behind for a page over the shared view model's DetalleDeudaContratoPromocion: it colors the
 * navigation bar, lets toolbar items reset to MasterView or open a website, and turns switch
 * toggles into Activar or Desactivar calls with an installment number taken from row selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WebService2.Model;
using WebService2.Model.AdministracionCliente;
using WebService2.ViewModel;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalleDeudaContratoPromocionView : ContentPage
    {
        public DetalleDeudaContratoPromocionView()
        {
            InitializeComponent();
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;

        }

        void HomeItem_Activated(object sender, EventArgs e)
        {
            // Replaces the whole main page instead of pushing, so the current navigation stack is
            // dropped.
            Application.Current.MainPage = new MasterView();
        }

        void WebEmpresa_Activated(object sender, EventArgs e)
        {
            var uri = new Uri("https://empresa.example");
            Launcher.OpenAsync(uri);
        }

        void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                // When switched on, uses the highest NumeroCuota among selected rows, e.g.
                // selected 1, 2, 3 gives Activar(3); Max throws if no row is selected.
                List<CuotasPendientesPagoModel> lista = MainViewModel.GetInstance().DetalleDeudaContratoPromocion.ColDetalleDeudaContrato.Where(p=>p.Selected).Select(p=>p.Data).ToList();
                short max = lista.Max(p => p.NumeroCuota);
                MainViewModel.GetInstance().DetalleDeudaContratoPromocion.Activar(max);
            }
            else
            {
                // When switched off, uses the lowest NumeroCuota among unselected rows, e.g.
                // unselected 4, 5 gives Desactivar(4); Min throws if every row is selected.
                List<CuotasPendientesPagoModel> lista = MainViewModel.GetInstance().DetalleDeudaContratoPromocion.ColDetalleDeudaContrato.Where(p => !p.Selected).Select(p => p.Data).ToList();
                short min = lista.Min(p => p.NumeroCuota);
                MainViewModel.GetInstance().DetalleDeudaContratoPromocion.Desactivar(min);
            }
   
        }
    }
}
