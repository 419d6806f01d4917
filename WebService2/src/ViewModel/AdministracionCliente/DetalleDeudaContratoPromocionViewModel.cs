/*
 * Pays a contract plan's installments under a campaign (DetalleDeudaContratoPromocionView), as
 * DetalleDeudaContratoViewModel does for the plain plan: the CRM marks which pending installments
 * the campaign covers (Habilitado, with its reduced late fee); only those can be ticked (a tick on
 * another is undone), ticking one ticks the earlier ones, and Pagar opens the payment confirmation
 * with the campaign's id.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using WebService2.Model.Comun;
using WebService2.Views.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>
    /// Each SelectableData row holds its own ticked state. Activar and Desactivar adjust the ticks,
    /// and both finish by recomputing MontoTotal through CalculaMonto.
    /// </summary>
    public class DetalleDeudaContratoPromocionViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        private bool isEnabled;
        /// <summary>
        /// The sum of installment plus late fee over the ticked rows, set only by CalculaMonto.
        /// </summary>
        private decimal _montoTotal;
        private bool _isRefreshing;
        private ObservableCollection<SelectableData<CuotasPendientesPagoModel>> _colDetalleDeudaContrato = new ObservableCollection<SelectableData<CuotasPendientesPagoModel>>();
        #endregion

        #region Propiedades
        public long IdDocumento { get; set; }
        public string NumeroPlan { get; set; }
        public string Producto { get; set; }
        public long IdPromocion { get; set; }

        public bool IsEnabled
        {
            get => isEnabled;
            set => SetProperty(ref isEnabled, value);
        }

        public decimal MontoTotal
        {
            get => _montoTotal;
            set => SetProperty(ref _montoTotal, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public ObservableCollection<SelectableData<CuotasPendientesPagoModel>> ColDetalleDeudaContrato
        {
            get => _colDetalleDeudaContrato;
            set => SetProperty(ref _colDetalleDeudaContrato, value);
        }
        #endregion

        #region Constructores
        public DetalleDeudaContratoPromocionViewModel(long pIdDocumento, string pNumeroPlan, string pProducto, long pIdPromocion)
        {
            IdDocumento = pIdDocumento;
            NumeroPlan = pNumeroPlan;
            Producto = pProducto;
            IdPromocion = pIdPromocion;
            apiService = new ApiService();
            IsEnabled = true;
            // The load is started but not awaited, so the constructor goes on to set Producto on
            // MainViewModel while the list may still be loading.
            ObtenerListaDetalleContrato();
            MainViewModel.GetInstance().Producto = pProducto;
        }
        #endregion

        #region Metodos
        internal async void ObtenerListaDetalleContrato()
        {
            IsRefreshing = true;
            var vConexion = await apiService.CheckConnection();
            if (!vConexion.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vConexion.Message, "Aceptar");
                IsRefreshing = false;
                await App.Navigator.PopAsync();
                return;
            }

            // A null answer becomes an empty collection, so the Any check below still runs on it
            // and sends the user back.
            ColDetalleDeudaContrato = await App.ManagerCrm.GetObtieneListaCuotasPromocionAsyn(IdPromocion, IdDocumento, NumeroPlan)
                ?? new ObservableCollection<SelectableData<CuotasPendientesPagoModel>>();
            IsRefreshing = false;

            // An empty list, or rows of which none is enabled for the campaign, closes the page.
            if (!ColDetalleDeudaContrato.Any(p => p.Data.Habilitado))
            {
                await Application.Current.MainPage.DisplayAlert("Información", "No se tienen cuotas pendientes para esta campaña", "Aceptar");
                await App.Navigator.PopAsync();
                return;
            }
            // Reached only when at least one row is enabled.
            await Application.Current.MainPage.DisplayAlert("Información", "Active las cuotas que desea pagar", "Aceptar");
        }

        //activar los checkbox de las cuotas a pagar; las que la campaña no alcanza no se pueden tildar
        public void Activar(int CuotaMaxima)
        {
            // Example with installments 1 to 4, where 1 to 3 are enabled: Activar(3) ticks 1 and
            // 2, leaves 3 as it is and unticks 4. Activar(4) finds 4 not enabled, so it only
            // unticks 4 and leaves 1 to 3 untouched.
            bool vHabilitada = ColDetalleDeudaContrato.Any(p => p.Data.NumeroCuota == CuotaMaxima && p.Data.Habilitado);
            foreach (var l in ColDetalleDeudaContrato)
            {
                if (!l.Data.Habilitado)
                {
                    l.Selected = false;
                }
                else if (vHabilitada && l.Data.NumeroCuota < CuotaMaxima)
                {
                    l.Selected = true;
                }
            }
            CalculaMonto();
        }

        //desactivar los checkbox de las cuotas a pagar
        public void Desactivar(int CuotaMinima)
        {
            // Clears every row numbered above CuotaMinima and leaves that row and the lower ones
            // alone: with 1 to 4 ticked, Desactivar(2) keeps 1 and 2 and clears 3 and 4.
            foreach (var l in ColDetalleDeudaContrato)
            {
                if (l.Data.NumeroCuota > CuotaMinima)
                {
                    l.Selected = false;
                }
            }
            CalculaMonto();
        }

        //calcula los montos a pagar
        public void CalculaMonto()
        {
            // Ticked rows of installment 100 with fee 5 and installment 100 with fee 0 give 205.
            // No ticked row gives 0.
            MontoTotal = ColDetalleDeudaContrato.Where(p => p.Selected).Sum(p => p.Data.ValorCuota + p.Data.ValorMora);
        }
        #endregion

        #region Comandos
        public ICommand PagarCommad => new RelayCommand(Pagar);
        private async void Pagar()
        {
            // IsEnabled stays cleared for the whole run and is set back on every exit path.
            IsEnabled = false;
            // Ticked rows in list order. The first of them supplies NitFactura, NombreFactura and
            // TipoCambio.
            var vSeleccion = ColDetalleDeudaContrato.Where(p => p.Selected).Select(p => p.Data).ToList();
            if (vSeleccion.Count == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "Debe seleccionar la(s) cuota(s) que desea pagar", "Aceptar");
                IsEnabled = true;
                return;
            }

            // The connection is checked only after a selection exists. A failure keeps the page
            // and its ticks.
            var vConexion = await apiService.CheckConnection();
            if (!vConexion.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vConexion.Message, "Aceptar");
                IsEnabled = true;
                return;
            }

            var vPrimera = vSeleccion.First();
            // Convert.ToInt32 needs NumeroPlan to be numeric text. The range runs from the lowest
            // to the highest ticked number, so ticks 2 and 3 give "2-3" with count 2. The amount
            // goes in US$, with the campaign id cast to int.
            MainViewModel.GetInstance().ConfirmacionPago = new ConfirmacionPagoViewModel(IdDocumento, Convert.ToInt32(NumeroPlan), "US$", MontoTotal,
                vSeleccion.Min(p => p.NumeroCuota) + "-" + vSeleccion.Max(p => p.NumeroCuota), vSeleccion.Count, (int)IdPromocion, Producto,
                vPrimera.NitFactura, vPrimera.NombreFactura, vPrimera.TipoCambio);
            await App.Navigator.PushAsync(new ConfirmacionPagoView());
            // Re-enabled once the push completes.
            IsEnabled = true;
        }
        #endregion
    }
}
