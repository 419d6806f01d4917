/*
 * The figures of one contract (DetalleContratoView): amounts, percentage paid and late
 * installments as the CRM computes them, and the contract's four buttons, which run the same
 * actions as its row in ContratoView.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>
    /// Keeps the row it was opened from and reads that row's flags and actions, so the detail's
    /// buttons behave exactly as the row's do.
    /// </summary>
    public class DetalleContratoViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        private readonly ContratoItemViewModel contrato;
        private bool _isRefreshing;
        /// <summary>
        /// This page's own button flag. The row's IsEnabled is not touched, because the actions are
        /// called directly rather than through the row's commands.
        /// </summary>
        private bool isEnabled;
        private ObservableCollection<DetalleContratoModel> _colDetalleContrato = new ObservableCollection<DetalleContratoModel>();
        #endregion

        #region Propiedades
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

        public ObservableCollection<DetalleContratoModel> ColDetalleContrato
        {
            get => _colDetalleContrato;
            set => SetProperty(ref _colDetalleContrato, value);
        }

        /// <summary>
        /// Both flags are read from the row on every get, not copied. EsVisiblePago maps to the
        /// row's EsVisiblePagado (pending installments) and EsVisible to the maintenance flag.
        /// </summary>
        public bool EsVisiblePago => contrato.EsVisiblePagado;
        public bool EsVisible => contrato.EsVisible;
        #endregion

        #region Constructores
        public DetalleContratoViewModel(ContratoItemViewModel pContrato)
        {
            contrato = pContrato;
            apiService = new ApiService();
            IsEnabled = true;
            // Started without awaiting. IsEnabled is already true, so the buttons work while the
            // figures load.
            ObtenerDetalleContrato();
        }
        #endregion

        #region Metodos
        internal async void ObtenerDetalleContrato()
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

            List<DetalleContratoModel> vDetalle = await App.ManagerCrm.GetObtenerDetalleContratoAsyn(contrato.IdDocumento);
            IsRefreshing = false;
            // Only a null answer counts as a failure: it is shown with the contract number before
            // going back. An empty list is kept and shows no rows.
            if (vDetalle == null)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "No se pudo obtener el detalle del contrato " + contrato.NumeroContrato, "Aceptar");
                await App.Navigator.PopAsync();
                return;
            }
            ColDetalleContrato = new ObservableCollection<DetalleContratoModel>(vDetalle);
        }
        #endregion

        #region Comandos
        public ICommand PagarCuotaCommand => new RelayCommand(() => Ejecutar(contrato.PagarCuota));
        public ICommand PagarMantenimientoCommand => new RelayCommand(() => Ejecutar(contrato.PagarMantenimiento));
        /// <summary>
        /// The payments-made button runs the row's VerPagos, which opens the tabbed view with the
        /// maintenance tab only for a lot.
        /// </summary>
        public ICommand CuotasPagadasCommand => new RelayCommand(() => Ejecutar(contrato.VerPagos));
        public ICommand EstadoCuentaCommand => new RelayCommand(() => Ejecutar(contrato.EstadoCuenta));

        private async void Ejecutar(Func<Task> pAccion)
        {
            IsEnabled = false;
            // The buttons return once the row's action completes, including when that action
            // returned early after a failed connection check.
            await pAccion();
            IsEnabled = true;
        }
        #endregion
    }
}
