/*
 * Confirms a payment of the chosen cuotas before asking the CRM for it. The constructor fills the
 * shown values, converts the dollar total to bolivianos, picks the starting currency switch from
 * pMoneda and copies the saved email; it also writes the document and plan onto the shared
 * MainViewModel. Both commands go through SolicitarPago, which disables the screen, checks
 * connection, email and the CRM reply, and returns null after a warning on any failure. On success
 * a command stores the next view model on MainViewModel and pushes its page. In every case the
 * screen is enabled again once the awaits finish.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.Comun;
using WebService2.Views.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>
    /// Confirmacion del pago de las cuotas elegidas: muestra el monto en dolares y en bolivianos
    /// (por el tipo de cambio), la moneda elegida con los interruptores (la vista los mantiene
    /// excluyentes) y el correo de la factura; pide al CRM el QR o la pagina de pago con tarjeta.
    /// </summary>
    public class ConfirmacionPagoViewModel : KViewModelBase
    {
        #region Atributos
        /// <summary>
        /// Created for each instance and used only for the connection check.
        /// </summary>
        private readonly ApiService apiService;
        /// <summary>
        /// These two plain fields raise no PropertyChanged and are read only by SolicitarPago for
        /// the request.
        /// </summary>
        private long _idDocumento;
        private int _numeroPlan;
        private string _producto;
        private string _cuotas;
        private int _numeroCuotas;
        private string _nit;
        private string _nombreFactura;
        private decimal _montoTotal;
        private decimal _montoTotalBol;
        private bool _selected;
        private bool _selectedUSS;
        private string _correo;
        private bool isEnabled;
        #endregion

        #region Constructores
        /// <summary>
        /// pMontoTotal is the amount in dollars and pTipoCambio converts it to bolivianos; pMoneda
        /// only decides which switch starts on.
        /// </summary>
        public ConfirmacionPagoViewModel(long pIdDocumento, int pNumeroPlan, string pMoneda, decimal pMontoTotal, string pCuotas, int pNumeroCuotas, int pIdPromocion, string pProducto, string pNit, string pNombreFactura, decimal pTipoCambio)
        {
            apiService = new ApiService();
            _idDocumento = pIdDocumento;
            _numeroPlan = pNumeroPlan;
            Producto = pProducto;
            Cuotas = pCuotas;
            NumeroCuotas = pNumeroCuotas;
            Nit = pNit;
            NombreFactura = pNombreFactura;
            MontoTotal = pMontoTotal;
            // Rounds to cents with Math.Round's default banker's rounding, so 10.125 becomes 10.12
            // and 10.135 becomes 10.14; 50 at 6.96 gives 348.00.
            MontoTotalBol = Math.Round(pMontoTotal * pTipoCambio, 2);
            // Only the exact text "US$" starts on dollars. Any other value, null included, starts
            // on bolivianos, so exactly one switch is on.
            SelectedUSS = pMoneda == "US$";
            Selected = !SelectedUSS;
            // Prefills the email saved by the last successful request, which SolicitarPago writes
            // back after trimming it.
            Correo = MainViewModel.GetInstance().CorreoElectronico;
            IsEnabled = true;

            // Written at construction, before any payment is requested; the plan is stored as its
            // decimal text, so 3 becomes "3".
            MainViewModel.GetInstance().IdDocumentoCO = pIdDocumento;
            MainViewModel.GetInstance().NumeroPlan = pNumeroPlan.ToString();
        }
        #endregion

        #region Propiedades
        public string Producto
        {
            get { return _producto; }
            set { SetProperty(ref _producto, value); }
        }
        public string Cuotas
        {
            get { return _cuotas; }
            set { SetProperty(ref _cuotas, value); }
        }
        public int NumeroCuotas
        {
            get { return _numeroCuotas; }
            set { SetProperty(ref _numeroCuotas, value); }
        }
        public string Nit
        {
            get { return _nit; }
            set { SetProperty(ref _nit, value); }
        }
        public string NombreFactura
        {
            get { return _nombreFactura; }
            set { SetProperty(ref _nombreFactura, value); }
        }
        public decimal MontoTotal
        {
            get { return _montoTotal; }
            set { SetProperty(ref _montoTotal, value); }
        }
        public decimal MontoTotalBol
        {
            get { return _montoTotalBol; }
            set { SetProperty(ref _montoTotalBol, value); }
        }
        /// <summary>Pago en bolivianos.</summary>
        public bool Selected
        {
            get { return _selected; }
            set { SetProperty(ref _selected, value); }
        }
        /// <summary>Pago en dolares.</summary>
        public bool SelectedUSS
        {
            get { return _selectedUSS; }
            set { SetProperty(ref _selectedUSS, value); }
        }
        public string Correo
        {
            get { return _correo; }
            set { SetProperty(ref _correo, value); }
        }
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { SetProperty(ref isEnabled, value); }
        }
        #endregion

        #region Comandos
        /// <summary>
        /// A new RelayCommand is built on each read, and it has no CanExecute, so only IsEnabled
        /// shows that a request is in progress.
        /// </summary>
        public ICommand PagarQrCommand { get { return new RelayCommand(PagarQr); } }
        private async void PagarQr()
        {
            // Null means a warning was already shown, so nothing more happens here besides
            // enabling the screen again.
            ResultadoModel vObjResultado = await SolicitarPago(true);
            if (vObjResultado != null)
            {
                // Qr and Referencia come from DatosAdicionales of the valid reply and are handed
                // to the QR page's view model.
                MainViewModel.GetInstance().ImagenQr = new ImagenQrViewModel(vObjResultado.DatosAdicionales["Qr"].ToString(), vObjResultado.DatosAdicionales["Referencia"].ToString());
                await App.Navigator.PushAsync(new ImagenQrView());
            }
            // Runs on success and on failure alike, after the push, so this screen is enabled
            // again if the user returns to it.
            IsEnabled = true;
        }

        public ICommand PagarCyberSourceCommand { get { return new RelayCommand(PagarCyberSource); } }
        private async void PagarCyberSource()
        {
            ResultadoModel vObjResultado = await SolicitarPago(false);
            if (vObjResultado != null)
            {
                // The card route's valid reply carries the payment page address under Url, and
                // WebPagoViewModel receives it.
                MainViewModel.GetInstance().WebPago = new WebPagoViewModel(vObjResultado.DatosAdicionales["Url"].ToString());
                await App.Navigator.PushAsync(new WebPagoView());
            }
            IsEnabled = true;
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Pide el pago al CRM en la moneda elegida; devuelve null (tras avisar) si no hay conexion,
        /// el correo no es valido o el CRM rechaza la solicitud.
        /// </summary>
        private async Task<ResultadoModel> SolicitarPago(bool pEsQr)
        {
            // Disabled before the first await; every exit from this method leaves it false, and
            // the calling command turns it back on.
            IsEnabled = false;
            // When offline, the method stops here with ApiService's message and no CRM call is
            // made.
            var connection = await this.apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                return null;
            }

            // IsValidEmail rejects blank text and checks the trimmed address; the same trimmed
            // form is what gets sent.
            RegexUtilities vObjValidacion = new RegexUtilities();
            if (string.IsNullOrEmpty(Correo) || !vObjValidacion.IsValidEmail(Correo))
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe ingresar un correo valido", "Aceptar");
                return null;
            }

            // The bolivianos switch decides both currency and amount, so the amount always matches
            // the code sent: Bs goes with MontoTotalBol and US$ with MontoTotal.
            string vMoneda = Selected ? "Bs" : "US$";
            decimal vMonto = Selected ? MontoTotalBol : MontoTotal;
            // The QR and card requests take the same arguments; pEsQr only picks the route.
            ResultadoModel vObjResultado = pEsQr
                ? await App.ManagerCrm.GetSolicitarPagoQrAsyn(_idDocumento, _numeroPlan, vMoneda, vMonto, Cuotas, NumeroCuotas, Nit, NombreFactura, Correo.Trim())
                : await App.ManagerCrm.GetSolicitarPagoTarjetaAsyn(_idDocumento, _numeroPlan, vMoneda, vMonto, Cuotas, NumeroCuotas, Nit, NombreFactura, Correo.Trim());

            // Null covers a non-success status or an empty body from RestServiceCrm. An invalid
            // reply shows the CRM's own message, or a fixed text when there is no reply.
            if (vObjResultado == null || !vObjResultado.EsValido)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vObjResultado?.MensajeResultado ?? "No se pudo solicitar el pago, vuelva a intentar más tarde", "Aceptar");
                return null;
            }

            // Saved only after a valid reply, so the next confirmation screen starts with this
            // address.
            MainViewModel.GetInstance().CorreoElectronico = Correo.Trim();
            return vObjResultado;
        }
        #endregion
    }
}
