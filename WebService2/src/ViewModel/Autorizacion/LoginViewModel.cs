/*
 * Signs a person in with an identity card number plus a birth date. The CRM returns the contract
 * holders registered under that number, and the picked day, month and year must equal a holder's
 * FechaNacimiento. On a match, Login requests a session token and stores it in Settings. It then
 * sets MainViewModel.Usuario, rebuilds the menu, shows MasterView and pushes the page named by
 * Vista, the key the calling screen passed. The other commands open contract access, user-name
 * login, password recovery and registration pages, while the constructors show a notice and fill
 * the picker lists.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;
using WebService2.Comun.Servicios;
using WebService2.Views.AdministracionCliente;
using WebService2.Model.AdministracionCliente;
using WebService2.ViewModel.AdministracionCliente;
using WebService2.Views.Autorizacion;
using WebService2.Model.Comun;
using System.Web;
using WebService2.Comun;
using WebService2.Helpers;

namespace WebService2.ViewModel.Autorizacion
{
    public class LoginViewModel : KViewModelBase
    {
        #region Atributos        
        readonly ApiService apiService;
        /// <summary>
        /// Starts empty rather than null, so the empty check in Login treats an untouched field as
        /// missing.
        /// </summary>
        private string _usuarioCi = string.Empty;
        private string _password = string.Empty;
        /// <summary>
        /// Key of the page to open after sign-in, read by the chain of comparisons at the end of
        /// Login.
        /// </summary>
        private string _vista = string.Empty;
        private bool isEnabled;
        private bool _isRunning;
        /// <summary>
        /// When true, Login saves the person id to Settings together with the token; when false,
        /// only the token is saved.
        /// </summary>
        private bool _selected;
        private List<int> _listaDia;
        private int _diaSeleccionado;
        private List<string> _listaExtension;
        private string _extensionSeleccionado;
        private List<MesModel> _listaMes;
        /// <summary>
        /// Login reads IdMes from it without a null check; CargarObjetos sets it to the first month
        /// before any command can run.
        /// </summary>
        private MesModel _mesSeleccionado;
        private List<int> _listaAnio;
        private int _anioSeleccionado;
        #endregion
        #region Propiedades
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { SetProperty(ref isEnabled, value); }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetProperty(ref _isRunning, value); }
        }
        public bool Selected
        {
            get { return _selected; }
            set { SetProperty(ref _selected, value); }
        }
        /// <summary>
        /// Reply of the last session request; Login reads EsValido, MensajeResultado and the
        /// "Token" entry of DatosAdicionales.
        /// </summary>
        public ResultadoModel Resultado { get; set; }
        public string UsuarioCi
        {
            get { return _usuarioCi; }
            set { SetProperty(ref _usuarioCi, value); }
        }
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }
        public string Vista
        {
            get { return _vista; }
            set { SetProperty(ref _vista, value); }
        }

        public List<int> ListaDia
        {
            get { return _listaDia; }
            set { SetProperty(ref _listaDia, value); }
        }
        public int DiaSeleccionado
        {
            get { return _diaSeleccionado; }
            set { SetProperty(ref _diaSeleccionado, value); }
        }

        public List<string> ListaExtension
        {
            get { return _listaExtension; }
            set { SetProperty(ref _listaExtension, value); }
        }
        public string ExtensionSeleccionado
        {
            get { return _extensionSeleccionado; }
            set { SetProperty(ref _extensionSeleccionado, value); }
        }

        public List<MesModel> ListaMes
        {
            get { return _listaMes; }
            set { SetProperty(ref _listaMes, value); }
        }
        public MesModel MesSeleccionado
        {
            get { return _mesSeleccionado; }
            set { SetProperty(ref _mesSeleccionado, value); }
        }

        public List<int> ListaAnio
        {
            get { return _listaAnio; }
            set { SetProperty(ref _listaAnio, value); }
        }
        public int AnioSeleccionado
        {
            get { return _anioSeleccionado; }
            set { SetProperty(ref _anioSeleccionado, value); }
        }
        #endregion
        #region Constructores        
        /// <summary>
        /// With an empty Vista, a successful sign-in ends on MasterView with no page pushed on top.
        /// </summary>
        public LoginViewModel()
        {
            Vista = string.Empty;
            apiService = new ApiService();
            IsEnabled = true;
            // MuestraAlerta is async void and not awaited, so the alert is raised while
            // construction goes on and the lists are filled right after.
            MuestraAlerta();
            CargarObjetos();
        }
        /// <summary>
        /// InicioViewModel.PideSesion uses this overload with keys such as "PERFIL" or "CONTRATOS".
        /// </summary>
        public LoginViewModel(string pVista)
        {
            Vista = pVista;
            IsEnabled = true;
            apiService = new ApiService();
            MuestraAlerta();
            CargarObjetos();
        }
        #endregion

        #region Comandos

        public ICommand LoginCommand { get { return new RelayCommand(Login); } }
        /// <summary>
        /// Every way out of this method leaves IsRunning false and IsEnabled true, whether it ends
        /// on a warning, an early return or a completed sign-in.
        /// </summary>
        private async void Login()
        {
            List<TitularesContratoModel> vObjResultado = new List<TitularesContratoModel>();
            string vToken = string.Empty;
            IsRunning = true;
            IsEnabled = false;

            var connection = await this.apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                IsRunning = false;
                IsEnabled = true;
                return;
            }

            // An empty card number only shows a warning and falls through to the resets at the
            // end.
            if (string.IsNullOrEmpty(UsuarioCi))
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe registrar su número de cédula de identidad"
                , "Aceptar");
            }
            else
            {
                vObjResultado = await App.ManagerCrm.GetIngresarCI(UsuarioCi);
                // The lookup has three outcomes: an empty list means no client has that number, a
                // non-empty list goes on to the birth date check, and null falls to the last else,
                // which asks the person to pick their name and document.
                if(vObjResultado != null && vObjResultado.Count == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Advertencia", $"No se encontro ningún cliente con el número de CI {UsuarioCi}", "Aceptar");
                }
                else if (vObjResultado != null)
                {
                    bool vEstado = false;
                    // Each holder whose birth date matches goes through the sign-in block; with
                    // picks 5, Marzo, 1990 a FechaNacimiento of 1990-03-05 matches at any time of
                    // day, since only the day, month and year are compared.
                    foreach (TitularesContratoModel vTitular in vObjResultado)
                    {
                        if(DiaSeleccionado ==vTitular.FechaNacimiento.Day && MesSeleccionado.IdMes == vTitular.FechaNacimiento.Month
                            && AnioSeleccionado == vTitular.FechaNacimiento.Year)
                        {
                            vEstado = true;
                            Resultado = await App.ManagerCrm.GetIngresar("PROD",
                            "<password>");

                            // The busy indicator stops as soon as the session reply arrives,
                            // before the reply is inspected.
                            IsRunning = false;
                            if (Resultado != null)
                            {
                                if (Resultado.EsValido)
                                {
                                    // A valid reply without a "Token" entry still signs the person
                                    // in, and Settings then keeps whatever token it held before.
                                    if (Resultado.EsValido && Resultado.DatosAdicionales.ContainsKey("Token"))
                                    {
                                        vToken = Resultado.DatosAdicionales["Token"].ToString();
                                        if (Selected)
                                        {
                                            Settings.Usuario = vTitular.IdPersona;
                                            Settings.Token = vToken;
                                        }
                                        else
                                        {
                                            Settings.Token = vToken;
                                        }
                                    }
                                    // Usuario is set before the Vista branches run, because the
                                    // PERFIL branch reads it back from MainViewModel.
                                    MainViewModel.GetInstance().Usuario = vTitular.IdPersona;
                                    MainViewModel.GetInstance().LoadMenu();
                                    // MasterView replaces the whole page tree, login page
                                    // included, before the page named by Vista is pushed.
                                    Application.Current.MainPage = new MasterView();
                                    // "CONTRATOS" builds contracts for the matched holder's id,
                                    // "PERFIL" reads the id back from MainViewModel, and a key not
                                    // listed here, empty included, pushes nothing.
                                    if (Vista == "CONTRATOS")
                                    {
                                        MainViewModel.GetInstance().Contrato = new ContratoViewModel(vTitular.IdPersona);
                                        await App.Navigator.PushAsync(new ContratoView());
                                    }
                                    else if (Vista == "INHUMADOS")
                                    {
                                        MainViewModel.GetInstance().Inhumados = new ViewModel.AdministracionCliente.InhumadosViewModel();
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
                                    IsEnabled = true;
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert("Advertencia", Resultado.MensajeResultado
                                    , "Aceptar");
                                    // An invalid reply shows the CRM's own message and returns at
                                    // once, so the remaining holders are not checked.
                                    IsEnabled = true;
                                    return;
                                }
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Advertencia", "No se pudo iniciar sesión, vuelva a intentar más tarde", "Aceptar");
                                IsEnabled = true;
                                return;
                            }
                        }                        
                    }
                    // vEstado stays false only when no holder's birth date matched, and that case
                    // gets its own warning.
                    if(vEstado == false)
                    {
                        await Application.Current.MainPage.DisplayAlert("Advertencia",
                            "La fecha de nacimiento no coincide con la registrada en nuestro sistema, para regularaizar " +
                            "sus datos puede llamar a nuestra linea gratuita 800-00-0000 en horarios de oficina.",
                            "Aceptar");

                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", "Seleccione su nombre y número de documento, si sus datos no aparecen puede comunicarse con nuestra linea gratuita 800-00-0000 en horarios de oficina.", "Aceptar");
                }
            }
            IsEnabled = true;
            IsRunning = false;
        }

        /// <summary>
        /// The navigation commands from here on share one pattern: disable, store a new view model
        /// on MainViewModel, push its page, and enable again once the push has completed.
        /// </summary>
        public ICommand AccesoContratoCommand { get { return new RelayCommand(AccesoContrato); } }
        private async void AccesoContrato()
        {
            IsEnabled = false;
            MainViewModel.GetInstance().InicioContrato = new InicioContratoViewModel();
            await App.Navigator.PushAsync(new InicioContratoView());
            IsEnabled = true;
        }
        public ICommand AccesoUsuarioCommand { get { return new RelayCommand(AccesoUsuario); } }
        private async void AccesoUsuario()
        {
            IsEnabled = false;
            // Vista is handed on, so signing in by user name can still return to the page that
            // asked for a session.
            MainViewModel.GetInstance().LoginUsuario = new LoginUsuarioViewModel(Vista);
            await App.Navigator.PushAsync(new LoginUsuarioView());
            IsEnabled = true;
        }
        public ICommand OlvidePasswordCommand { get { return new RelayCommand(OlvidePassword); } }
        private async void OlvidePassword()
        {
            IsEnabled = false;
            MainViewModel.GetInstance().OlvidePassword = new OlvidePasswordViewModel();
            await App.Navigator.PushAsync(new OlvidePasswordView());
            IsEnabled = true;
        }
        public ICommand ActivarCuentaCommand { get { return new RelayCommand(ActivarCuenta); } }
        private async void ActivarCuenta()
        {
            IsEnabled = false;
            MainViewModel.GetInstance().Registro = new RegistroViewModel();
            await App.Navigator.PushAsync(new RegistroView());
            IsEnabled = true;
        }
        public ICommand SolicitarSmsCommand { get { return new RelayCommand(SolicitarSms); } }
        private async void SolicitarSms()
        {
            IsEnabled = false;
            bool vSolicitaSms = true;
            // Opens the same registration page as ActivarCuenta, but its view model is built with
            // the SMS flag set and the page is titled "Acceso SMS".
            MainViewModel.GetInstance().Registro = new RegistroViewModel(vSolicitaSms);
            await App.Navigator.PushAsync(new RegistroView() { Title = "Acceso SMS" });
            IsEnabled = true;
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Called from both constructors, so each new LoginViewModel shows this notice once.
        /// </summary>
        private async void MuestraAlerta()
        {
            await Application.Current.MainPage.DisplayAlert("Información", "Para usar esta opción debe iniciar sesión, si no tiene usuario puede activar una cuenta para lo cual debe tener un contrato de Lote o Servicio funerario en Sylano, Misiones o Concordia", "Aceptar");
        }

        /// <summary>
        /// Fills the pickers and their defaults: years 1910 to 2020 (the loop stops before 2021),
        /// days 1 to 31, the twelve months with IdMes 1 to 12, and the document extensions.
        /// </summary>
        private void CargarObjetos()
        {
            ListaAnio = new List<int>();
            for (int i = 1910; i < 2021; i++)
            {
                ListaAnio.Add(i);
            }
            ListaDia = new List<int>();
            // Day 31 is offered for every month, so a date such as 31 Febrero can be picked; it
            // simply never equals a stored birth date.
            for (int i = 1; i < 32; i++)
            {
                ListaDia.Add(i);
            }
            ListaMes = new List<MesModel>();
            ListaMes.Add(new MesModel() { IdMes = 1, NombreMes = "Enero" });
            ListaMes.Add(new MesModel() { IdMes = 2, NombreMes = "Febrero" });
            ListaMes.Add(new MesModel() { IdMes = 3, NombreMes = "Marzo" });
            ListaMes.Add(new MesModel() { IdMes = 4, NombreMes = "Abril" });
            ListaMes.Add(new MesModel() { IdMes = 5, NombreMes = "Mayo" });
            ListaMes.Add(new MesModel() { IdMes = 6, NombreMes = "Junio" });
            ListaMes.Add(new MesModel() { IdMes = 7, NombreMes = "Julio" });
            ListaMes.Add(new MesModel() { IdMes = 8, NombreMes = "Agosto" });
            ListaMes.Add(new MesModel() { IdMes = 9, NombreMes = "Septiembre" });
            ListaMes.Add(new MesModel() { IdMes = 10, NombreMes = "Octubre" });
            ListaMes.Add(new MesModel() { IdMes = 11, NombreMes = "Noviembre" });
            ListaMes.Add(new MesModel() { IdMes = 12, NombreMes = "Diciembre" });
            // Defaults are 1 Enero 1990 and LA PAZ, so the date comparison and the extension
            // lookup never start from an empty selection.
            DiaSeleccionado = 1;
            MesSeleccionado = ListaMes[0];
            AnioSeleccionado = 1990;
            ListaExtension = new List<string>();
            ListaExtension.Add("LA PAZ");
            ListaExtension.Add("SANTA CRUZ");
            ListaExtension.Add("COCHABAMBA");
            ListaExtension.Add("ORURO");
            ListaExtension.Add("POTOSI");
            ListaExtension.Add("PANDO");
            ListaExtension.Add("BENI");
            ListaExtension.Add("CHUQUISACA");
            ListaExtension.Add("TARIJA");
            ListaExtension.Add("PERSONA EXTRANJERA");
            ListaExtension.Add("OTRO");
            ExtensionSeleccionado = "LA PAZ";
        }
        /// <summary>
        /// Registra el numero de Celular, para recibir las notificaciones
        /// </summary>
        /// <param name="pIdUsuario"></param>
        /// <returns></returns>
        private async Task<ResultadoModel> RegistrarDispositivo(string pIdUsuario)
        {
            ResultadoModel vObjResultadoModel = new ResultadoModel();
            string vTokenFirebase = string.Empty;
            // Nothing is sent when the "TokenFirebase" preference is missing or empty, or when
            // pIdUsuario is empty; the caller then gets a new, unfilled ResultadoModel.
            if (Preferences.ContainsKey("TokenFirebase"))
            {
                vTokenFirebase = Preferences.Get("TokenFirebase", string.Empty);

                if (!string.IsNullOrEmpty(vTokenFirebase) && !string.IsNullOrEmpty(pIdUsuario))
                {
                    DispositivoModel vObjDispositivoModel = new DispositivoModel();
                    // The id sent is the person id with the extension's abbreviation appended, so
                    // "1234567" with SANTA CRUZ becomes "1234567SC"; with PERSONA EXTRANJERA or
                    // OTRO nothing is appended.
                    vObjDispositivoModel.IdUsuario = pIdUsuario + ObtenerSiglaExtension(ExtensionSeleccionado);
                    vObjDispositivoModel.Estado = "ACTIVO";
                    vObjDispositivoModel.IdDispositivo = vTokenFirebase;
                    vObjDispositivoModel.Llave = vTokenFirebase;
                    // The description joins device name, model, manufacturer, platform and version
                    // string with hyphens.
                    vObjDispositivoModel.Descripcion = $"{DeviceInfo.Name}-{DeviceInfo.Model}-{DeviceInfo.Manufacturer}-{DeviceInfo.Platform}-{DeviceInfo.VersionString}";
                    // ConfigureAwait(false) lets the continuation run off the UI thread; only the
                    // return follows, so no bound property is touched after it.
                    vObjResultadoModel = await App.ManagerCrm.RegistrarDispositivoApp(vObjDispositivoModel).ConfigureAwait(false);

                }
            }
            return vObjResultadoModel;
        }
        /// <summary>
        /// Maps the nine department names of ListaExtension to two-letter abbreviations; PERSONA
        /// EXTRANJERA, OTRO, any other text, null and empty all give an empty string.
        /// </summary>
        private string ObtenerSiglaExtension(string Extension)
        {
            string Sigla = string.Empty;
            if (!string.IsNullOrEmpty(Extension))
            {
                switch (Extension)
                {
                    case "LA PAZ":
                        Sigla = "LP";
                        break;
                    case "SANTA CRUZ":
                        Sigla = "SC";
                        break;
                    case "COCHABAMBA":
                        Sigla = "CB";
                        break;
                    case "ORURO":
                        Sigla = "OR";
                        break;
                    case "POTOSI":
                        Sigla = "PT";
                        break;
                    case "PANDO":
                        Sigla = "PA";
                        break;
                    case "BENI":
                        Sigla = "BN";
                        break;
                    case "CHUQUISACA":
                        Sigla = "CH";
                        break;
                    case "TARIJA":
                        Sigla = "TA";
                        break;
                }
            }
            return Sigla;
        }
        #endregion
    }
}
