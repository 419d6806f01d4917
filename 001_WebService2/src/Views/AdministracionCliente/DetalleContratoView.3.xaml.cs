using GalaSoft.MvvmLight.Messaging;
using WebService2.Modelo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalleContratoView : ContentPage
    {
        public DetalleContratoView()
        {
            InitializeComponent ();
        }
    }
}
