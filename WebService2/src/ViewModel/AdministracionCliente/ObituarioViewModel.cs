/*
 * The funeral services of one city for the "Funeraria" tab of ObituarioTabbedView. The list is
 * loaded when the view model is created; each row (ServiciosFunerariosModel) carries its own
 * condolence command.
 */
using System.Collections.ObjectModel;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class ObituarioViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        private bool _isRefreshing;
        private ObservableCollection<ServiciosFunerariosModel> _colServicioFuneraio = new ObservableCollection<ServiciosFunerariosModel>();
        #endregion

        #region Propiedades
        public bool IsRefreshing
        {
            get { return this._isRefreshing; }
            set { this.SetProperty(ref this._isRefreshing, value); }
        }

        public ObservableCollection<ServiciosFunerariosModel> ColServicioFuneraio
        {
            get { return this._colServicioFuneraio; }
            set { this.SetProperty(ref this._colServicioFuneraio, value); }
        }
        #endregion

        #region Constructores
        public ObituarioViewModel(int pCiudad)
        {
            apiService = new ApiService();
            this.ObtenerServiciosFunerarios(pCiudad);
        }
        #endregion

        #region Metodos
        private async void ObtenerServiciosFunerarios(int pCiudad)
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

            this.ColServicioFuneraio = await App.ManagerCrm.GetObtenerServiciosFunerariosAsyn(pCiudad) ?? new ObservableCollection<ServiciosFunerariosModel>();
            this.IsRefreshing = false;
        }
        #endregion
    }
}
