/*
 * Starts the app: it creates the shared backend manager, restores a saved login into the single
 * main view model and loads its menu, then sets the master page as the main page. Static
 * properties give other code access to the navigation page, the master page and the backend
 * manager.
 */
using WebService2.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace WebService2
{
    public partial class App : Application
    {
        public static NavigationPage Navigator { get; internal set; }
        public static Views.AdministracionCliente.MasterView Master { get; internal set; }
        /// <summary>
        /// Assigned only in the constructor, wrapping a new RestServiceCrm instance.
        /// </summary>
        public static Data.AdministracionCliente.RestServiceCrmManager ManagerCrm { 
            get; private set; }
        public App()
        {
            InitializeComponent();

            //asignar el servicio web
            ManagerCrm = new Data.AdministracionCliente.RestServiceCrmManager(
                new Data.AdministracionCliente.RestServiceCrm());
            if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<DAC.AutenticacionServiceAgent>())
                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<DAC.AutenticacionServiceAgent>();

            //verificar el inicio de sesion
            if (!string.IsNullOrEmpty(Helpers.Settings.Usuario))
            {
                // Runs only when the stored user is non-empty; when it is null or empty, the menu
                // is not loaded here.
                MainViewModel.GetInstance().Usuario = Helpers.Settings.Usuario;
                MainViewModel.GetInstance().LoadMenu();
            }

            
            //mainpage view
            Application.Current.MainPage = new Views.AdministracionCliente.MasterView();
            
            
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
