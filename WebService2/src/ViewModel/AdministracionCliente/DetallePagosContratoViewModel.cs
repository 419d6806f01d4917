/*
 * Drives a screen that lists the payments made on one contract. A constructor stores the
 * contract's identifiers and starts ObtenerListaDetalleContrato. That method checks connectivity,
 * fetches payments through App.ManagerCrm and keeps only records whose template code begins with
 * "0". It then copies the first kept record's paid percentage into MontoTotal. IsRefreshing is set
 * at the start of the load and cleared at its end, so the bound view can show progress. The
 * promotion command reuses the stored company, business unit, document and plan values to build
 * the next screen's view model on the shared MainViewModel before pushing its page.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using WebService2.Model.AdministracionCliente;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using System.Net.Http;
using System.Windows.Input;
using WebService2.Model.Comun;
using Xamarin.Forms;
using WebService2.Views.AdministracionCliente;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class DetallePagosContratoViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        private decimal _montoTotal;
        private bool _isRefreshing;        
        private ObservableCollection<PagosRealizadosModel> _colDetallePagosContrato = new ObservableCollection<PagosRealizadosModel>();
        private long _idDocumento;
        private string _numeroPlan;
        private string _producto;
        private long _idEmpresa;
        private long _idUnidadNegocio;
        private long _altoPromocion;
        #endregion
        #region Propiedades 

        public decimal MontoTotal
        {
            get { return this._montoTotal; }
            set { this.SetProperty(ref this._montoTotal, value); }
        }

        public bool IsRefreshing
        {
            get { return this._isRefreshing; }
            set { this.SetProperty(ref this._isRefreshing, value); }
        }

        public ObservableCollection<PagosRealizadosModel> ColDetallePagosContrato
        {
            get { return this._colDetallePagosContrato; }
            set { this.SetProperty(ref this._colDetallePagosContrato, value); }
        }

        public long IdDocumento
        {
            get { return this._idDocumento; }
            set { this.SetProperty(ref this._idDocumento, value); }
        }
        
        public string NumeroPlan
        {
            get { return this._numeroPlan; }
            set { this.SetProperty(ref this._numeroPlan, value); }
        }        

        public string Producto { 
            get { return this._producto; }
            set { this.SetProperty(ref this._producto, value); }
        }
        
        public long IdEmpresa{
            get { return this._idEmpresa; }
            set { this.SetProperty(ref this._idEmpresa, value); }
        }
        
        public long IdUnidadNegocio{ 
            get { return this._idUnidadNegocio; }
            set { this.SetProperty(ref this._idUnidadNegocio, value); }
        }

        public long AltoPromocion
        {
            get { return this._altoPromocion; }
            set { this.SetProperty(ref this._altoPromocion, value); }
        }

        #endregion
        #region Constructores 

        /// <summary>
        /// Loads by the given document id only, so IdDocumento, Producto and the other identifiers
        /// keep their defaults. Because the load is async void, the constructor returns as soon as
        /// the connection check first awaits.
        /// </summary>
        public DetallePagosContratoViewModel(long pIdDocumento)
        {
            apiService = new ApiService();
            this.ObtenerListaDetalleContrato(pIdDocumento);
        }

        /// <summary>
        /// Copies the contract's identifiers before starting the load, so the promotion command and
        /// OnObtenerListaDetalleContrato can use them. The shared Producto assignment runs after
        /// the load has started, not after it finishes.
        /// </summary>
        public DetallePagosContratoViewModel(ContratoItemViewModel pContrato)
        {            
            this.IdDocumento = pContrato.IdDocumento;
            this.Producto = pContrato.Producto;
            this.IdEmpresa = pContrato.IdEmpresa;
            this.IdUnidadNegocio = pContrato.IdUnidadNegocio;
            apiService = new ApiService();
            this.ObtenerListaDetalleContrato(pContrato.IdDocumento);
            MainViewModel.GetInstance().Producto = pContrato.Producto;
        }


        /// <summary>
        /// Refetches the list for IdDocumento with no connection check and no template filter. It
        /// leaves IsRefreshing and MontoTotal unchanged.
        /// </summary>
        internal async void OnObtenerListaDetalleContrato()
        {
            this.ColDetallePagosContrato = await App.ManagerCrm.GetObtieneListaPagosRealizados(IdDocumento);            
        }

        #endregion


        #region Metodos 

        internal async void ObtenerListaDetalleContrato(long pIdDocumento)
        {
            // Set before the connection check so progress shows for the whole load, including the
            // check itself.
            this.IsRefreshing = true;            
            var vResponse = await this.apiService.CheckConnection();

            // On failure the message is shown, the indicator cleared and this page popped, in that
            // order. Returning skips the fetch, so the collection keeps its earlier contents.
            if (!vResponse.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vResponse.Message, "Aceptar");
                this.IsRefreshing = false;
                await App.Navigator.PopAsync();
                return;
            }

            ColDetallePagosContrato = await App.ManagerCrm.GetObtieneListaPagosRealizados(pIdDocumento);

            // ToList materialises the filter before the property is replaced below. A lazy query
            // would otherwise read from ColDetallePagosContrato after it had been swapped for the
            // new empty collection. Only the first character is compared, so "01" and "0" are kept
            // while "FA" and an empty or missing code are dropped.
            List<PagosRealizadosModel> vColPagosRealizados = this.ColDetallePagosContrato?.Where(p => p.IdPlantillaMovimiento?.StartsWith("0") == true).ToList();

            // Both branches end with a fresh collection instance, so when nothing matches, the
            // screen binds to an empty list rather than the unfiltered one.
            if (vColPagosRealizados != null && vColPagosRealizados.Count >0)
            {
                // The replacement raises one property change, and each Add then raises a
                // collection change on the new instance.
                this.ColDetallePagosContrato = new ObservableCollection<PagosRealizadosModel>();
                foreach (var vDetalle in vColPagosRealizados)
                {
                    this.ColDetallePagosContrato.Add(vDetalle);
                }                
            }
            else
            {
                this.ColDetallePagosContrato = new ObservableCollection<PagosRealizadosModel>();
               
            }

            this.IsRefreshing = false;            
            //Tomando el porcentaje Pagado
            if (ColDetallePagosContrato != null && ColDetallePagosContrato.Count > 0)
            {
                // Takes the percentage from the first kept record only: if records showing 40 and
                // then 55 are kept, MontoTotal becomes 40. When none are kept, MontoTotal keeps
                // its earlier value, which is 0 on a new instance.
                PagosRealizadosModel vObjPago = ColDetallePagosContrato.FirstOrDefault();
                this.MontoTotal = vObjPago.PorcentajePagado;
            }            
        }       

        /// <summary>
        /// Builds three fixed in-memory records on each call without touching the service. Their
        /// "FA" template code would not pass the "0" filter used during the load.
        /// </summary>
        public ObservableCollection<PagosRealizadosModel> CargaPrueba()
        {
            return new ObservableCollection<PagosRealizadosModel>()
            {
                new PagosRealizadosModel{CuotaMora = 20, Fecha = DateTime.Now, NumeroCuota = 1, IdContrato= 11, FechaPago = DateTime.Now, IdDocumentoMovimiento = 213, IdPlantillaMovimiento = "FA", NumeroCuotasActual = 1, PorcentajePagado = 300, SaldoCuota = 1, ValorCuota = 1, ValorMora = 1, ValorPagado = 1, Origen = "CAJA", LinkDocumento = "http://www.google.com"},
                new PagosRealizadosModel{CuotaMora = 20, Fecha = DateTime.Now, NumeroCuota = 1, IdContrato= 11, FechaPago = DateTime.Now, IdDocumentoMovimiento = 213, IdPlantillaMovimiento = "FA", NumeroCuotasActual = 1, PorcentajePagado = 300, SaldoCuota = 1, ValorCuota = 1, ValorMora = 1, ValorPagado = 1, Origen = "CICLOS", LinkDocumento = "http://www.google.com"},
                new PagosRealizadosModel{CuotaMora = 20, Fecha = DateTime.Now, NumeroCuota = 1, IdContrato= 11, FechaPago = DateTime.Now, IdDocumentoMovimiento = 213, IdPlantillaMovimiento = "FA", NumeroCuotasActual = 1, PorcentajePagado = 300, SaldoCuota = 1, ValorCuota = 1, ValorMora = 1, ValorPagado = 1, Origen = "CICLOS", LinkDocumento = "http://www.google.com"},
            };
        }

        #region BuscarPromocion

        public ICommand BuscarPromocionCommand
        {
            get
            {
                // A new RelayCommand wrapping BuscarPromocion is created on every read of the
                // property.
                return new RelayCommand(this.BuscarPromocion);
            }
        }

        private async void BuscarPromocion()
        {
            MainViewModel.GetInstance().ListaPromocion = new ListaPromocionViewModel(IdEmpresa, IdUnidadNegocio, "TODOS", IdDocumento, NumeroPlan);
            await App.Navigator.PushAsync(new ListaPromocionView());
        }

        #endregion

        #endregion

    }
}
