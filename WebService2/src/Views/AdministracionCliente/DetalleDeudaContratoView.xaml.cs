/*
 * Drives a page of debt installments: toolbar items go home or open a website, and a switch passes
 * a boundary installment number from the shared MainViewModel collection to Activar or Desactivar.
 */
using System;
using System.Linq;
using WebService2.Model.AdministracionCliente;
using WebService2.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DetalleDeudaContratoView : ContentPage
	{
		public DetalleDeudaContratoView () {
			InitializeComponent ();
            // Restyles the shared App.Navigator bar, not just this page.
            App.Navigator.BarBackgroundColor = Color.FromHex ("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        void HomeItem_Activated(object sender, EventArgs e) {
            // Replacing MainPage discards the current navigation stack rather than popping back.
            Application.Current.MainPage = new MasterView ();
        }
        void WebEmpresa_Activated(object sender, EventArgs e) {
            var link = new Uri("https://empresa.example");
            Launcher.OpenAsync(link);
        }

        void Switch_Toggled(object sender, ToggledEventArgs e) {
            if (e.Value) {
                // Switching on takes the highest selected installment number, e.g. selected 1, 2
                // and 3 gives Activar(3); Max throws if none is selected.
                var lista = MainViewModel.GetInstance().DetalleDeudaContrato.ColDetalleDeudaContrato.Where(p => p.Selected).Select(p => p.Data).ToList();
                var numeroCuota = lista.Max(p => p.NumeroCuota);
                MainViewModel.GetInstance().DetalleDeudaContrato.Activar(numeroCuota);
            } else
            {
                var lista = MainViewModel.GetInstance().DetalleDeudaContrato.ColDetalleDeudaContrato.Where(p => p.Selected == false).Select(p => p.Data).ToList();

                // Switching off takes the lowest unselected number, e.g. unselected 4 and 5 gives
                // Desactivar(4).
                var numeroCuota = lista.Min(p => p.NumeroCuota);
                MainViewModel.GetInstance().DetalleDeudaContrato.Desactivar(numeroCuota);
            }
        }
	}
}
