/*
 * Opens the web page of a payment point from a per-city button. Each command asks App.ManagerCrm
 * for the URL stored under a fixed key string and hands it to the system browser through
 * Launcher.OpenAsync; a null or empty URL leaves the screen unchanged.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using WebService2.Comun.Servicios;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using WebService2.Views.Autorizacion;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class CiudadEntidadPagoViewModel : WebService2.Comun.KViewModelBase
    {
        // Atributos relacionado con el API CRM Service 
        private ApiService apiService;

        // Global Vars
        private bool isEnabled;
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { SetProperty(ref this.isEnabled, value); }
        }

        public CiudadEntidadPagoViewModel()
        {
            apiService = new ApiService();
            IsEnabled = true;
        }

        #region CommandsEntidadPago
        public ICommand EntidadPagoLaPazCommand => new RelayCommand(EntidadPagoLaPaz);
        /// <summary>
        /// There is no form lock or error alert here: if the lookup yields nothing, the tap simply
        /// does nothing.
        /// </summary>
        private async void EntidadPagoLaPaz()
        {
            string vUrlPaginaWeb = await App.ManagerCrm.ObtenerUrlPaginaWebPuntoCobro("Kantutani");
            if (!string.IsNullOrEmpty(vUrlPaginaWeb))
                await Launcher.OpenAsync(vUrlPaginaWeb);    
        }

        public ICommand EntidadPagoCochabambaCommand => new RelayCommand(EntidadPagoCochabamba);
        /// <summary>
        /// Same flow as EntidadPagoLaPaz, with a different key string.
        /// </summary>
        private async void EntidadPagoCochabamba()
        {
            string vUrlPaginaWeb = await App.ManagerCrm.ObtenerUrlPaginaWebPuntoCobro("Concordia");
            if (!string.IsNullOrEmpty(vUrlPaginaWeb))
                await Launcher.OpenAsync(vUrlPaginaWeb);
        }

        public ICommand EntidadPagoSantaCruzCommand => new RelayCommand(EntidadPagoSantaCruz);
        /// <summary>
        /// Same flow as EntidadPagoLaPaz, with a different key string.
        /// </summary>
        private async void EntidadPagoSantaCruz()
        {
            string vUrlPaginaWeb = await App.ManagerCrm.ObtenerUrlPaginaWebPuntoCobro("Misiones");
            if (!string.IsNullOrEmpty(vUrlPaginaWeb))
                await Launcher.OpenAsync(vUrlPaginaWeb);
        }

        #endregion
    }
}
