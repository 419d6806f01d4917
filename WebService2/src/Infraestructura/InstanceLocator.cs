/*
 * Builds one MainViewModel when the locator is constructed and exposes it through Main.
 */
using WebService2.ViewModel;

namespace WebService2.Infraestructura
{
    public class InstanceLocator
    {
        public MainViewModel Main { get; set; }
        public InstanceLocator()
        {
            Main = new WebService2.ViewModel.MainViewModel();
        }
    }
}
