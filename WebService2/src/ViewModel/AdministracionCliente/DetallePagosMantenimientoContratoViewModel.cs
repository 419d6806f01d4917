/*
 * The payments made on a lot's maintenance plan (the "Mantenimiento" tab of DetallePagoTabbedView),
 * loaded as DetallePagosContratoViewModel loads the main plan's: only receipts (template code
 * beginning with "0") are kept and MontoTotal takes the percentage paid of the latest one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>
    /// Holds only the receipt rows of the maintenance plan and the percentage shown with them.
    /// </summary>
    public class DetallePagosMantenimientoContratoViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        /// <summary>
        /// A percentage paid, not an amount. It stays 0 when no receipt is found.
        /// </summary>
        private decimal _montoTotal;
        private bool _isRefreshing;
        private ObservableCollection<PagosRealizadosModel> _colDetallePagosContrato = new ObservableCollection<PagosRealizadosModel>();
        #endregion

        #region Propiedades
        /// <summary>
        /// Kept from the row for the page. The load itself uses the id passed as an argument.
        /// </summary>
        public long IdDocumento { get; set; }

        public decimal MontoTotal
        {
            get => _montoTotal;
            set => SetProperty(ref _montoTotal, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public ObservableCollection<PagosRealizadosModel> ColDetallePagosContrato
        {
            get => _colDetallePagosContrato;
            set => SetProperty(ref _colDetallePagosContrato, value);
        }
        #endregion

        #region Constructores
        public DetallePagosMantenimientoContratoViewModel(ContratoItemViewModel pContrato)
        {
            IdDocumento = pContrato.IdDocumento;
            apiService = new ApiService();
            // The load is started but not awaited, so the constructor returns before the payments
            // arrive.
            ObtenerListaDetalleContrato(pContrato.IdDocumento);
        }
        #endregion

        #region Metodos
        internal async void ObtenerListaDetalleContrato(long pIdDocumento)
        {
            IsRefreshing = true;
            var vResponse = await apiService.CheckConnection();
            if (!vResponse.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vResponse.Message, "Aceptar");
                IsRefreshing = false;
                // Without a connection, the top page is popped after the warning.
                await App.Navigator.PopAsync();
                return;
            }

            ObservableCollection<PagosRealizadosModel> vPagos = await App.ManagerCrm.GetObtieneListaPagosMantenimiento(pIdDocumento);
            // A null answer counts as no payments. Only codes whose first character is "0" are
            // kept, so "05" stays and "15" is dropped.
            List<PagosRealizadosModel> vColPagosRealizados = (vPagos ?? new ObservableCollection<PagosRealizadosModel>())
                .Where(p => p.IdPlantillaMovimiento.Substring(0, 1) == "0").ToList();
            ColDetallePagosContrato = new ObservableCollection<PagosRealizadosModel>(vColPagosRealizados);
            // The indicator stops before MontoTotal is set. With no receipt left, MontoTotal keeps
            // its previous value; otherwise it takes the first receipt's PorcentajePagado in CRM
            // order.
            IsRefreshing = false;

            //Tomando el porcentaje Pagado
            if (ColDetallePagosContrato.Count > 0)
                MontoTotal = ColDetallePagosContrato.First().PorcentajePagado;
        }
        #endregion
    }
}
