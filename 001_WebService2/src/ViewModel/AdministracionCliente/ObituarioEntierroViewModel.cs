// TEMPORARY SKELETON (lead): replace with the real class.
using WebService2.Model.AdministracionCliente;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class ObituarioEntierroViewModel : WebService2.Comun.KViewModelBase
    {
        public ObituarioEntierroViewModel(int pCiudad) { }
    }
}
