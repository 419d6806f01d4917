/*
 * Runs the login screen. Each constructor obtains the two services and starts InicializarPickers,
 * which loads the extension, day, month and year lists. It then restores a login saved as JSON in
 * Settings.MantenerDispositivo, setting the mode flags, the typed CI and the picker selections.
 * Login, bound through LoginCommand, takes the CI-plus-extension path when UsuarioCi and
 * ExtensionSeleccionado are both set, checking the code against a fixed extension set and with the
 * service before calling LoginTipoUsuario. Otherwise EstadoFecha picks either the date path, which
 * derives the extension from the CI, or the contract path. AccesoContratoCommand and
 * AccesoUsuarioCommand switch those two flags.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WebService2.DAC;
using WebService2.Helpers;
using WebService2.Models;
using WebService2.Services.Autorizacion;
using WebService2.Views;
using WebService2.Views.AdministracionCliente;
using WebService2.Views.Autorizacion;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Reflection.Emit;
using WebService2.DAC.DTO.Autenticacion;

namespace WebService2.ViewModels.Autorizacion
{
    public class LoginViewModel : AuthViewModelBase
    {
        /// <summary>
        /// _AupService supplies the day, month and year lists, and _AutenService supplies the
        /// extension list and validates an extension against a cedula.
        /// </summary>
        private readonly IAupService _AupService;
        private readonly IAutenticacionService _AutenService;

        /// <summary>
        /// InicializarPickers must run only after both fields are assigned, because it calls the
        /// services straight away.
        /// </summary>
        public LoginViewModel(IAupService AupService, IAutenticacionService AutenService)
        {
            _AupService = AupService;
            _AutenService = AutenService;
            InicializarPickers();
        }

        public LoginViewModel()
        {
            // Resolves both services from the MvvmLight default container, so they must be
            // registered there before this view model is created.
            _AupService = SimpleIoc.Default.GetInstance<IAupService>();
            _AutenService = SimpleIoc.Default.GetInstance<IAutenticacionService>();
            InicializarPickers();
        }

        private async Task InicializarData()
        {
            // IsVisible stays false while the four lists load one after another. If a service call
            // throws, it stays false and the exception goes to the awaiting caller.
            IsVisible = false;
            ListaExtension = await _AutenService.ObtenerListaExtension();
            ListaDia = await _AupService.ObtenerListaDias();
            ListaMes = await _AupService.ObtenerListaMeses();
            ListaAnio = await _AupService.ObtenerListaAnios();
            IsVisible = true;
        }

        /// <summary>
        /// Because this is async void, the constructor returns before the lists arrive, so the
        /// saved selections are applied only once all four lists are loaded.
        /// </summary>
        private async void InicializarPickers()
        {
            await InicializarData();
            //Recuperar datos Guardados
            string jsonLogin = Settings.MantenerDispositivo;
            // Both an empty setting and the literal text "null" (what JSON serialization of a null
            // object yields) count as having no saved login.
            if (!string.IsNullOrEmpty(jsonLogin) && !jsonLogin.Equals("null"))
            {
                LoginStorageModel oLogin = JsonConvert.DeserializeObject<LoginStorageModel>(jsonLogin);

                // A Tipo that matches neither code leaves the mode flags unchanged, but the user
                // and the selections below are still restored.
                if (oLogin.Tipo == Constantes.Constantes.AG.TipoLoginCodigo.ContratoCliente)
                {
                    EstadoCedula = false;
                    EstadoFecha = true;
                }
                else if (oLogin.Tipo == Constantes.Constantes.AG.TipoLoginCodigo.NumerodeDocumento)
                {
                    EstadoCedula = true;
                    EstadoFecha = false;
                }
                UsuarioCi = oLogin.Usuario;
                Selected = oLogin.LoginRecordado;
                // Find returns null when nothing matches, leaving that picker empty. For example,
                // a saved Extension of "3" selects the item whose CodExtension prints as "3", and
                // a saved Dia of "07" converts to 7 and selects the day whose ValorInt is 7.
                ExtensionSeleccionado = ListaExtension.Find(e => e.CodExtension.ToString() == oLogin.Extension);
                DiaSeleccionado = ListaDia.Find(d => d.ValorInt == Convert.ToInt32(oLogin.Dia));
                MesSeleccionado = ListaMes.Find(m => m.ValorInt == Convert.ToInt32(oLogin.Mes));
                AnioSeleccionado = ListaAnio.Find(a => a.ValorInt == Convert.ToInt32(oLogin.Anio));
            }
        }


        #region Propiedades

        /// <summary>
        /// Sets the entry's length limit from the current text. A text whose trimmed length exceeds
        /// 4 gets its untrimmed character count, so " 12345 " gives 7. Anything shorter, or null,
        /// gives 5.
        /// </summary>
        private void ActivarContadorAutoMax()
        {
            try
            {
                if (UsuarioCi != null && UsuarioCi.Trim().Length > 4)
                {
                    AutoMaxUsuarioCi = UsuarioCi.Count();
                }
                else
                {
                    AutoMaxUsuarioCi = 5;
                }
            }
            catch { }

        }

        /// <summary>
        /// Reloads the picker lists, then returns true only when the extension's decimal text
        /// equals one of the nine extension constants. Otherwise it shows a short DatosInvalidos
        /// alert and returns false.
        /// </summary>
        public override async Task<bool> Validarluego3Intentos(int valorExtension)
        {
            try
            {
                List<Result> respuesta = new List<Result>();

                bool realizarValidaciones = respuesta.Count == 0 ? true : false;

                if (realizarValidaciones)
                {
                    await InicializarData();
                    bool resultado = false;

                    //Validad datos
                    switch (valorExtension.ToString())
                    {
                        // A case can only match when its constant is exactly the integer's decimal
                        // text, such as "2" for 2.
                        case Constantes.Constantes.AG.Extensiones.LaPaz:
                            resultado = true;
                            break;
                        case Constantes.Constantes.AG.Extensiones.Tarija:
                            resultado = true;
                            break;
                        case Constantes.Constantes.AG.Extensiones.Pando:
                            resultado = true;
                            break;
                        case Constantes.Constantes.AG.Extensiones.Potosi:
                            resultado = true;
                            break;
                        case Constantes.Constantes.AG.Extensiones.Beni:
                            resultado = true;
                            break;
                        case Constantes.Constantes.AG.Extensiones.Oruro:
                            resultado = true;
                            break;
                        case Constantes.Constantes.AG.Extensiones.Cochabamba:
                            resultado = true;
                            break;
                        case Constantes.Constantes.AG.Extensiones.Chuquisaca:
                            resultado = true;
                            break;
                        case Constantes.Constantes.AG.Extensiones.StaCruz:
                            resultado = true;
                            break;
                    }

                    if (resultado)
                    {
                        return true;
                    }
                    else
                    {
                        //Mostrar mensaje de Datos Erroneos
                        DependencyService.Get<IMessage>().ShortAlert(Constantes.Constantes.MensajesGenerales.DatosInvalidos);
                        return false;

                    }

                }
                else
                {
                    //Mostrar Mensaje
                    await Application.Current.MainPage.DisplayAlert(Constantes.Constantes.MensajesGenerales.DatosInvalidos, "Comuníquese con su proveedor de telefonía", Constantes.Constantes.Mensajes.Ok);
                    DependencyService.Get<IMessage>().ShortAlert(Constantes.Constantes.MensajesGenerales.DatosInvalidos);
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, including one from reloading the lists, returns false without
                // showing a message.
                return false;
            }
        }

        #endregion

        #region Campos Propiedades
        private string _usuarioCi;
        private List<ExtensionDto> _listaExtension;
        private List<Dias> _listaDia;
        private List<MesModel> _listaMes;
        private List<AnioModel> _listaAnio;

        private ExtensionDto _ExtensionSeleccionado;
        private Dias _DiaSeleccionado;
        private MesModel _MesSeleccionado;
        private AnioModel _AnioSeleccionado;


        #endregion

        #region Propiedades Set y Get
        /// <summary>
        /// Set stores the value and raises change notification, and the length limit is then
        /// recomputed on every assignment, including the restore in InicializarPickers.
        /// </summary>
        public string UsuarioCi
        {
            get { return _usuarioCi; }
            set
            {
                Set(() => UsuarioCi, ref _usuarioCi, value);
                ActivarContadorAutoMax();
            }
        }

        /// <summary>
        /// These are plain Lists, so bound pickers only see a change when a whole new list is
        /// assigned, as InicializarData does.
        /// </summary>
        public List<ExtensionDto> ListaExtension { get { return _listaExtension; } set { Set(() => ListaExtension, ref _listaExtension, value); } }

        public List<Dias> ListaDia { get { return _listaDia; } set { Set(() => ListaDia, ref _listaDia, value); } }

        public List<MesModel> ListaMes { get { return _listaMes; } set { Set(() => ListaMes, ref _listaMes, value); } }

        public List<AnioModel> ListaAnio { get { return _listaAnio; } set { Set(() => ListaAnio, ref _listaAnio, value); } }


        /// <summary>
        /// Restore takes the selected items from the loaded lists through Find, while Login's date
        /// path assigns a new ExtensionDto that holds only CodExtension.
        /// </summary>
        public ExtensionDto ExtensionSeleccionado { get { return _ExtensionSeleccionado; } set { Set(() => ExtensionSeleccionado, ref _ExtensionSeleccionado, value); } }

        public Dias DiaSeleccionado { get { return _DiaSeleccionado; } set { Set(() => DiaSeleccionado, ref _DiaSeleccionado, value); } }

        public MesModel MesSeleccionado { get { return _MesSeleccionado; } set { Set(() => MesSeleccionado, ref _MesSeleccionado, value); } }

        public AnioModel AnioSeleccionado { get { return _AnioSeleccionado; } set { Set(() => AnioSeleccionado, ref _AnioSeleccionado, value); } }
        #endregion



        #region Commandos
        //Commando Login
        public RelayCommand LoginCommand { get { return new RelayCommand(Login); } }

        /// <summary>
        /// Each read of a command property builds a new RelayCommand around the same method.
        /// </summary>
        public RelayCommand AccesoContratoCommand { get { return new RelayCommand(AccesoContrato); } }

        public RelayCommand AccesoUsuarioCommand { get { return new RelayCommand(AccesoUsuario); } }

        #endregion

        #region "Metodos Principales y Validaciones"

        /// <summary>
        /// Validación de CI y Extension para Ingreso con Usuario
        /// </summary>
        private bool ValidarCiExtension(string usuarioCi, string extension)
        {
            // Accepts the same nine extension constants as Validarluego3Intentos, so a new
            // extension has to be added in both switches.
            bool resultado = false;

            //Validad datos
            switch (extension)
            {
                case Constantes.Constantes.AG.Extensiones.LaPaz:
                    resultado = true;
                    break;
                case Constantes.Constantes.AG.Extensiones.Tarija:
                    resultado = true;
                    break;
                case Constantes.Constantes.AG.Extensiones.Pando:
                    resultado = true;
                    break;
                case Constantes.Constantes.AG.Extensiones.Potosi:
                    resultado = true;
                    break;
                case Constantes.Constantes.AG.Extensiones.Beni:
                    resultado = true;
                    break;
                case Constantes.Constantes.AG.Extensiones.Oruro:
                    resultado = true;
                    break;
                case Constantes.Constantes.AG.Extensiones.Cochabamba:
                    resultado = true;
                    break;
                case Constantes.Constantes.AG.Extensiones.Chuquisaca:
                    resultado = true;
                    break;
                case Constantes.Constantes.AG.Extensiones.StaCruz:
                    resultado = true;
                    break;
            }

            return resultado;

        }




        /// <summary>
        /// The two flags are always set as opposites. When no extension is selected, Login uses
        /// EstadoFecha to choose between the date path and the contract path.
        /// </summary>
        private void AccesoContrato()
        {
            EstadoCedula = false;
            EstadoFecha = true;
        }
        private void AccesoUsuario()
        {
            EstadoCedula = true;
            EstadoFecha = false;
        }

        private async void Login()
        {
            // Both values must be set for the CI-plus-extension path. A null in either sends
            // control to the date or contract path below.
            if (UsuarioCi != null && ExtensionSeleccionado != null)
            {
                //Se verifica las validacinoes por tipo de Usuario
                bool datosValidos = false;

                bool datosExtension = ValidarCiExtension(UsuarioCi, ExtensionSeleccionado.CodExtension.ToString());

                if (datosExtension)
                {
                    datosValidos = true;
                }
                else
                {
                    datosValidos = false;
                }


                //Se comprueban validaciones
                if (datosValidos)
                {
                    string valorExtension = null;

                    // The service confirms that the extension fits this CI. A returned
                    // CodExtension of 0 means rejection and leads to the DatosInvalidos alert.
                    ExtensionDto extension = await _AutenService.ValidarExtensionPorCedula(ExtensionSeleccionado.CodExtension.ToString(), UsuarioCi);

                    if (extension.CodExtension != 0)
                    {
                        valorExtension = extension.CodExtension.ToString();

                        // The loading overlay covers only the LoginTipoUsuario call, which
                        // receives the confirmed code and the MantenerDispositivoPass value.
                        DependencyService.Get<ILoading>().Show(Constantes.Constantes.MensajesLoading.Comprobando);

                        _Cliente = await LoginTipoUsuario(valorExtension, UsuarioCi, MantenerDispositivoPass);

                        DependencyService.Get<ILoading>().Hide();

                        // Only an MntCode equal to Exito counts as a successful login.
                        if (_Cliente.MntCode.Equals(Constantes.Constantes.Documentacion.Exito))
                        {
                            string data = Settings.Session;

                            if (!string.IsNullOrEmpty(data))
                            {
                                Settings.Session = data;
                            }
                        }
                    }
                    else
                    {
                        DependencyService.Get<IMessage>().ShortAlert(Constantes.Constantes.MensajesGenerales.DatosInvalidos);
                    }
                }
                else
                {
                    //Mostrar Mensaje de extension Erronea
                    DependencyService.Get<IMessage>().ShortAlert(Constantes.Constantes.MensajesLogin.ExtensionErronea);
                }
            }
            else
            {
                //Login por Fecha
                if (EstadoFecha)
                {
                    // The date path needs a CI with at least 4 non-blank characters and all three
                    // date pickers chosen.
                    if (UsuarioCi != null && UsuarioCi.Trim().Length >= 4 && DiaSeleccionado != null
                    && MesSeleccionado != null && AnioSeleccionado != null)
                    {

                        // The extension comes from the CI itself, and the service is asked to
                        // confirm it with a null cedula.
                        string extensionBuscada = Constantes.Constantes.AG.Extensiones.ExtensionBuscada(UsuarioCi);

                        ExtensionDto extension = await _AutenService.ValidarExtensionPorCedula(extensionBuscada, null);

                        if (extension.CodExtension != 0)
                        {

                            // ExtensionSeleccionado is now non-null, so any later Login call takes
                            // the CI-plus-extension path instead of this one.
                            ExtensionSeleccionado = new ExtensionDto();
                            ExtensionSeleccionado.CodExtension = extension.CodExtension;

                            // When ValidarCamposCi returns false, this method shows no message
                            // itself.
                            if (ValidarCamposCi())
                            {
                                DependencyService.Get<ILoading>().Show(Constantes.Constantes.MensajesLoading.Comprobando);
                                // Sends the derived extension and the generic key constant instead
                                // of a user password.
                                _Cliente = await LoginTipoUsuario(extensionBuscada, UsuarioCi, Constantes.Constantes.Datos.ComodinClaveGenerica);
                                DependencyService.Get<ILoading>().Hide();

                                if (_Cliente.MntCode.Equals(Constantes.Constantes.Documentacion.Exito))
                                {
                                    string data = Settings.Session;
                                    if (!string.IsNullOrEmpty(data))
                                    {
                                        Settings.Session = data;
                                    }


                                }

                            }
                        }
                        else
                        {
                            DependencyService.Get<IMessage>().ShortAlert(Constantes.Constantes.MensajesGenerales.DatosInvalidos);
                        }


                    }
                    else
                    {
                        DependencyService.Get<IMessage>().ShortAlert(Constantes.Constantes.MensajesLogin.CamposObligatorios);
                    }
                }
                else //Login por Contrato
                {
                    // When the CI is null or fails ValidarLoginContratoCliente, the
                    // CamposObligatorios alert is shown.
                    if (UsuarioCi != null && ValidarLoginContratoCliente(UsuarioCi))
                    {
                    }
                    else
                    {
                        //Mostrar Validacion de campos ojbigatorios
                        DependencyService.Get<IMessage>().ShortAlert(Constantes.Constantes.MensajesLogin.CamposObligatorios);
                    }
                }


            }
        }

        #endregion 
    }
}
