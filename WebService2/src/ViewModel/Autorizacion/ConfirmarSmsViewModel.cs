/*
 * Confirms an SMS verification code and, once the server accepts it, signs the user in and opens
 * the main menu; it can also ask for a new code. The page passes the user, access-key id, type and
 * phone number to the constructor, and both commands read them back. ReenviarSms replaces
 * ClaveAcceso with the id the server returns, so a later ConfirmarSms checks the code against the
 * newest key. Both commands disable the view through IsEnabled while they run, and both check
 * connectivity through ApiService first.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Helpers;
using WebService2.Model.Comun;
using WebService2.ViewModel.AdministracionCliente;
using WebService2.Views.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.Autorizacion
{
    public class ConfirmarSmsViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        private bool TieneCuenta;
        private string _Celular;
        private string _Tipo;
        private string usuario;
        /// <summary>
        /// Access-key id held as text; ConfirmarSms parses it as a 64-bit integer, so it must hold
        /// digits, and ReenviarSms may overwrite it.
        /// </summary>
        private string claveAcceso;
        private string codigoSms;
        private bool isEnabled;
        private bool _isRunning;
        #endregion

        #region Propiedades
        public string Celular
        {
            get { return _Celular; }
            set { SetProperty(ref this._Celular, value); }
        }
        public string Tipo
        {
            get { return _Tipo; }
            set { SetProperty(ref this._Tipo, value); }
        }
        public string Usuario
        {
            get { return usuario; }
            set { SetProperty(ref this.usuario, value); }
        }
        public string ClaveAcceso
        {
            get { return claveAcceso; }
            set { SetProperty(ref this.claveAcceso, value); }
        }
        public string CodigoSms
        {
            get { return codigoSms; }
            set { SetProperty(ref this.codigoSms, value); }
        }
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.SetProperty(ref this.isEnabled, value); }
        }
        public bool IsRunning
        {
            get { return this._isRunning; }
            set { this.SetProperty(ref this._isRunning, value); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores its arguments; IsEnabled starts true so the buttons can be used before any
        /// command has run.
        /// </summary>
        public ConfirmarSmsViewModel(string pUsuario, string pClaveAcceso, string pTipo, string pCelular, bool pTieneCuenta)
        {
            this.apiService = new ApiService();
            this.IsEnabled = true;
            Usuario = pUsuario;
            ClaveAcceso = pClaveAcceso;
            Tipo = pTipo;
            Celular = pCelular;
            TieneCuenta = pTieneCuenta;
        }
        #endregion

        /// <summary>
        /// Each read of this property builds a new RelayCommand around ConfirmarSms.
        /// </summary>
        public ICommand ConfirmarSmsCommand
        {
            get { return new RelayCommand(ConfirmarSms); }
        }
        /// <summary>
        /// Runs as async void from the command, so the caller does not wait for it; every path that
        /// ends normally sets IsEnabled back to true.
        /// </summary>
        private async void ConfirmarSms()
        {
            this.IsEnabled = false;
            ResultadoModel vObjResultado = new ResultadoModel();
            Response connection = await this.apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                this.IsEnabled = true;
                return;
            }

            // An empty Usuario leaves nothing to verify against, so the user is told to sign in
            // again.
            if (!string.IsNullOrEmpty(Usuario))
            {
                if (string.IsNullOrEmpty(CodigoSms))
                {
                    await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe ingresar el código de verificación", "Aceptar");
                }
                else
                {
                    // Convert.ToInt64 needs ClaveAcceso to be numeric text, e.g. "1234" becomes
                    // 1234; the typed code is sent unchanged.
                    vObjResultado = await App.ManagerCrm.GetVerificarCodigoAsyn(Convert.ToInt64(ClaveAcceso), CodigoSms);

                    if (!vObjResultado.EsValido)
                        await Application.Current.MainPage.DisplayAlert("Advertencia", vObjResultado.MensajeResultado, "Aceptar");
                    else
                    {
                        // A valid result without a Token entry ends here, with no message and no
                        // sign-in.
                        if (vObjResultado.DatosAdicionales.ContainsKey("Token"))
                        {
                            string vToken = string.Empty;
                            vToken = vObjResultado.DatosAdicionales["Token"].ToString();

                            // The token and user are stored in Settings first. The shared
                            // MainViewModel then gets the user before its menu loads, and the root
                            // page is replaced by MasterView.
                            Settings.Usuario = Usuario;
                            Settings.Token = vToken;
                            MainViewModel.GetInstance().Usuario = Usuario;
                            MainViewModel.GetInstance().LoadMenu();
                            Application.Current.MainPage = new MasterView();
                            MainViewModel.GetInstance().Inicio = new InicioViewModel();

                            if (vObjResultado.EsValido)
                                vObjResultado = await App.ManagerCrm.GetCambiarPasswordAsyn(Usuario, CodigoSms);

                            if (vObjResultado.EsValido)
                            {
                                // The alert appears over the new MasterView, because MainPage has
                                // already been swapped.
                                await Application.Current.MainPage.DisplayAlert("Información", "Se sugiere cambiar la contraseña para el Usuario " + Usuario + ", puede cambiarla desde la opción de 'MI PERFIL'.", "Aceptar");
                            }
                        }
                    }
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "No se puede encontrar el usuario, favor vuelva a iniciar sesión", "Aceptar");
            }

            this.IsEnabled = true;
        }

        public ICommand ReenviarSmsCommand
        {
            get { return new RelayCommand(ReenviarSms); }
        }
        /// <summary>
        /// Asks the server for a new code for the user, type and phone number given at
        /// construction.
        /// </summary>
        private async void ReenviarSms()
        {
            this.IsEnabled = false;
            ResultadoModel vObjResultado = new ResultadoModel();
            Response connection = await this.apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                this.IsEnabled = true;
                return;
            }
            // A fixed fourth argument is sent with every request.
            vObjResultado = await App.ManagerCrm.GetRenovarCodigoAsyn(Usuario, Tipo, Celular, "Misiones");
            if (!vObjResultado.EsValido)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vObjResultado.MensajeResultado, "Aceptar");
                // On refusal, the page is popped from the navigation stack after the alert, which
                // returns the user to the previous page.
                await App.Navigator.PopAsync();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Información", "Se ha enviado un SMS al número " + Celular + " con el código de verificación.", "Aceptar");
                // Keeping the new IdClaveAcceso makes the next ConfirmarSms verify against the key
                // of the code just sent; if the entry is missing, the old key stays.
                if (vObjResultado.DatosAdicionales.ContainsKey("IdClaveAcceso"))
                    ClaveAcceso = vObjResultado.DatosAdicionales["IdClaveAcceso"].ToString();
            }

            this.IsEnabled = true;
        }
    }
}
