// TEMPORARY SKELETON (lead): replace with the real class.
using WebService2.Model.AdministracionCliente;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class ListaPromocionViewModel : WebService2.Comun.KViewModelBase
    {
        public ListaPromocionViewModel() { }
        public ListaPromocionViewModel(long pIdEmpresa, long pIdUnidadNegocio, string pPlataforma, long pIdDocumento, string pNumeroPlan) { }
    }
}
