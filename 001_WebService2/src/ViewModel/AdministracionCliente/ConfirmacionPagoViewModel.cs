// TEMPORARY SKELETON (lead): replace with the real class.
using WebService2.Model.AdministracionCliente;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class ConfirmacionPagoViewModel : WebService2.Comun.KViewModelBase
    {
        public ConfirmacionPagoViewModel(long pIdDocumento, int pNumeroPlan, string pMoneda, decimal pMontoTotal, string pCuotas, int pNumeroCuotas, int pCero, string pProducto, string pNit, string pNombreFactura, decimal pTipoCambio) { }
    }
}
