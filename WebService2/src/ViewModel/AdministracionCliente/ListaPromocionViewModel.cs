/*
 * The current campaigns (ListaPromocionView): all of them from the home page and the menu, or those
 * of a contract's company and business unit from its pending installments. Mensaje says when there
 * are none; each row's button opens the campaign's page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>
    /// Loads the campaign list for the filter given at construction; only IdEmpresa,
    /// IdUnidadNegocio and Plataforma are passed to the CRM query.
    /// </summary>
    public class ListaPromocionViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        private bool _isRefreshing;
        private bool isEnabled;
        private string _mensaje;
        private ObservableCollection<PromocionModel> _colPromocion = new ObservableCollection<PromocionModel>();
        #endregion

        #region Propiedades
        public long IdEmpresa { get; set; }
        public long IdUnidadNegocio { get; set; }
        public string Plataforma { get; set; }
        public long IdDocumento { get; set; }
        public string NumeroPlan { get; set; }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set => SetProperty(ref isEnabled, value);
        }

        public string Mensaje
        {
            get => _mensaje;
            set => SetProperty(ref _mensaje, value);
        }

        public ObservableCollection<PromocionModel> ColPromocion
        {
            get => _colPromocion;
            set => SetProperty(ref _colPromocion, value);
        }
        #endregion

        #region Constructores
        /// <summary>Todas las campañas vigentes (empresa y unidad 0).</summary>
        public ListaPromocionViewModel() : this(0, 0, "TODOS", 0, null)
        {
        }

        /// <summary>
        /// Stores the filter, enables the page and starts the load; the async void call is not
        /// awaited, so the constructor returns before ColPromocion is filled.
        /// </summary>
        public ListaPromocionViewModel(long pIdEmpresa, long pIdUnidadNegocio, string pPlataforma, long pIdDocumento, string pNumeroPlan)
        {
            IdEmpresa = pIdEmpresa;
            IdUnidadNegocio = pIdUnidadNegocio;
            Plataforma = pPlataforma;
            IdDocumento = pIdDocumento;
            NumeroPlan = pNumeroPlan;
            apiService = new ApiService();
            IsEnabled = true;
            ObtenerListaPromocion();
        }
        #endregion

        #region Metodos
        internal async void ObtenerListaPromocion()
        {
            IsRefreshing = true;
            // The connectivity check comes first, so no CRM call is made while offline.
            var vConexion = await apiService.CheckConnection();
            if (!vConexion.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vConexion.Message, "Aceptar");
                IsRefreshing = false;
                // Without a connection the alert is shown and then the current page is popped, so
                // the list page closes instead of staying empty.
                await App.Navigator.PopAsync();
                return;
            }

            List<PromocionModel> vPromociones = await App.ManagerCrm.GetObtenerListaPromocionesAsyn(IdEmpresa.ToString(), IdUnidadNegocio.ToString(), Plataforma);
            // A null reply is turned into an empty list, so ColPromocion is never null and the
            // count check below works.
            ColPromocion = new ObservableCollection<PromocionModel>(vPromociones ?? new List<PromocionModel>());
            // Mensaje is the empty string whenever at least one campaign came back, so a bound
            // label shows nothing in that case.
            Mensaje = ColPromocion.Count == 0 ? "No existen campañas vigentes en este momento" : string.Empty;
            IsRefreshing = false;
        }
        #endregion
    }
}
