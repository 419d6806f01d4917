/*
 * Backs a profile screen: it loads a client's data by identifier, exposes the client's email and
 * mobile lists for binding, saves an edited email, and opens the change-password page. The
 * parameterless constructor fills empty placeholders through CargarObjetos. The string constructor
 * starts ObtenerDatosCliente without awaiting it, so DatosCliente stays null until that lookup
 * returns. IsEnabled is cleared while a command or load runs and is restored at its end. IsRunning
 * and AltoIndicador are raised only during the load.
 */
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using WebService2.Model.Comun;
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using Xamarin.Forms;

namespace WebService2.ViewModel.Autorizacion
{
    public class PerfilViewModel : KViewModelBase
    {
        #region Atributos        
        readonly ApiService apiService;
        private bool _selectedEmail;
        private bool _selectedSms;
        private bool isEnabled;
        private string _numeroCI;
        private string _extensionSeleccionada;
        private PersonaCorreoElectronicoModel _correoSeleccionado;
        private PersonaTelefonoCelularModel _celularSeleccionado;
        private bool _isRunning;
        private List<PersonaCorreoElectronicoModel> _listaCorreo;
        private List<PersonaTelefonoCelularModel> _listaCelular;
        private DatosClienteModel _datosCliente;
        private long _AltoIndicador;
        #endregion
        #region Constructores        
        public PerfilViewModel()
        {
            apiService = new ApiService();
            IsEnabled = true;
            // Email is the default choice; SelectedSms keeps its default of false.
            SelectedEmail = true;
            CargarObjetos();
        }
        /// <summary>
        /// An empty or null pUsuario loads nothing, leaving DatosCliente and both lists null;
        /// GuardarEmail then reports an unregistered user.
        /// </summary>
        public PerfilViewModel(string pUsuario)
        {
            AltoIndicador = 0;
            apiService = new ApiService();
            IsEnabled = true;
            SelectedEmail = true;
            if (!string.IsNullOrEmpty(pUsuario))
                ObtenerDatosCliente(pUsuario);
        }
        #endregion
        #region Propiedades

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
            get { return isEnabled; }
            set { SetProperty(ref isEnabled, value); }
        }
        public string NumeroCI
        {
            get { return _numeroCI; }
            set { SetProperty(ref _numeroCI, value); }
        }
        public string ExtensionSeleccionada
        {
            get { return _extensionSeleccionada; }
            set { SetProperty(ref _extensionSeleccionada, value); }
        }
        public PersonaCorreoElectronicoModel CorreoSeleccionado
        {
            get { return _correoSeleccionado; }
            set { SetProperty(ref _correoSeleccionado, value); }
        }
        public PersonaTelefonoCelularModel CelularSeleccionado
        {
            get { return _celularSeleccionado; }
            set { SetProperty(ref _celularSeleccionado, value); }
        }
        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetProperty(ref _isRunning, value); }
        }
        public List<PersonaCorreoElectronicoModel> ListaCorreo
        {
            get { return _listaCorreo; }
            set { SetProperty(ref _listaCorreo, value); }
        }
        public List<PersonaTelefonoCelularModel> ListaCelular
        {
            get { return _listaCelular; }
            set { SetProperty(ref _listaCelular, value); }
        }
        public DatosClienteModel DatosCliente
        {
            get { return _datosCliente; }
            set { SetProperty(ref _datosCliente, value); }
        }
        public long AltoIndicador
        {
            get { return _AltoIndicador; }
            set { SetProperty(ref _AltoIndicador, value); }
        }
        #endregion

        #region Comandos

        /// <summary>
        /// Each read of the property builds a new RelayCommand around the same handler.
        /// </summary>
        public ICommand GuardarEmailCommand { get { return new RelayCommand(GuardarEmail); } }
        private async void GuardarEmail()
        {
            IsEnabled = false;
            ResultadoModel vObjResultado = new ResultadoModel();
            // Connectivity is checked before any validation, so an offline user sees the
            // connection message even if the email is invalid.
            var connection = await this.apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                IsEnabled = true;
                return;
            }
            // A null DatosCliente, as after the string constructor with no identifier or before
            // the load finishes, takes the unregistered-user branch.
            if (this.DatosCliente != null && !string.IsNullOrEmpty(this.DatosCliente.IdPersona))
            {
                RegexUtilities vObjValidacion = new RegexUtilities();
                // An empty address or one that IsValidEmail rejects only shows a warning; no
                // update is sent.
                if (string.IsNullOrEmpty(this.DatosCliente.CorreoElectronico) || !vObjValidacion.IsValidEmail(this.DatosCliente.CorreoElectronico))
                {
                    await Application.Current.MainPage.DisplayAlert("Advertencia", $"Debe ingresar un correo valido", "Aceptar");

                }
                else
                {
                    // The address is trimmed before sending, so surrounding spaces never reach the
                    // service; the bound DatosCliente value itself is not trimmed.
                    vObjResultado = await App.ManagerCrm.GetActualizarComunicacionAsyn(this.DatosCliente.IdPersona, "EMAIL_1", this.DatosCliente.CorreoElectronico.Trim());
                    if (!vObjResultado.EsValido)
                        await Application.Current.MainPage.DisplayAlert("Advertencia", vObjResultado.MensajeResultado, "Aceptar");
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Información", $"Se ha actualizado si información", "Aceptar");
                    }
                }

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", $"Error usuario no registrado cierre sesión y vuelva a ingresar", "Aceptar");

            }

            // Reached after all three branches, so the button is re-enabled whatever the outcome.
            IsEnabled = true;
        }
        public ICommand ModificarPasswordCommand { get { return new RelayCommand(ModificarPassword); } }
        private async void ModificarPassword()
        {
            IsEnabled = false;
            // The new CambiarPasswordViewModel is assigned on the shared MainViewModel instance
            // before the page is pushed, so it is already in place when the view appears.
            MainViewModel.GetInstance().CambiarPassword = new CambiarPasswordViewModel();
            await App.Navigator.PushAsync(new Views.Autorizacion.CambiarPasswordView());
            // Restored as soon as the push completes, not when the pushed page is closed.
            IsEnabled = true;
        }
        #endregion
        #region Metodos
        public void CargarObjetos()
        {
            // Empty lists give bindings empty collections instead of null.
            DatosCliente = new DatosClienteModel() { CorreosElectronicos = new List<PersonaCorreoElectronicoModel>(), TelefonosCelulares = new List<PersonaTelefonoCelularModel>() };
            // ListaCorreo and ListaCelular reference the same list objects held by DatosCliente,
            // not copies.
            this.ListaCorreo = DatosCliente.CorreosElectronicos;
            this.ListaCelular = DatosCliente.TelefonosCelulares;
        }
        public async void ObtenerDatosCliente(string pIdPersona)
        {
            // Set to 40 and IsRunning raised for the duration of the lookup; all three are reset
            // at the end.
            AltoIndicador = 40;
            IsRunning = true;
            this.IsEnabled = false;
            DatosClienteModel vObjDatosCliente = new DatosClienteModel();
            vObjDatosCliente = await App.ManagerCrm.GetObtenerDatosClienteAsyn(pIdPersona);

            // Data is accepted only if the result, its IdPersona and its email list are all
            // non-null; the mobile list is not checked, so ListaCelular can end up null.
            if (vObjDatosCliente != null && vObjDatosCliente.IdPersona != null && vObjDatosCliente.CorreosElectronicos != null)
            {
                this.DatosCliente = vObjDatosCliente;
                ListaCorreo = this.DatosCliente.CorreosElectronicos;
                ListaCelular = this.DatosCliente.TelefonosCelulares;
            }
            else
            {
                // On rejection the previous DatosCliente and lists are kept unchanged, and the
                // alert quotes the identifier that was looked up.
                await Application.Current.MainPage.DisplayAlert("Advertencia", $"No se tiene registrado ningún cliente con el CI: {pIdPersona}. Contáctese con nuestra línea gratuita 800-00-0000 en los siguientes horarios de 9:00 AM a 18:00 PM para verificar sus datos y poder hacer uso de la aplicación", "Aceptar");

            }
            // Reset after both branches so the screen is usable again whether or not data was
            // found.
            IsRunning = false;
            this.IsEnabled = true;
            AltoIndicador = 0;
        }

        #endregion
    }
}
