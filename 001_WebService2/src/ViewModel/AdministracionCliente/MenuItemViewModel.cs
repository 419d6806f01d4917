// TEMPORARY SKELETON (lead): replace with the real class.
using WebService2.Model.AdministracionCliente;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class MenuItemViewModel : WebService2.Comun.KViewModelBase
    {
        public string Icon { get; set; }
        public string PageName { get; set; }
        public string Title { get; set; }
    }
}
