/*
 * Drives the installment-payment screen for one contract. The five-argument constructor loads the
 * pending installments and, in parallel, the rescission check, then publishes the product to
 * MainViewModel. Loading either closes the screen with an alert or prompts the user to tick
 * installments. Each call to Activar or Desactivar changes the ticks and recomputes MontoTotal
 * through CalculaMonto. Pagar then reads the same ticked items to build ConfirmacionPagoViewModel,
 * and BuscarPromocion opens the promotion list for the same company, business unit, document and
 * plan.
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
    public class DetalleDeudaContratoViewModel : KViewModelBase
    {
        /// <summary>
        /// Only the parameterless and five-argument constructors assign this; it is used solely for
        /// connectivity checks, while data comes from App.ManagerCrm.
        /// </summary>
        private ApiService apiService;
        private bool isEnabled;
        private decimal _montoTotal;
        private bool _isRefreshing;
        private long _idDocumento;
        private string _numeroPlan;
        private string _producto;
        private long _idEmpresa;
        private long _idUnidadNegocio;
        private long _altoPromocion;
        /// <summary>
        /// Filled asynchronously by VerificarContratoCarteraRescindir; null until that call
        /// completes, in which case the rescission alert falls back to its fixed text.
        /// </summary>
        private ResultadoModel _esContratoCarteraRescindir;        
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

        /// <summary>
        /// Each item wraps one pending installment with a Selected flag; CalculaMonto and Pagar
        /// both derive their results from the items whose flag is set.
        /// </summary>
        private ObservableCollection<SelectableData<CuotasPendientesPagoModel>> _colDetalleDeudaContrato = new ObservableCollection<SelectableData<CuotasPendientesPagoModel>>();

        public ObservableCollection<SelectableData<CuotasPendientesPagoModel>> ColDetalleDeudaContrato
        {
            get => _colDetalleDeudaContrato;
            set => SetProperty(ref _colDetalleDeudaContrato, value);
        }

        public long IdDocumento
        {
            get => _idDocumento;
            set => SetProperty(ref _idDocumento, value);
        }

        public string NumeroPlan
        {
            get => _numeroPlan;
            set => SetProperty(ref _numeroPlan, value);
        }

        public string Producto
        {
            get => _producto;
            set => SetProperty(ref _producto, value);
        }

        public long IdEmpresa
        {
            get => _idEmpresa;
            set => SetProperty(ref _idEmpresa, value);
        }

        public long IdUnidadNegocio
        {
            get => _idUnidadNegocio;
            set => SetProperty(ref _idUnidadNegocio, value);
        }

        public long AltoPromocion
        {
            get => _altoPromocion;
            set => SetProperty(ref _altoPromocion, value);
        }

        public ResultadoModel EsContratoCarteraRescindir
        {
            get => _esContratoCarteraRescindir;
            set => SetProperty(ref _esContratoCarteraRescindir, value);
        }


        /// <summary>
        /// Leaves the contract fields at their defaults and loads nothing.
        /// </summary>
        public DetalleDeudaContratoViewModel()
        {
            this.apiService = new ApiService();

            IsEnabled = true;

        }

        /// <summary>
        /// Both loads are started with async void calls and are not awaited, so the constructor
        /// returns before either finishes and the two requests run concurrently.
        /// </summary>
        public DetalleDeudaContratoViewModel(long pIdDocumento, string pNumeroPlan, string pProducto, long pIdEmpresa, long pIdUnidadNegocio)
        {
            IdDocumento = pIdDocumento;
            NumeroPlan = pNumeroPlan;
            Producto = pProducto;
            IdEmpresa = pIdEmpresa;
            IdUnidadNegocio = pIdUnidadNegocio;

            this.apiService = new ApiService();
            
            this.ObtenerListaDetalleContrato(pIdDocumento, pNumeroPlan);

            VerificarContratoCarteraRescindir(pIdDocumento);

            MainViewModel.GetInstance().Producto = pProducto;

        }


        /// <summary>
        /// The platform argument is passed through unchanged to the CRM call; the only state
        /// written is AltoPromocion.
        /// </summary>
        internal async void ObtenerListaPromocion(string pIdEmpresa, string pIdUnidadNegocio, string pPlataforma)
        {
            var connection = await this.apiService.CheckConnection();
            // Without a connection the alert is shown and the page is popped, the same exit path
            // the installment load uses.
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                this.IsRefreshing = false;
                await App.Navigator.PopAsync();
                return;
            }

            var vColPromocion = await App.ManagerCrm.GetObtenerListaPromocionesAsyn(pIdEmpresa, pIdUnidadNegocio, pPlataforma);

            if (vColPromocion != null && vColPromocion.Count == 0)
            {
                AltoPromocion = 0;                
            }
            else
            {
                AltoPromocion = 0;
            }

        }

        /// <summary>
        /// Reloads the list from the stored IdDocumento and NumeroPlan without the connection check
        /// or the alerts of ObtenerListaDetalleContrato.
        /// </summary>
        internal async void OnObtenerListaDetalleContrato()
        {
            ColDetalleDeudaContrato = await App.ManagerCrm.GetObtieneListaCuotasPendientesPorContratoAsyn(IdDocumento, NumeroPlan);
        }


        internal async void ObtenerListaDetalleContrato(long pIdDocumento, string pNumeroPlan)
        {

            // Set before the connection check so the busy indicator shows during the check; every
            // early exit that returns after this line clears it first except the empty and blocked
            // cases, which clear it on the following line before alerting.
            IsRefreshing = true;

            var connection = await this.apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                this.IsRefreshing = false;
                await App.Navigator.PopAsync();
                return;
            }

            ColDetalleDeudaContrato = await App.ManagerCrm.GetObtieneListaCuotasPendientesPorContratoAsyn(pIdDocumento, pNumeroPlan);

            // Not awaited, so the promotion request proceeds while the checks below run.
            this.ObtenerListaPromocion(IdEmpresa.ToString(), IdUnidadNegocio.ToString(), "TODOS");


            this.IsRefreshing = false;

            // A null result from the CRM skips both this branch and the ones below, leaving the
            // screen open with no alert.
            if (ColDetalleDeudaContrato != null && ColDetalleDeudaContrato.Count == 0)
            {

            await Application.Current.MainPage.DisplayAlert("Information", "No se tienen cuotas pendientes para este plan", "Aceptar");
            await App.Navigator.PopAsync();
            return;
            }

            if (ColDetalleDeudaContrato != null && ColDetalleDeudaContrato.Count > 0)
            {

                // Only the first installment is checked, so its Rescindir and Pendiente values
                // decide for the whole contract.
                SelectableData<CuotasPendientesPagoModel> vDetalleDeuda = ColDetalleDeudaContrato.FirstOrDefault();

                // Rescission is checked before pending transactions; a contract with both gets
                // only the rescission message.
                if (vDetalleDeuda != null && vDetalleDeuda.Data != null && vDetalleDeuda.Data.Rescindir > 0m)
                {

                    string vMensaje = "El contrato se encuentra en cartera a rescindir, pase por oficina para regularizar el contrato";

                    // The server message replaces the default only when the check result has
                    // arrived, is valid and carries text.
                    if (this.EsContratoCarteraRescindir != null && this.EsContratoCarteraRescindir.EsValido && !string.IsNullOrEmpty(this.EsContratoCarteraRescindir.MensajeResultado))
                        vMensaje = this.EsContratoCarteraRescindir.MensajeResultado;
                    
                    await Application.Current.MainPage.DisplayAlert("Información", vMensaje, "Aceptar");
                    await App.Navigator.PopAsync();
                    return;
                }

                if (vDetalleDeuda != null && vDetalleDeuda.Data != null && vDetalleDeuda.Data.Pendiente > 0m)
                {

                    await Application.Current.MainPage.DisplayAlert("Información", "El contrato tiene transacciones pendientes, favor Vuelva a intentar más tarde", "Aceptar");
                    await App.Navigator.PopAsync();
                    return;

                }
            }

            // Reached only when the list is non-empty and neither block applied.
            if (ColDetalleDeudaContrato != null && ColDetalleDeudaContrato.Count > 0)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "Active las cuotas que desea pagar", "Aceptar");
            }
        }

        /// <summary>
        /// Its result is read by ObtenerListaDetalleContrato when the first installment is marked
        /// for rescission.
        /// </summary>
        internal async void VerificarContratoCarteraRescindir(long pIdDocumento)
        {
            EsContratoCarteraRescindir = await App.ManagerCrm.VerificarContratoCarteraRescindir(pIdDocumento);
        }

        //activar los checkbox de las cuotas a pagar
        public void Activar(int CuotaMaxima)
        {
            // Only ticks installments; ones already ticked are left as they are. Example:
            // CuotaMaxima 4 selects installments 1, 2 and 3.
            foreach (var l in ColDetalleDeudaContrato)
            {
                if (l.Data.NumeroCuota < CuotaMaxima)
                {
                    l.Selected = true;
                }
            }
            CalculaMonto();
        }

        //desactivar los checkbox de las cuotas a pagar
        public void Desactivar(int CuotaMinima)
        {
            foreach (var l in ColDetalleDeudaContrato)
            {
                // Only clears ticks; ones at or below CuotaMinima are untouched. Example:
                // CuotaMinima 2 clears installments 3 and above.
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
            // Reset first because the loop below accumulates into the property.
            MontoTotal = 0;

            //Se verifica cuales son las cuotas a las que se les desea realizar un pago
            var vSeleccion = ColDetalleDeudaContrato.Where(p => p.Selected).Select(p => p.Data).ToList();

            //Se realiza la sumatoria del valor de las couotas y de las multas
            foreach (var l in vSeleccion)
            {
                // Each ticked installment adds its amount plus its late fee. Example: installments
                // of 100 with fee 5 and 100 with fee 0 give MontoTotal 205.
                MontoTotal = MontoTotal + l.ValorCuota + l.ValorMora;
            }

        }

        //implementacion de comandos

        //Comando para realizar el pagop de las cuotas
        public ICommand PagarCommad => new RelayCommand(Pagar);
        /// <summary>
        /// Disabling IsEnabled for the whole run and restoring it on every exit path keeps a second
        /// tap from starting another payment while the first is in progress.
        /// </summary>
        private async void Pagar()
        {

            IsEnabled = false;

            //Se verifica cuales son las cuotas a las que se les desea realizar un pago
            var selected = ColDetalleDeudaContrato.Where(p => p.Selected).Select(p => p.Data).ToList();

            // se verifica que se haya seleccionado al menos una cuota
            if (selected != null && selected.Count > 0)
            {

                //Se verifica la existencia de internet si no hay se muestra un mensaje
                var connection = await this.apiService.CheckConnection();
                if (!connection.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                    IsEnabled = true;
                    return;
                }
                //fin verificacion 
                

                var maxCuota = selected.Max(p => p.NumeroCuota);

                // With installments 3, 4 and 5 ticked, the range passed on is "3-5" and the count
                // is 3.
                var minCuota = selected.Min(p => p.NumeroCuota);

                // Invoice NIT, invoice name and exchange rate are taken from the first ticked
                // installment only.
                var vNit = selected.Select(x => x.NitFactura).FirstOrDefault();

                var vNombreFactura = selected.Select(x => x.NombreFactura).FirstOrDefault();

                decimal vTipoCambio = selected.Select(x => x.TipoCambio).FirstOrDefault();

                // MontoTotal is passed as last computed by CalculaMonto, not recomputed here;
                // NumeroPlan must hold integer text, since Convert.ToInt32 throws on non-numeric
                // input.
                MainViewModel.GetInstance().ConfirmacionPago = new ConfirmacionPagoViewModel(IdDocumento,Convert.ToInt32(NumeroPlan), "US$", MontoTotal, minCuota + "-" + maxCuota, selected.Count, 0, Producto, vNit, vNombreFactura, vTipoCambio);

                // The confirmation page reads the view model just stored in MainViewModel, so this
                // assignment must come before the push.
                await App.Navigator.PushAsync(new ConfirmacionPagoView());
            }

            // el else se activa cuando no se selecciono ninguna cuota
            else
            {
                await Application.Current.MainPage.DisplayAlert("Información", "Debe seleccionar la(s) cuota(s) que desea pagar", "Aceptar");
            }

            IsEnabled = true;
        }

        //comando para buscar promociones
        public ICommand BuscarPromocionCommand => new RelayCommand(BuscarPromocion);
        private async void BuscarPromocion()
        {
            MainViewModel.GetInstance().ListaPromocion = new ListaPromocionViewModel(IdEmpresa, IdUnidadNegocio, "TODOS", IdDocumento, NumeroPlan);
            await App.Navigator.PushAsync(new ListaPromocionView());

        }

    }
}
