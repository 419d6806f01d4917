/*
 * Each side-menu entry carries a PageName key. Its command hides the master-detail menu and then
 * sends the key to one of two places: either the matching command of MainViewModel's
 * InicioViewModel, so the same session checks apply, or its own code for DONDE_PAGAR and LOGOUT.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Helpers;
using WebService2.Views.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>
    /// Una opcion del menu lateral: cierra el menu y abre la pagina que nombra PageName.
    /// Las opciones que tambien estan en la pantalla de inicio usan sus mismos comandos.
    /// </summary>
    public class MenuItemViewModel : KViewModelBase
    {
        #region Propiedades
        public string Icon { get; set; }
        public string PageName { get; set; }
        public string Title { get; set; }
        #endregion

        #region Comandos
        /// <summary>
        /// A new RelayCommand is created on each read of the property.
        /// </summary>
        public ICommand NavigateCommand { get { return new RelayCommand(Navigate); } }
        private async void Navigate()
        {
            // The menu is hidden first, before any page is pushed or replaced.
            App.Master.IsPresented = false;
            InicioViewModel vInicio = MainViewModel.GetInstance().Inicio;
            // A PageName that matches no case leaves the tap with no effect beyond closing the
            // menu.
            switch (PageName)
            {
                case "PERFIL":
                    vInicio.PerfilCommand.Execute(null);
                    break;
                // PAGOS shares the contracts command, so without a session it asks for login with
                // the key "CONTRATOS".
                case "PAGOS":
                    vInicio.VerContratoCommand.Execute(null);
                    break;
                case "DONDE_PAGAR":
                    MainViewModel.GetInstance().CiudadEntidadPago = new CiudadEntidadPagoViewModel();
                    await App.Navigator.PushAsync(new CiudadEntidadPagoView());
                    break;
                case "OBITUARIOS":
                    vInicio.ObituarioCiudadCommand.Execute(null);
                    break;
                case "INHUMADOS":
                    vInicio.BuscarInhumadosCommand.Execute(null);
                    break;
                case "PROMOCIONES":
                    vInicio.BuscarPromocionCommand.Execute(null);
                    break;
                case "CONSULTA":
                    vInicio.ConsultaCommand.Execute(null);
                    break;
                // Logging out clears the stored user and token and the in-memory user id, rebuilds
                // the menu, and replaces the whole main page with a new MasterView, which leaves
                // none of the previous pages in the tree.
                case "LOGOUT":
                    Settings.Usuario = string.Empty;
                    Settings.Token = string.Empty;
                    MainViewModel.GetInstance().Usuario = string.Empty;
                    MainViewModel.GetInstance().LoadMenu();
                    Application.Current.MainPage = new MasterView();
                    break;
            }
        }
        #endregion
    }
}
