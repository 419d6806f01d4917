// TEMPORARY SKELETON (lead): replace with the real class.
using WebService2.Model.AdministracionCliente;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class ContratoItemViewModel : WebService2.Comun.KViewModelBase
    {
        public long IdDocumento { get; set; }
        public string Producto { get; set; }
        public long IdEmpresa { get; set; }
        public long IdUnidadNegocio { get; set; }
    }
}
