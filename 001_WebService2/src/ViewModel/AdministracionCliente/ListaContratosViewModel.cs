/*
 * The person's contracts as a plain list (ListaContratosView, opened from ContratosPagosView's
 * MisContratos); tapping a row opens the pending installments of its plan.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class ListaContratosViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        private bool _isRefreshing;
        private ObservableCollection<ContratoModel> _colContrato = new ObservableCollection<ContratoModel>();
        #endregion

        #region Propiedades
        public string IdPersona { get; set; }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public ObservableCollection<ContratoModel> ColContrato
        {
            get => _colContrato;
            set => SetProperty(ref _colContrato, value);
        }
        #endregion

        #region Constructores
        public ListaContratosViewModel(string pIdPersona)
        {
            IdPersona = pIdPersona;
            apiService = new ApiService();
            ObtenerListaContratos();
        }
        #endregion

        #region Metodos
        internal async void ObtenerListaContratos()
        {
            IsRefreshing = true;
            var vConexion = await apiService.CheckConnection();
            if (!vConexion.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vConexion.Message, "Aceptar");
                IsRefreshing = false;
                await App.Navigator.PopAsync();
                return;
            }

            List<ContratoModel> vContratos = await App.ManagerCrm.GetObtenerContratosAsyn(IdPersona);
            IsRefreshing = false;

            if (vContratos == null || vContratos.Count == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "No se encontraron contratos a su nombre", "Aceptar");
                await App.Navigator.PopAsync();
                return;
            }

            ColContrato = new ObservableCollection<ContratoModel>(vContratos);
        }
        #endregion
    }
}
