/*
 * Lets a contract holder sign in with a contract number and date of birth instead of a password.
 * BuscarContrato fetches the holders of the typed contract into ListaTitulares and shows the
 * holder picker. Ingresar then compares the day, month and year pickers with the chosen holder's
 * FechaNacimiento. On a match it signs in, stores the token under the holder's IdPersona and opens
 * the contract view for that person. CargarObjetos fills the picker lists and the default date
 * during construction, so the pickers have values before either command runs.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Helpers;
using WebService2.Model.AdministracionCliente;
using WebService2.Model.Comun;
using WebService2.ViewModel.AdministracionCliente;
using WebService2.Views.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.Autorizacion
{
    public class InicioContratoViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        private bool _tieneCuenta;
        /// <summary>
        /// Keeps the holder selection hidden until a search returns at least one holder.
        /// </summary>
        private bool _isVisible;
        private bool isEnabled;
        private string _NumeroContrato;
        private TitularesContratoModel _TitularSelecionado;
        private bool _isRunning;
        /// <summary>
        /// Holders from the last search that found any; TitularSelecionado is expected to be one of
        /// them.
        /// </summary>
        private List<TitularesContratoModel> _ListaTitulares;
        private List<int> _listaDia;
        private int _diaSeleccionado;
        private List<MesModel> _listaMes;
        private MesModel _mesSeleccionado;
        private List<int> _listaAnio;
        private int _anioSeleccionado;
        #endregion

        #region Propiedades
        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.SetProperty(ref this.isEnabled, value); }
        }
        public string NumeroContrato
        {
            get { return _NumeroContrato; }
            set { SetProperty(ref this._NumeroContrato, value); }
        }
        public TitularesContratoModel TitularSelecionado
        {
            get { return _TitularSelecionado; }
            set { SetProperty(ref this._TitularSelecionado, value); }
        }
        public bool IsRunning
        {
            get { return this._isRunning; }
            set { this.SetProperty(ref this._isRunning, value); }
        }
        public List<TitularesContratoModel> ListaTitulares
        {
            get => _ListaTitulares;
            set => SetProperty(ref _ListaTitulares, value);
        }
        public List<int> ListaDia
        {
            get => _listaDia;
            set => SetProperty(ref _listaDia, value);
        }
        public int DiaSeleccionado
        {
            get => _diaSeleccionado;
            set => SetProperty(ref _diaSeleccionado, value);
        }
        public List<MesModel> ListaMes
        {
            get => _listaMes;
            set => SetProperty(ref _listaMes, value);
        }
        public MesModel MesSeleccionado
        {
            get => _mesSeleccionado;
            set => SetProperty(ref _mesSeleccionado, value);
        }
        public List<int> ListaAnio
        {
            get => _listaAnio;
            set => SetProperty(ref _listaAnio, value);
        }
        public int AnioSeleccionado
        {
            get => _anioSeleccionado;
            set => SetProperty(ref _anioSeleccionado, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Both constructors set the same starting state: controls enabled, holder list hidden and
        /// pickers filled by CargarObjetos.
        /// </summary>
        public InicioContratoViewModel()
        {
            this.apiService = new ApiService();
            this.IsEnabled = true;
            this.IsVisible = false;
            this.CargarObjetos();
        }
        public InicioContratoViewModel(bool pSolicitaSms)
        {
            this.apiService = new ApiService();
            this.IsEnabled = true;
            this.IsVisible = false;
            this.CargarObjetos();
        }
        #endregion

        public ICommand BuscarContratoCommand
        {
            get { return new RelayCommand(BuscarContrato); }
        }
        /// <summary>
        /// Shows IsRunning and disables the controls for the whole search; both are restored at the
        /// end whatever the result.
        /// </summary>
        private async void BuscarContrato()
        {
            this.IsRunning = true;
            this.IsEnabled = false;
            List<TitularesContratoModel> vObjResultado = new List<TitularesContratoModel>();

            if (string.IsNullOrEmpty(NumeroContrato))
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe registrar su número de contrato", "Aceptar");
            }
            else
            {
                vObjResultado = await App.ManagerCrm.GetObtieneTitularesAsyn(NumeroContrato);
                // A null or empty result only shows a warning; IsVisible and ListaTitulares keep
                // whatever an earlier search set.
                if (vObjResultado == null || vObjResultado.Count == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Advertencia", "No se encontro ningún contrato con el número " + NumeroContrato, "Aceptar");
                }
                else
                {
                    IsVisible = true;
                    ListaTitulares = vObjResultado;
                }
                // With one holder, the selection is made for the user. With several, the user must
                // pick one, and Ingresar will not continue until TitularSelecionado is set.
                if (vObjResultado != null && vObjResultado.Count == 1)
                {
                    TitularSelecionado = vObjResultado[0];
                }
                else if (vObjResultado != null && vObjResultado.Count > 1)
                {
                    await Application.Current.MainPage.DisplayAlert("Información", "Seleccione su nombre y número de documento, si sus datos no aparecen puede comunicarse con nuestra linea gratuita 800-10-0000 en horarios de oficina.", "Aceptar");
                }
            }
            this.IsEnabled = true;
            this.IsRunning = false;
        }

        public ICommand IngresarCommand
        {
            get { return new RelayCommand(Ingresar); }
        }
        /// <summary>
        /// Needs a selected holder. The birth-date check reads all three pickers, so
        /// MesSeleccionado must not be null; CargarObjetos sets it to January.
        /// </summary>
        private async void Ingresar()
        {
            if (TitularSelecionado == null)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe seleccionar su nombre y número de documento", "Aceptar");
                return;
            }
            this.IsRunning = true;
            ResultadoModel vObjResultado = new ResultadoModel();

            // All three parts must match. For example, a holder born 15 March 1990 needs
            // DiaSeleccionado 15, a MesSeleccionado with IdMes 3 and AnioSeleccionado 1990. The
            // day list has 31 entries for every month, so an impossible date such as 31 February
            // simply fails this test.
            if (DiaSeleccionado == TitularSelecionado.FechaNacimiento.Day && MesSeleccionado.IdMes == TitularSelecionado.FechaNacimiento.Month && AnioSeleccionado == TitularSelecionado.FechaNacimiento.Year)
            {
                vObjResultado = await App.ManagerCrm.GetIngresar("PROD", "<password>");
                string vToken = string.Empty;
                this.IsRunning = false;
                // A null result means the sign-in call returned nothing, and the user sees a
                // generic retry message.
                if (vObjResultado != null)
                {
                    if (vObjResultado.EsValido)
                    {
                        // Without a Token entry nothing is written to Settings, but the sign-in
                        // below still goes ahead.
                        if (vObjResultado.EsValido && vObjResultado.DatosAdicionales.ContainsKey("Token"))
                        {
                            vToken = vObjResultado.DatosAdicionales["Token"].ToString();

                            // The holder's IdPersona is stored as the user, so later screens work
                            // with the person rather than with the contract number.
                            Settings.Usuario = TitularSelecionado.IdPersona;
                            Settings.Token = vToken;
                        }
                        MainViewModel.GetInstance().Usuario = TitularSelecionado.IdPersona;
                        MainViewModel.GetInstance().LoadMenu();
                        // The root page is swapped for MasterView first. The contract view model
                        // is then set on MainViewModel before the page that shows it is pushed.
                        Application.Current.MainPage = new MasterView();
                        MainViewModel.GetInstance().Contrato = new ContratoViewModel(TitularSelecionado.IdPersona);
                        await App.Navigator.PushAsync(new ContratoView());
                        this.IsEnabled = true;
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Advertencia", vObjResultado.MensajeResultado, "Aceptar");
                        this.IsEnabled = true;
                        return;
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Advertencia", "No se pudo iniciar sesión, vuelva a intentar más tarde", "Aceptar");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "La fecha de nacimiento no coincide con la registrada en nuestro sistema, para regularaizar sus datos puede llamar a nuestra linea gratuita 800-10-0000 en horarios de oficina.", "Aceptar");
            }
            this.IsRunning = false;
        }
        /// <summary>
        /// Rebuilds all picker lists and resets the selection, so calling it again discards any
        /// date the user chose.
        /// </summary>
        public void CargarObjetos()
        {
            ListaAnio = new List<int>();
            // The upper bound is exclusive, so the years run from 1910 to 2020, which is 111
            // entries.
            for (int i = 1910; i < 2021; i++)
            {
                ListaAnio.Add(i);
            }
            ListaDia = new List<int>();
            // Days run from 1 to 31 whatever the month.
            for (int i = 1; i < 32; i++)
            {
                ListaDia.Add(i);
            }

            ListaMes = new List<MesModel>();

            // IdMes uses the same 1-based numbering as DateTime.Month, which Ingresar compares it
            // with.
            ListaMes.Add(new MesModel { IdMes = 1, NombreMes = "Enero" });
            ListaMes.Add(new MesModel { IdMes = 2, NombreMes = "Febrero" });
            ListaMes.Add(new MesModel { IdMes = 3, NombreMes = "Marzo" });
            ListaMes.Add(new MesModel { IdMes = 4, NombreMes = "Abril" });
            ListaMes.Add(new MesModel { IdMes = 5, NombreMes = "Mayo" });
            ListaMes.Add(new MesModel { IdMes = 6, NombreMes = "Junio" });
            ListaMes.Add(new MesModel { IdMes = 7, NombreMes = "Julio" });
            ListaMes.Add(new MesModel { IdMes = 8, NombreMes = "Agosto" });
            ListaMes.Add(new MesModel { IdMes = 9, NombreMes = "Septiembre" });
            ListaMes.Add(new MesModel { IdMes = 10, NombreMes = "Octubre" });
            ListaMes.Add(new MesModel { IdMes = 11, NombreMes = "Noviembre" });
            ListaMes.Add(new MesModel { IdMes = 12, NombreMes = "Diciembre" });

            // The default date is 1 January 1990; MesSeleccionado takes January from ListaMes
            // itself rather than a new MesModel.
            DiaSeleccionado = 1;
            MesSeleccionado = ListaMes[0];
            AnioSeleccionado = 1990;
        }
    }
}
