/*
 * The person's contracts as a plain list (ListaContratosView, opened from ContratosPagosView's
 * MisContratos); tapping a row opens the pending installments of its plan.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WebService2.Comun;
using WebService2.Model.AdministracionCliente;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class ListaContratosViewModel : KViewModelBase
    {
        #region Atributos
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
            // The load is async void, so the constructor returns at once with the empty
            // ColContrato, which is replaced when the request completes.
            ObtenerListaContratos();
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Fetches through the static ContratoViewModel.ObtenerContratos with the stored IdPersona;
        /// IsRefreshing brackets the wait, so a bound refresh indicator stops even when nothing
        /// comes back.
        /// </summary>
        internal async void ObtenerListaContratos()
        {
            IsRefreshing = true;
            List<ContratoModel> vContratos = await ContratoViewModel.ObtenerContratos(IdPersona);
            IsRefreshing = false;
            // A null result leaves the current collection as it is (empty on the first load)
            // instead of clearing it, while a non-null list, even an empty one, replaces it.
            if (vContratos != null)
                ColContrato = new ObservableCollection<ContratoModel>(vContratos);
        }
        #endregion
    }
}
