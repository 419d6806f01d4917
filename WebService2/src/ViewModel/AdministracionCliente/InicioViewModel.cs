/*
 * Works out once, at construction, whether the CRM base address points to the local machine, and
 * builds the home screen's commands. Each command stores a new child view model on the
 * MainViewModel singleton and then pushes its page on App.Navigator. Four of them first call
 * PideSesion, which diverts to LoginView and passes a view key; the login screen uses that key to
 * reopen the same page after sign-in. MenuItemViewModel runs these same command objects, so the
 * menu and the home buttons behave alike.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.ViewModel.Autorizacion;
using WebService2.Views.AdministracionCliente;
using WebService2.Views.Autorizacion;
using Xamarin.Essentials;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>
    /// Pantalla de inicio: sus botones abren las opciones de la aplicacion; las que piden
    /// sesion pasan antes por LoginView con la Vista a la que vuelven. Muestra ademas el
    /// ambiente del CRM con el que habla la aplicacion cuando no es el de produccion.
    /// Se crea en el constructor de MainViewModel, antes de que exista App.ManagerCrm.
    /// </summary>
    public class InicioViewModel : KViewModelBase
    {
        #region Atributos
        private string _nombreAmbiente;
        private bool _esAmbientePruebas;
        #endregion

        #region Propiedades
        public string NombreAmbiente
        {
            get { return _nombreAmbiente; }
            set { SetProperty(ref _nombreAmbiente, value); }
        }
        public bool EsAmbientePruebas
        {
            get { return _esAmbientePruebas; }
            set { SetProperty(ref _esAmbientePruebas, value); }
        }
        public ICommand PerfilCommand { get; private set; }
        public ICommand VerContratoCommand { get; private set; }
        public ICommand BuscarEntidadesCommand { get; private set; }
        public ICommand BuscarInhumadosCommand { get; private set; }
        public ICommand ObituarioCiudadCommand { get; private set; }
        public ICommand BuscarPromocionCommand { get; private set; }
        public ICommand ConsultaCommand { get; private set; }
        #endregion

        #region Constructores
        public InicioViewModel()
        {
            // Un CRM en este mismo equipo es el de pruebas.
            Uri vUrlCrm = Data.AdministracionCliente.RestServiceCrm.UrlBase;
            // Uri.IsLoopback is true for localhost, 127.x.x.x and ::1 hosts, and any other host
            // counts as production.
            EsAmbientePruebas = vUrlCrm.IsLoopback;
            NombreAmbiente = EsAmbientePruebas ? "AMBIENTE DE PRUEBAS: " + vUrlCrm : "PRODUCCION";
            PerfilCommand = new RelayCommand(Perfil);
            VerContratoCommand = new RelayCommand(VerContrato);
            BuscarEntidadesCommand = new RelayCommand(BuscarEntidades);
            BuscarInhumadosCommand = new RelayCommand(BuscarInhumados);
            ObituarioCiudadCommand = new RelayCommand(ObituarioCiudad);
            BuscarPromocionCommand = new RelayCommand(BuscarPromocion);
            ConsultaCommand = new RelayCommand(Consulta);
        }
        #endregion

        #region Comandos
        private async void Perfil()
        {
            // When PideSesion returns true, the login page has already been pushed with the key
            // "PERFIL", and LoginViewModel opens the profile itself after a successful sign-in, so
            // this method stops here.
            if (await PideSesion("PERFIL"))
                return;
            // The profile is built for the person id held in MainViewModel.Usuario, which
            // PideSesion has just found not empty.
            MainViewModel.GetInstance().Perfil = new PerfilViewModel(MainViewModel.GetInstance().Usuario);
            await App.Navigator.PushAsync(new PerfilView());
        }

        private async void VerContrato()
        {
            if (await PideSesion("CONTRATOS"))
                return;
            MainViewModel.GetInstance().Contrato = new ContratoViewModel(MainViewModel.GetInstance().Usuario);
            await App.Navigator.PushAsync(new ContratoView());
        }

        private async void BuscarEntidades()
        {
            // Payment entities and city obituaries open without any session check.
            MainViewModel.GetInstance().EntidadPago = new EntidadPagoViewModel();
            await App.Navigator.PushAsync(new EntidadPagoView());
        }

        private async void BuscarInhumados()
        {
            if (await PideSesion("INHUMADOS"))
                return;
            MainViewModel.GetInstance().Inhumados = new InhumadosViewModel();
            await App.Navigator.PushAsync(new InhumadoView());
        }

        private async void ObituarioCiudad()
        {
            MainViewModel.GetInstance().CiudadObituario = new CiudadObituarioViewModel();
            await App.Navigator.PushAsync(new CiudadObituarioView());
        }

        private async void BuscarPromocion()
        {
            if (await PideSesion("PROMOCIONES"))
                return;
            MainViewModel.GetInstance().ListaPromocion = new ListaPromocionViewModel();
            await App.Navigator.PushAsync(new ListaPromocionView());
        }

        private async void Consulta()
        {
            // Hands the address to the device through Xamarin.Essentials Launcher instead of
            // opening an in-app page.
            await Launcher.OpenAsync(new Uri("https://empresa.example"));
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Sin sesion abre LoginView, que vuelve a la pagina pVista tras el ingreso; devuelve
        /// true en ese caso.
        /// </summary>
        private async Task<bool> PideSesion(string pVista)
        {
            // A null or empty Usuario means nobody is signed in; any other value lets the caller
            // go on with its own navigation.
            if (!string.IsNullOrEmpty(MainViewModel.GetInstance().Usuario))
                return false;
            // The key must match one of the values LoginViewModel.Login compares Vista against
            // ("PERFIL", "CONTRATOS", "INHUMADOS", "PROMOCIONES"); any other key signs in but
            // opens no extra page.
            MainViewModel.GetInstance().Login = new LoginViewModel(pVista);
            await App.Navigator.PushAsync(new LoginView());
            return true;
        }
        #endregion
    }
}
