using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using WebService2.ViewModel;
using WebService2.ViewModel.AdministracionCliente;
using WebService2.Views.AdministracionCliente;

namespace WebService2.Model.AdministracionCliente
{
    /// <summary>
    /// Un contrato de la persona tal como lo entrega el CRM; fila de ListaContratosView.
    /// NumeroPlanMantenimiento esta vacio cuando el contrato no tiene plan de mantenimiento.
    /// </summary>
    public class ContratoModel
    {
        public long IdDocumento { get; set; }
        public string NumeroContrato { get; set; }
        public long IdEmpresa { get; set; }
        public long IdUnidadNegocio { get; set; }
        public string Estado { get; set; }
        public string Producto { get; set; }
        public string IdTipoProducto { get; set; }
        public string Region { get; set; }
        public string NombreTitular { get; set; }
        public string NumeroPlan { get; set; }
        public string NumeroPlanMantenimiento { get; set; }
        public int CuotasPendientes { get; set; }

        //abre las cuotas pendientes del plan del contrato
        public ICommand SeleccionContratoCommand => new RelayCommand(SeleccionContrato);
        private async void SeleccionContrato()
        {
            MainViewModel.GetInstance().DetalleDeudaContrato = new DetalleDeudaContratoViewModel(IdDocumento, NumeroPlan, Producto, IdEmpresa, IdUnidadNegocio);
            await App.Navigator.PushAsync(new DetalleDeudaContratoView());
        }
    }
}
