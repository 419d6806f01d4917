/*
 * One contract row of ContratoView. The row's buttons open the contract's detail, its payments made
 * (with the maintenance tab for a lot), its account statement, and the pending installments of its
 * main plan or of its maintenance plan. DetalleContratoViewModel runs the same actions.
 */
using GalaSoft.MvvmLight.Command;
using System.Threading.Tasks;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using WebService2.Model.Comun;
using WebService2.Views.AdministracionCliente;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>
    /// Built from one ContratoModel: the constructor copies its fields into these properties and
    /// derives the two button flags, so later changes to the model don't reach the row.
    /// DetalleContratoViewModel calls the five internal action methods directly on this instance.
    /// </summary>
    public class ContratoItemViewModel : KViewModelBase
    {
        #region Atributos
        /// <summary>
        /// Used only by EstadoCuenta, for the connection check before the CRM call.
        /// </summary>
        private ApiService apiService;
        private bool isEnabled;
        #endregion

        #region Propiedades
        public long IdDocumento { get; set; }
        public string NumeroContrato { get; set; }
        public string Estado { get; set; }
        public string Producto { get; set; }
        public string IdTipoProducto { get; set; }
        public string Region { get; set; }
        public string NombreTitular { get; set; }
        public long IdEmpresa { get; set; }
        public long IdUnidadNegocio { get; set; }
        public string NumeroPlan { get; set; }
        public string NumeroPlanMantenimiento { get; set; }

        /// <summary>
        /// Concatenation treats a null part as empty: Producto "A" with IdTipoProducto "7" shows "A
        /// (7)", and with a null IdTipoProducto it shows "A ()".
        /// </summary>
        public string ProductoView => Producto + " (" + IdTipoProducto + ")";
        public string NombreTitularView => NombreTitular;

        /// <summary>Pagar Mantenimiento: solo un lote tiene plan de mantenimiento.</summary>
        public bool EsVisible { get; set; }

        /// <summary>Pagar Cuota: solo cuando quedan cuotas por pagar en el plan principal.</summary>
        public bool EsVisiblePagado { get; set; }

        public bool IsEnabled
        {
            get => isEnabled;
            set => SetProperty(ref isEnabled, value);
        }
        #endregion

        #region Constructores
        public ContratoItemViewModel(ContratoModel pContrato)
        {
            apiService = new ApiService();
            IdDocumento = pContrato.IdDocumento;
            NumeroContrato = pContrato.NumeroContrato;
            Estado = pContrato.Estado;
            Producto = pContrato.Producto;
            IdTipoProducto = pContrato.IdTipoProducto;
            Region = pContrato.Region;
            NombreTitular = pContrato.NombreTitular;
            IdEmpresa = pContrato.IdEmpresa;
            IdUnidadNegocio = pContrato.IdUnidadNegocio;
            NumeroPlan = pContrato.NumeroPlan;
            NumeroPlanMantenimiento = pContrato.NumeroPlanMantenimiento;
            // Both a null and an empty maintenance plan number hide the maintenance button and the
            // maintenance tab in VerPagos.
            EsVisible = !string.IsNullOrEmpty(pContrato.NumeroPlanMantenimiento);
            // A count of zero or less hides Pagar Cuota.
            EsVisiblePagado = pContrato.CuotasPendientes > 0;
            IsEnabled = true;
        }
        #endregion

        #region Comandos
        /// <summary>
        /// Each read of a command property builds a new RelayCommand. All five go through Ejecutar,
        /// so any running action disables every button of the row.
        /// </summary>
        public ICommand VerDetalleCommand => new RelayCommand(() => Ejecutar(VerDetalle));
        public ICommand VerPagosCommand => new RelayCommand(() => Ejecutar(VerPagos));
        public ICommand EstadoCuentaCommand => new RelayCommand(() => Ejecutar(EstadoCuenta));
        public ICommand PagarCuotaCommand => new RelayCommand(() => Ejecutar(PagarCuota));
        public ICommand PagarMantenimientoCommand => new RelayCommand(() => Ejecutar(PagarMantenimiento));

        // deshabilita los botones de la fila mientras corre la accion
        private async void Ejecutar(System.Func<Task> pAccion)
        {
            IsEnabled = false;
            await pAccion();
            // The buttons come back only once the awaited action finishes. For the navigation
            // actions that is when PushAsync completes, and an early return inside an action still
            // re-enables them.
            IsEnabled = true;
        }
        #endregion

        #region Metodos
        internal async Task VerDetalle()
        {
            // The detail view model is stored on the shared MainViewModel before the page is
            // pushed. It receives this row, so it shows the same flags and runs these same
            // actions.
            MainViewModel.GetInstance().DetalleContrato = new DetalleContratoViewModel(this);
            await App.Navigator.PushAsync(new DetalleContratoView());
        }

        internal async Task VerPagos()
        {
            MainViewModel.GetInstance().DetallePagosContrato = new DetallePagosContratoViewModel(this);
            // For a lot the maintenance payments view model is also created, and the same flag
            // goes to the tabbed view. Otherwise the previous DetallePagosMantenimientoContrato
            // value is left in place.
            if (EsVisible)
                MainViewModel.GetInstance().DetallePagosMantenimientoContrato = new DetallePagosMantenimientoContratoViewModel(this);
            await App.Navigator.PushAsync(new DetallePagoTabbedView(EsVisible));
        }

        internal async Task EstadoCuenta()
        {
            // Without a connection the alert is shown and nothing is asked of the CRM, and the
            // row's page stays open.
            var vConexion = await apiService.CheckConnection();
            if (!vConexion.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vConexion.Message, "Aceptar");
                return;
            }

            ResultadoModel vResultado = await App.ManagerCrm.GetObtenerEstadoCuentaAsyn(IdDocumento);
            // The link is opened only when a result came back valid and carries a "Link" entry.
            // Otherwise the CRM's message is shown, or a fixed text when no result came back at
            // all.
            if (vResultado != null && vResultado.EsValido && vResultado.DatosAdicionales.ContainsKey("Link"))
                await Launcher.OpenAsync(vResultado.DatosAdicionales["Link"].ToString());
            else
                await Application.Current.MainPage.DisplayAlert("Advertencia", vResultado?.MensajeResultado ?? "No se pudo obtener el estado de cuenta", "Aceptar");
        }

        internal async Task PagarCuota()
        {
            MainViewModel.GetInstance().DetalleDeudaContrato = new DetalleDeudaContratoViewModel(IdDocumento, NumeroPlan, Producto, IdEmpresa, IdUnidadNegocio);
            await App.Navigator.PushAsync(new DetalleDeudaContratoView());
        }

        internal async Task PagarMantenimiento()
        {
            // Uses the same view model and page as PagarCuota, but with the maintenance plan
            // number and a prefixed label: Producto "A" gives "MANTENIMIENTO A". Both methods
            // write DetalleDeudaContrato, so the latest choice replaces the earlier one.
            MainViewModel.GetInstance().DetalleDeudaContrato = new DetalleDeudaContratoViewModel(IdDocumento, NumeroPlanMantenimiento, "MANTENIMIENTO " + Producto, IdEmpresa, IdUnidadNegocio);
            await App.Navigator.PushAsync(new DetalleDeudaContratoView());
        }
        #endregion
    }
}
