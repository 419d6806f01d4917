/*
 * A payment row from the pagos routes, with two values computed for display and two commands. One
 * command opens the payment's document link, and the other moves to the invoice resending page.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using WebService2.ViewModel;
using WebService2.ViewModel.AdministracionCliente;
using WebService2.Views.AdministracionCliente;
using Xamarin.Essentials;

namespace WebService2.Model.AdministracionCliente
{
    public class PagosRealizadosModel
    {
        public decimal CuotaMora { get; set; }
        public DateTime Fecha { get; set; }
        public int NumeroCuota { get; set; }
        public long IdContrato { get; set; }
        public DateTime FechaPago { get; set; }
        public long IdDocumentoMovimiento { get; set; }
        public string IdPlantillaMovimiento { get; set; }
        public int NumeroCuotasActual { get; set; }
        public decimal PorcentajePagado { get; set; }
        public decimal SaldoCuota { get; set; }
        public decimal ValorCuota { get; set; }
        public decimal ValorMora { get; set; }
        public decimal ValorPagado { get; set; }
        public string Origen { get; set; }
        public string LinkDocumento { get; set; }

        /// <summary>
        /// The paid amount without the late fee: ValorPagado 150 and ValorMora 10 give 140.
        /// </summary>
        public decimal ValorPagadoCuota => ValorPagado - ValorMora;
        /// <summary>
        /// The button height is 0 when there is no document link and 40 otherwise.
        /// </summary>
        public int AltoBoton => string.IsNullOrEmpty(LinkDocumento) ? 0 : 40;

        public ICommand VerPagoCommand => new RelayCommand(VerPago);
        private async void VerPago()
        {
            if (!string.IsNullOrEmpty(LinkDocumento))
                await Launcher.OpenAsync(LinkDocumento);
        }

        public ICommand EnviarFacturaCommand => new RelayCommand(EnviarFactura);
        private async void EnviarFactura()
        {
            // The page is built with no argument, so its view model reaches it only through the
            // shared MainViewModel instance, which is set first.
            MainViewModel.GetInstance().ReenvioFactura = new ReenvioFacturaViewModel(this);
            await App.Navigator.PushAsync(new ReenvioFacturaView());
        }
    }
}
