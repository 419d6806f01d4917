/*
 * Opens the obituary screens for one city. Each command builds fresh ObituarioViewModel and
 * ObituarioEntierroViewModel instances with the same numeric code, stores them on the shared
 * MainViewModel and only then pushes ObituarioTabbedView, so both tabs are assigned before the
 * page is created. IsEnabled is cleared during navigation and restored once the push completes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using WebService2.Comun.Servicios;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using WebService2.Views.Autorizacion;
using WebService2.Views.AdministracionCliente;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class CiudadObituarioViewModel: WebService2.Comun.KViewModelBase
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

        public CiudadObituarioViewModel()
        {
            apiService = new ApiService();
            IsEnabled = true;
        }

        #region CommandsCiudadObituario
        public ICommand ObituarioLaPazCommand => new RelayCommand(ObituarioLaPaz);
        /// <summary>
        /// Fresh instances replace any left from an earlier choice, so both tabs always get the
        /// code of the city just picked.
        /// </summary>
        private async void ObituarioLaPaz()
        {
             IsEnabled = false;
             MainViewModel.GetInstance().Obituario = new ObituarioViewModel(2);
             MainViewModel.GetInstance().ObituarioEntierro = new ObituarioEntierroViewModel(2);
             await App.Navigator.PushAsync(new ObituarioTabbedView());
             // Restored once PushAsync completes, when the page is on the stack, not when the user
             // navigates back.
             IsEnabled = true;
        }

        public ICommand ObituarioCochabambaCommand => new RelayCommand(ObituarioCochabamba);
        /// <summary>
        /// Same steps as ObituarioLaPaz; only the code passed to both view models differs.
        /// </summary>
        private async void ObituarioCochabamba()
        {
            IsEnabled = false;
            MainViewModel.GetInstance().Obituario = new ObituarioViewModel(3);
            MainViewModel.GetInstance().ObituarioEntierro = new ObituarioEntierroViewModel(3);
            await App.Navigator.PushAsync(new ObituarioTabbedView());
            IsEnabled = true;
        }

        public ICommand ObituarioSantaCruzCommand => new RelayCommand(ObituarioSantaCruz);
        /// <summary>
        /// Same steps as ObituarioLaPaz; only the code passed to both view models differs.
        /// </summary>
        private async void ObituarioSantaCruz()
        {
            IsEnabled = false;
            MainViewModel.GetInstance().Obituario = new ObituarioViewModel(5);
            MainViewModel.GetInstance().ObituarioEntierro = new ObituarioEntierroViewModel(5);
            await App.Navigator.PushAsync(new ObituarioTabbedView());
            IsEnabled = true;
        }
        #endregion
    }
}
