/*
 * Prefills the form from one paid record (movement document id, payment date, amount paid) and
 * from the email address MainViewModel last remembered. Enviar runs a fixed chain: connection
 * check, email validation, then the CRM resend request with the trimmed address. A successful
 * reply stores that address back on MainViewModel, so the next resend form starts with it, and
 * closes the page. IsEnabled is false while the chain runs and true again on every path out.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using WebService2.Model.Comun;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>Reenvia al correo indicado la factura de un pago realizado.</summary>
    public class ReenvioFacturaViewModel : KViewModelBase
    {
        #region Atributos
        private readonly ApiService apiService;
        /// <summary>
        /// Used only as the key of the resend request and not shown on the page.
        /// </summary>
        private readonly long _idDocumentoMovimiento;
        private DateTime _fechaPago;
        private decimal _montoTotal;
        private string _correo;
        private bool isEnabled;
        #endregion

        #region Constructores
        public ReenvioFacturaViewModel(PagosRealizadosModel pPago)
        {
            apiService = new ApiService();
            _idDocumentoMovimiento = pPago.IdDocumentoMovimiento;
            FechaPago = pPago.FechaPago;
            MontoTotal = pPago.ValorPagado;
            Correo = MainViewModel.GetInstance().CorreoElectronico;
            IsEnabled = true;
        }
        #endregion

        #region Propiedades
        public DateTime FechaPago
        {
            get { return _fechaPago; }
            set { SetProperty(ref _fechaPago, value); }
        }
        public decimal MontoTotal
        {
            get { return _montoTotal; }
            set { SetProperty(ref _montoTotal, value); }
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
        /// Each read of the property builds a new RelayCommand around Enviar.
        /// </summary>
        public ICommand EnviarCommand { get { return new RelayCommand(Enviar); } }
        private async void Enviar()
        {
            IsEnabled = false;
            var connection = await this.apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                IsEnabled = true;
                return;
            }

            RegexUtilities vObjValidacion = new RegexUtilities();
            // The null or empty check runs before IsValidEmail, and validation looks at the
            // untrimmed text while the request sends Correo.Trim().
            if (string.IsNullOrEmpty(Correo) || !vObjValidacion.IsValidEmail(Correo))
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe ingresar un correo valido", "Aceptar");
                IsEnabled = true;
                return;
            }

            ResultadoModel vObjResultado = await App.ManagerCrm.GetReenviarFacturaAsyn(_idDocumentoMovimiento, Correo.Trim());
            // A null reply and a reply with EsValido false both end on a warning; the server's
            // MensajeResultado is used when present, and the fixed text only when the reply itself
            // is null.
            if (vObjResultado == null || !vObjResultado.EsValido)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vObjResultado?.MensajeResultado ?? "No se pudo reenviar la factura, vuelva a intentar más tarde", "Aceptar");
            }
            else
            {
                MainViewModel.GetInstance().CorreoElectronico = Correo.Trim();
                await Application.Current.MainPage.DisplayAlert("Información", vObjResultado.MensajeResultado, "Aceptar");
                await App.Navigator.PopAsync();
            }
            // Reached on both the failure and the success branch, so the button is enabled again
            // even after the page was popped.
            IsEnabled = true;
        }
        #endregion
    }
}
