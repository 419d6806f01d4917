/*
 * The burial services of one city for the "Cementerio" tab of ObituarioTabbedView. The list is
 * loaded when the view model is created; each row's "Ubicación" button opens its
 * NombreCompletoLink from the view's code-behind.
 */
using System.Collections.ObjectModel;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class ObituarioEntierroViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        private bool _isEnabled;
        private bool _isRefreshing;
        private ObservableCollection<ServicioEntierroModel> _colServicioEntierro = new ObservableCollection<ServicioEntierroModel>();
        #endregion

        #region Propiedades
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set { this.SetProperty(ref this._isEnabled, value); }
        }

        public bool IsRefreshing
        {
            get { return this._isRefreshing; }
            set { this.SetProperty(ref this._isRefreshing, value); }
        }

        public ObservableCollection<ServicioEntierroModel> ColServicioEntierro
        {
            get { return this._colServicioEntierro; }
            set { this.SetProperty(ref this._colServicioEntierro, value); }
        }
        #endregion

        #region Constructores
        public ObituarioEntierroViewModel(int pCiudad)
        {
            apiService = new ApiService();
            this.IsEnabled = true;
            this.ObtenerServiciosEntierro(pCiudad);
        }
        #endregion

        #region Metodos
        private async void ObtenerServiciosEntierro(int pCiudad)
        {
            this.IsRefreshing = true;
            var vResponse = await this.apiService.CheckConnection();
            if (!vResponse.IsSuccess)
            {
                // Sin retroceder: la carga empieza antes de que se muestre la pagina con pestañas.
                await Application.Current.MainPage.DisplayAlert("Advertencia", vResponse.Message, "Aceptar");
                this.IsRefreshing = false;
                return;
            }

            this.ColServicioEntierro = await App.ManagerCrm.GetObtenerServiciosEntierroAsyn(pCiudad) ?? new ObservableCollection<ServicioEntierroModel>();
            this.IsRefreshing = false;
        }
        #endregion
    }
}
