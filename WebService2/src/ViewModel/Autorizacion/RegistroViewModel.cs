/*
 * Drives sign-up for a customer found by identity number, offering either a text-message code or
 * e-mail activation. ObtenerDatosCliente must run first: it loads the customer's e-mails and
 * mobile numbers into the picker lists and records whether a login already exists, which
 * SolicitarSms later reads to decide whether to skip registration. SolicitarSms registers if
 * needed, asks for a code, then stores a new ConfirmarSmsViewModel on the shared MainViewModel
 * before pushing its page. ActivarCuenta registers by e-mail and returns to the previous page on
 * success. Both commands clear IsEnabled while they run and set it back when they finish.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using Xamarin.Forms;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using WebService2.Model.Comun;
using WebService2.Views.Autorizacion;

namespace WebService2.ViewModel.Autorizacion
{
    public class RegistroViewModel : WebService2.Comun.KViewModelBase
    {
        private ApiService apiService;

        // Atributos para el control
        private bool _tieneCuenta = false;

        // Variables globales para los switch
        private bool _selectedEmail;
        private bool _selectedSms;
        private bool isEnabled;
        /// <summary>
        /// Besides locking the mode switch, this value decides which code type SolicitarSms
        /// requests.
        /// </summary>
        private bool isEnabledSwitch;

        // Variables globales para el picker 
        private string _numeroCI;
        private string _extensionSeleccionada;
        private PersonaCorreoElectronicoModel _correoSeleccionado;
        private PersonaTelefonoCelularModel _celularSeleccionado;

        // Variables globales para loas listas
        private bool _isRunning;
        private List<PersonaCorreoElectronicoModel> _listaCorreo;
        private List<PersonaTelefonoCelularModel> _listaCelular;
        private DatosClienteModel _datosCliente;

        /// <summary>
        /// Starts in e-mail mode with the switch unlocked; CargarObjetos gives the pickers empty
        /// lists until ObtenerDatosCliente fills them.
        /// </summary>
        public RegistroViewModel()
         {
                apiService = new ApiService();

                IsEnabled = true;
                IsEnabledSwitch = true;
                SelectedEmail = true;
                CargarObjetos();
         }

        /// <summary>
        /// Constructor que solo solicita SMS
        /// </summary>
        /// <param name="pSolicitaSms"></param>
         public RegistroViewModel(bool pSolicitaSms)
         {
                // The pSolicitaSms argument is never read; any call to this overload starts in SMS
                // mode with the switch locked.
                apiService = new ApiService();

                IsEnabled = true;
                IsEnabledSwitch = false;
                SelectedEmail = false;
                SelectedSms = true;
                CargarObjetos();
         }

        public bool SelectedEmail
        {
            get { return _selectedEmail; }
            set { SetProperty(ref _selectedEmail, value); }
        }
        public bool SelectedSms
        {
            get { return _selectedSms; }
            set { SetProperty(ref _selectedSms, value); }
        }
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { SetProperty(ref this.isEnabled, value); }
        }
        public bool IsEnabledSwitch
        {
            get { return this.isEnabledSwitch; }
            set { SetProperty(ref this.isEnabledSwitch, value); }
        }

        public string NumeroCI
        {
            get { return this._numeroCI; }
            set { SetProperty(ref this._numeroCI, value); }
        }
        public string ExtensionSeleccionada
        {
            get { return this._extensionSeleccionada; }
            set { SetProperty(ref this._extensionSeleccionada, value); }
        }
        public PersonaCorreoElectronicoModel CorreoSeleccionado
        {
            get { return this._correoSeleccionado; }
            set { SetProperty(ref this._correoSeleccionado, value); }
        }
        public PersonaTelefonoCelularModel CelularSeleccionado
        {
            get { return this._celularSeleccionado; }
            set { SetProperty(ref this._celularSeleccionado, value); }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetProperty(ref this._isRunning, value); }
        }
        public List<PersonaCorreoElectronicoModel> ListaCorreo
        {
            get { return _listaCorreo; }
            set { SetProperty(ref this._listaCorreo, value); }
        }
        public List<PersonaTelefonoCelularModel> ListaCelular
        {
            get { return _listaCelular; }
            set { SetProperty(ref this._listaCelular, value); }
        }
        public DatosClienteModel DatosCliente
        {
            get { return this._datosCliente; }
            set { SetProperty(ref this._datosCliente, value); }
        }
        #region CommandsSolicitarSms

        /// <summary>
        /// The expression body builds a new RelayCommand each time the property is read; every
        /// instance wraps the same method.
        /// </summary>
        public ICommand SolicitarSmsCommand => new RelayCommand(SolicitarSms);
        private async void SolicitarSms()
        {
            // IsEnabled stays false while the awaits below run; every branch falls through to the
            // reset at the end of the method.
            IsEnabled = false;
            ResultadoModel vObjResultado = new ResultadoModel();
            if (string.IsNullOrEmpty(NumeroCI)){
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe registrar su número de carnet", "Aceptar");
            }
            else if (string.IsNullOrEmpty(ExtensionSeleccionada)){
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe seleccionar la extensión de su CI", "Aceptar");
            }
            else if (ListaCelular == null || ListaCelular.Count == 0){
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Estimado cliente, no tenemos registrado su número de celular. Contáctese con nuestra línea gratuita 800-00-0000 en los siguientes horarios de 9:00 AM a 18:00 PM para actualizar sus datos.", "Aceptar");
            }
            else if (CelularSeleccionado == null) {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe seleccionar un número de celular", "Aceptar");
            }
            else if (CelularSeleccionado != null && CelularSeleccionado.Correcto > 0) 
            {
                // Starts valid so that when the account already exists Step 1 is skipped and Step
                // 2 still runs with this result.
                vObjResultado = new ResultadoModel() { EsValido = true };

                string vTipoSms = string.Empty;
                // For example, after the default constructor the switch is true and the type is
                // CREACION; after RegistroViewModel(true) it is false and the type is INGRESO.
                if (IsEnabledSwitch)
                    vTipoSms = "CREACION";
                else
                    vTipoSms = "INGRESO";

                // Paso 1. Registramos la información  
                if(!_tieneCuenta)
                    vObjResultado = await App.ManagerCrm.GetRegistrarClienteAsyn(CelularSeleccionado.IdPersona, CelularSeleccionado.TelefonoCelular, "SMS");

                // Paso 2. Solicitar Código de acceso
                if (vObjResultado.EsValido)
                    vObjResultado = await App.ManagerCrm.GetSolicitarCodigoAsyn(CelularSeleccionado.IdPersona, vTipoSms, CelularSeleccionado.TelefonoCelular, "Misiones");


                // Paso3. Navegamos a la página
                if (!vObjResultado.EsValido)
                    await Application.Current.MainPage.DisplayAlert("Advertencia", vObjResultado.MensajeResultado, "Aceptar");
                else
                {
                    // Stays empty when the response has no IdClaveAcceso entry, and that empty
                    // value is passed on to the confirmation view model.
                    string vClaveAcceso = string.Empty;
                    await Application.Current.MainPage.DisplayAlert("Información", "Se ha enviado un SMS al número " + CelularSeleccionado.TelefonoCelular + " con el código de verificación.", "Aceptar");

                    if (vObjResultado.DatosAdicionales.ContainsKey("IdClaveAcceso"))
                        vClaveAcceso = vObjResultado.DatosAdicionales["IdClaveAcceso"].ToString();

                    // Assigned on the shared MainViewModel before the push, so it is already set
                    // when ConfirmarSmsView is created; _tieneCuenta and the code type travel with
                    // it.
                    MainViewModel.GetInstance().ConfirmarSms = new ConfirmarSmsViewModel(CelularSeleccionado.IdPersona, vClaveAcceso, vTipoSms, CelularSeleccionado.TelefonoCelular, _tieneCuenta);
                    await App.Navigator.PushAsync(new ConfirmarSmsView());
                }
            }
            else
            {
                // Reached when a number is selected but its Correcto value is zero or negative.
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Número de celular inválido, si ninguno de esos números corresponde a su celular actual comuníquese con nuestra línea gratuita 800-00-0000 en los siguientes horarios de 9:00 AM a 18:00 PM para actualizar sus datos.", "Aceptar");
            }
            IsEnabled = true;
        }
        #endregion 
        #region Commands
        public ICommand ActivarCuentaCommand => new RelayCommand(ActivarCuenta);
        private async void ActivarCuenta()
        {
            IsEnabled = false;
            ResultadoModel vObjResultado = new ResultadoModel();
            
            // Same validation order as SolicitarSms, but here registration always runs, whatever
            // _tieneCuenta holds.
            if (string.IsNullOrEmpty(NumeroCI)){
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe registrar su número de carnet", "Aceptar");
            }
            else if (string.IsNullOrEmpty(ExtensionSeleccionada)){
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe seleccionar la extensión de su CI", "Aceptar");
            }
            else if (CorreoSeleccionado == null) {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe seleccionar un correo electrónico", "Aceptar");
            }
            else if (CorreoSeleccionado != null && CorreoSeleccionado.Correcto > 0){
                // Paso 1. Registramos la información  
                vObjResultado = await App.ManagerCrm.GetRegistrarClienteAsyn(CorreoSeleccionado.IdPersona, CorreoSeleccionado.CorreoElectronico, "EMAIL");

                // Paso2. Navegamos a la página
                if (!vObjResultado.EsValido)
                    await Application.Current.MainPage.DisplayAlert("Advertencia", vObjResultado.MensajeResultado, "Aceptar");
                else
                {
                    // No code screen follows this path: on success the customer is told to follow
                    // the e-mail and the page is popped.
                    await Application.Current.MainPage.DisplayAlert("Información", "Se ha solicitado el registro de usuario con éxito. En breves instantes recibirá un correo electrónico con las instrucciones a seguir para completar el proceso de registro. Verifique en su correo basura (spam, junk) si no lo encuentra en su bandeja", "Aceptar");
                    await App.Navigator.PopAsync();
                }
            }
            else{
                // Reached when an e-mail is selected but its Correcto value is zero or negative.
                await Application.Current.MainPage.DisplayAlert("Advertencia", "No se cuenta con los datos válidos para poder activar una cuenta. Comuníquese con nuestra línea gratuita 800-00-0000 en los siguientes horarios de 9:00 AM a 18:00 PM para actualizar sus datos.", "Aceptar");
            }
            IsEnabled = true;
        }
        #endregion

        /// <summary>
        /// Both list properties point at the same list instances DatosCliente holds, so the pickers
        /// start bound to empty, non-null lists.
        /// </summary>
        public void CargarObjetos()
        {
            DatosCliente = new DatosClienteModel() { CorreosElectronicos = new List<PersonaCorreoElectronicoModel>(), TelefonosCelulares = new List<PersonaTelefonoCelularModel>() };
            ListaCorreo = DatosCliente.CorreosElectronicos;
            ListaCelular = DatosCliente.TelefonosCelulares;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; IsRunning returning to false is the
        /// only sign that loading has ended.
        /// </summary>
        public async void ObtenerDatosCliente(string pIdPersona)
        {
            // Inicializamos los objetos
            CargarObjetos();

            IsRunning = true;

            // Paso 1. Obtenemos la lista de objetos relacionada con con IdPersona
            List<UsuarioModel> vColUsuario = new List<UsuarioModel>();
            vColUsuario = await App.ManagerCrm.GetObtenerUsuarioAsyn(pIdPersona);

            // Paso 2. Verificamos si el usuario ya tiene cuenta
            UsuarioModel vObjUsuario = new UsuarioModel();
            // When no user comes back, vObjUsuario stays a fresh UsuarioModel and _tieneCuenta
            // keeps whatever value it had before this call.
            if (vColUsuario != null && vColUsuario.Count > 0){

                // Only the first returned user is examined; an empty TipoLogin means no login yet,
                // so SolicitarSms will register before asking for a code.
                vObjUsuario = vColUsuario[0];
                if (string.IsNullOrEmpty(vObjUsuario.TipoLogin))
                {
                    _tieneCuenta = false;
                }
                else {
                    _tieneCuenta = true;
                }
            }
            // Paso 3. Realizamos una consulta para obtener los datos del cliente 
            DatosClienteModel vObjDatosCliente = new DatosClienteModel();
            // The customer lookup uses the IdPersona of the user found above, not pIdPersona
            // directly.
            vObjDatosCliente = await App.ManagerCrm.GetObtenerDatosClienteAsyn(vObjUsuario.IdPersona);
            // Phones are not part of this check, so TelefonosCelulares may still be null; the null
            // checks below and in SolicitarSms cover that case.
            if (vObjDatosCliente!=null && vObjDatosCliente.IdPersona != null && vObjDatosCliente.CorreosElectronicos != null )
            {
                DatosCliente = vObjDatosCliente;
                ListaCorreo = DatosCliente.CorreosElectronicos;
                ListaCelular = DatosCliente.TelefonosCelulares;

                // The e-mail warning fires for a null or empty list, and only in e-mail mode.
                if (ListaCorreo == null || ListaCorreo.Count == 0){
                if (SelectedEmail == true) 
                    await Application.Current.MainPage.DisplayAlert("Advertencia", "Estimado cliente, no tenemos registrado su correo electrónico. Contáctese con nuestra línea gratuita 800-00-0000 en los siguientes horarios de 9:00 AM a 18:00 PM para registrar el mismo y vuelva a intentar. Disculpe las molestias.", "Aceptar");
                }
                if (ListaCelular == null || ListaCelular.Count == 0){
                    // The phone warning is shown only in SMS mode, so e-mail users with no phone
                    // see nothing here.
                    if (SelectedSms == true)
                        await Application.Current.MainPage.DisplayAlert("Información", "Estimado cliente, no tenemos registrado su número de celular. Contáctese con nuestra línea gratuita 800-00-0000 en los siguientes horarios de 9:00 AM a 18:00 PM para registrar el mismo y vuelva a intentar. Disculpe las molestias.", "Aceptar");
                }
            }
            else {
                // Reached when the lookup returns null or lacks an IdPersona or e-mail list; the
                // message quotes pIdPersona as the CI.
                await Application.Current.MainPage.DisplayAlert("Advertencia", "No se tiene registrado ningún cliente con el CI: " + pIdPersona + ". Contáctese con nuestra línea gratuita 800-00-0000 en los siguientes horarios de 9:00 AM a 18:00 PM para verificar sus datos y poder hacer uso de la aplicación", "Aceptar");
            }
            IsRunning = false;
        }
    }
}
