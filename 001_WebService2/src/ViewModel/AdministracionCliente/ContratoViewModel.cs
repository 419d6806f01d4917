/*
 * The signed-in person's contracts (ContratoView): each row is a ContratoItemViewModel with its
 * number, state, product, city and holder, and the buttons that the contract allows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class ContratoViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        private bool _isRefreshing;
        private ObservableCollection<ContratoItemViewModel> _colContrato = new ObservableCollection<ContratoItemViewModel>();
        #endregion

        #region Propiedades
        public string IdPersona { get; set; }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public ObservableCollection<ContratoItemViewModel> ColContrato
        {
            get => _colContrato;
            set => SetProperty(ref _colContrato, value);
        }
        #endregion

        #region Constructores
        public ContratoViewModel(string pIdPersona)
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

            ColContrato = new ObservableCollection<ContratoItemViewModel>();
            foreach (ContratoModel vContrato in vContratos)
            {
                ColContrato.Add(new ContratoItemViewModel(vContrato));
            }
        }
        #endregion
    }
}
