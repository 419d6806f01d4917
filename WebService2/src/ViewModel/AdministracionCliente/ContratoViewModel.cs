/*
 * The signed-in person's contracts (ContratoView): each row is a ContratoItemViewModel with its
 * number, state, product, city and holder, and the buttons that the contract allows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>
    /// Loads the list as soon as it is built, from the person id it receives.
    /// </summary>
    public class ContratoViewModel : KViewModelBase
    {
        #region Atributos
        private bool _isRefreshing;
        /// <summary>
        /// Starts as an empty collection, so the list has something to show before the load
        /// finishes.
        /// </summary>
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
            // The load is started but not awaited: the constructor returns at once, and
            // ColContrato is replaced when the CRM answers.
            ObtenerListaContratos();
        }
        #endregion

        #region Metodos
        internal async void ObtenerListaContratos()
        {
            IsRefreshing = true;
            List<ContratoModel> vContratos = await ObtenerContratos(IdPersona);
            // The refresh indicator is cleared before the null check, so it stops whether or not
            // contracts came back.
            IsRefreshing = false;
            // On null the collection is left as it was, since ObtenerContratos has already warned
            // and popped the page.
            if (vContratos != null)
                ColContrato = new ObservableCollection<ContratoItemViewModel>(vContratos.Select(c => new ContratoItemViewModel(c)));
        }

        /// <summary>
        /// The person's contracts from the CRM (also for ListaContratosViewModel); null, after the
        /// warning and going back, when there is no connection or no contract.
        /// </summary>
        internal static async Task<List<ContratoModel>> ObtenerContratos(string pIdPersona)
        {
            // Static so other view models can call it. It makes its own ApiService for the check.
            var vConexion = await new ApiService().CheckConnection();
            if (!vConexion.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vConexion.Message, "Aceptar");
                // Pops the page on top of the navigation stack before returning null.
                await App.Navigator.PopAsync();
                return null;
            }

            List<ContratoModel> vContratos = await App.ManagerCrm.GetObtenerContratosAsyn(pIdPersona);
            // A null answer and an empty list are treated alike.
            if (vContratos == null || vContratos.Count == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "No se encontraron contratos a su nombre", "Aceptar");
                await App.Navigator.PopAsync();
                return null;
            }
            return vContratos;
        }
        #endregion
    }
}
