/*
 * Runs the credential sign-in screen and the buttons that lead to the other ways in. Login checks
 * the inputs and connectivity, then looks up the typed identity number to find the person id and
 * whether an account is active. It then signs in, stores the token, rebuilds the main menu and,
 * depending on Vista, pushes the page the user was heading to. Vista is set by whoever creates the
 * view model, so the same login screen can send the user on to one of several pages. Each of the
 * other commands puts a fresh view model on the shared MainViewModel and pushes its page.
 */
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Helpers;
using WebService2.Model.AdministracionCliente;
using WebService2.Model.Comun;
using WebService2.ViewModel.AdministracionCliente;
using WebService2.Views.AdministracionCliente;
using WebService2.Views.Autorizacion;
using Xamarin.Forms;

namespace WebService2.ViewModel.Autorizacion
{
    public class LoginUsuarioViewModel : KViewModelBase
    {
        #region VariablesLocales
        private bool isEnabled;
        private ApiService apiService;
        private bool _isRunning;
        /// <summary>
        /// When true, Login also saves the user in Settings; the token is saved either way.
        /// </summary>
        private bool _selected;
        #endregion

        #region Propiedades    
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
        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }
        /// <summary>
        /// Holds the last GetIngresar result; every attempt that reaches the sign-in call
        /// overwrites it.
        /// </summary>
        public ResultadoModel Resultado { get; set; }
        private string _usuario = string.Empty;
        public string Usuario
        {
            get => _usuario;
            set => SetProperty(ref _usuario, value);
        }
        private string _password = string.Empty;
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }
        /// <summary>
        /// Target page key compared in Login; an empty or unknown value leaves the user on
        /// MasterView with nothing pushed.
        /// </summary>
        private string _vista = string.Empty;
        public string Vista
        {
            get => _vista;
            set => SetProperty(ref _vista, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// With no page key, a successful login ends on MasterView.
        /// </summary>
        public LoginUsuarioViewModel()
        {
            this.Vista = string.Empty;
            this.apiService = new ApiService();
            this.IsEnabled = true;
        }
        public LoginUsuarioViewModel(string pVista)
        {
            this.Vista = pVista;
            this.IsEnabled = true;
            this.apiService = new ApiService();
        }
        #endregion

        public ICommand LoginCommand
        {
            get { return new RelayCommand(Login); }
        }
        /// <summary>
        /// Steps run in a fixed order: empty fields are rejected before any network use, then
        /// connectivity is checked, then the user is looked up, then the sign-in is made. Each
        /// early exit re-enables the controls.
        /// </summary>
        private async void Login()
        {
            this.IsEnabled = false;
            if (string.IsNullOrEmpty(Usuario))
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe ingresar su número de carnet de identidad", "Aceptar");
                this.IsEnabled = true;
                return;
            }
            if (string.IsNullOrEmpty(Password))
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe ingresar su contraseña", "Aceptar");
                this.IsEnabled = true;
                return;
            }

            this.IsRunning = true;
            Response connection = await this.apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                this.IsRunning = false;
                this.IsEnabled = true;
                return;
            }
            // The typed identity number is upper-cased and written back to the bound property, so
            // the field shows the changed value.
            Usuario = Usuario.ToUpper();
            List<UsuarioModel> vColUsuario = new List<UsuarioModel>();
            vColUsuario = await App.ManagerCrm.GetObtenerUsuarioAsyn(Usuario);
            UsuarioModel vObjUsuario = new UsuarioModel();
            // A matched user with no TipoLogin has no active account and is stopped here; a
            // matched user with one is replaced by its IdPersona. If the lookup returns null or
            // nothing, the upper-cased typed value is sent as it is.
            if (vColUsuario != null && vColUsuario.Count > 0)
            {
                vObjUsuario = vColUsuario[0];
                if (string.IsNullOrEmpty(vObjUsuario.TipoLogin))
                {
                    await Application.Current.MainPage.DisplayAlert("Advertencia", "No se tiene una cuenta activa para el usuario " + vObjUsuario.IdPersona + " active la cuenta desde la opción ACTIVAR CUENTA", "Aceptar");
                    this.IsRunning = false;
                    this.IsEnabled = true;
                    return;
                }
                else
                {
                    Usuario = vObjUsuario.IdPersona;
                }
            }
            Resultado = await App.ManagerCrm.GetIngresar(Usuario, Password);
            string vToken = string.Empty;
            // IsRunning is cleared right after the sign-in call, before any alert or navigation.
            this.IsRunning = false;

            if (Resultado != null)
            {
                if (Resultado.EsValido)
                {
                    // A valid result without a Token entry stores an empty string as the token.
                    if (Resultado.EsValido && Resultado.DatosAdicionales.ContainsKey("Token"))
                    {
                        vToken = Resultado.DatosAdicionales["Token"].ToString();                        
                    }
                    // When Selected is false, Settings.Usuario is left untouched, so any user
                    // saved earlier remains.
                    if (Selected)
                    {
                        Settings.Usuario = Usuario;
                        Settings.Token = vToken;
                    }
                    else
                    Settings.Token = vToken;
                    // The user goes onto the shared MainViewModel before LoadMenu runs and before
                    // PerfilViewModel reads it back below.
                    MainViewModel.GetInstance().Usuario = Usuario;
                    MainViewModel.GetInstance().LoadMenu();
                    Application.Current.MainPage = new MasterView();
                    // Only these five exact, case-sensitive keys push a page, and each one first
                    // puts a new view model on MainViewModel.
                    if (Vista == "CONTRATOS")
                    {
                        MainViewModel.GetInstance().Contrato = new ContratoViewModel(Usuario);
                        await App.Navigator.PushAsync(new ContratoView());
                    }
                    else if(Vista == "INHUMADOS")
                    {
                        MainViewModel.GetInstance().Inhumados = new InhumadosViewModel();
                        await App.Navigator.PushAsync(new InhumadoView());
                    }
                    else if (Vista == "PERFIL")
                    {
                        MainViewModel.GetInstance().Perfil = new PerfilViewModel(MainViewModel.GetInstance().Usuario);
                        await App.Navigator.PushAsync(new PerfilView());
                    }
                    else if (Vista == "PROMOCIONES")
                    {
                        MainViewModel.GetInstance().ListaPromocion = new ListaPromocionViewModel();
                        await App.Navigator.PushAsync(new ListaPromocionView());
                    }
                    else if (Vista == "INICIO")
                    {
                        MainViewModel.GetInstance().Inicio = new InicioViewModel();
                        await App.Navigator.PushAsync(new InicioView());
                    }

                    this.IsEnabled = true;
                }
                else
                {
                    // A refused login shows the server's message and leaves the typed values in
                    // place for another try.
                    await Application.Current.MainPage.DisplayAlert("Advertencia", Resultado.MensajeResultado, "Aceptar");
                    this.IsEnabled = true;
                    return;
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "No se pudo iniciar sesión, vuelva a intentar más tarde", "Aceptar");
                this.IsEnabled = true;
            }
        }
        public ICommand AccesoContratoCommand
        {
            get { return new RelayCommand(AccesoContrato); }
        }
        /// <summary>
        /// Each navigation command disables the controls while its page is pushed and re-enables
        /// them once the push finishes.
        /// </summary>
        private async void AccesoContrato()
        {
            this.IsEnabled = false;
            MainViewModel.GetInstance().InicioContrato = new InicioContratoViewModel();
            await App.Navigator.PushAsync(new InicioContratoView());

            this.IsEnabled = true;
        }
        public ICommand OlvidePasswordCommand
        {
            get { return new RelayCommand(OlvidePassword); }
        }
        private async void OlvidePassword()
        {
            this.IsEnabled = false;
            MainViewModel.GetInstance().OlvidePassword = new OlvidePasswordViewModel();
            await App.Navigator.PushAsync(new OlvidePasswordView());

            this.IsEnabled = true;
        }
        public ICommand ActivarCuentaCommand
        {
            get { return new RelayCommand(ActivarCuenta); }
        }
        private async void ActivarCuenta()
        {
            this.IsEnabled = false;
            MainViewModel.GetInstance().Registro = new RegistroViewModel();
            await App.Navigator.PushAsync(new RegistroView());

            this.IsEnabled = true;
        }
        public ICommand SolicitarSmsCommand
        {
            get { return new RelayCommand(SolicitarSms); }
        }
        /// <summary>
        /// Opens the same registration page as ActivarCuenta, but with a view model built for SMS
        /// access and a different page title.
        /// </summary>
        private async void SolicitarSms()
        {
            this.IsEnabled = false;
            bool vSolicitaSms = true;
            MainViewModel.GetInstance().Registro = new RegistroViewModel(vSolicitaSms);
            await App.Navigator.PushAsync(new RegistroView() { Title = "Acceso SMS"});

            this.IsEnabled = true;
        }


       private async void MuestraAlerta()
        {
            await Application.Current.MainPage.DisplayAlert("Información", "Para usar esta opción debe iniciar sesión, si no tiene usuario puede activar una cuenta para lo cual debe tener un contrato de Lote o Servicio funerario en Sylano, Misiones o Concordia", "Aceptar");
        }
    }
}
