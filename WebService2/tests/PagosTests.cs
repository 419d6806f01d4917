// Online payment: the payment confirmation with its QR (share, save) and its card-payment page,
// and the invoice resend, through the real App on the stand-in device against the CRM stand-in
// (contract 1001 "100001", plan 1, exchange rate 6.96 and payment 50010 of datos/contratos.json).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using WebService2.Model.AdministracionCliente;
using WebService2.ViewModel;
using WebService2.ViewModel.AdministracionCliente;
using WebService2.Views.AdministracionCliente;
using Xunit;

namespace WebService2.Tests
{
    /// <summary>
    /// Each test drives the app through Entorno's text screen: a helper finds the numbered line
    /// that holds a label, sends a device command to that number and then waits for the expected
    /// page or alert. Card tests also download the payment page through one shared HttpClient.
    /// </summary>
    public class PagosTests
    {
        /// <summary>
        /// Static, so every test reuses the same client when PaginaDePago downloads the card
        /// payment page.
        /// </summary>
        private static readonly HttpClient http = new HttpClient();

        public PagosTests()
        {
            // Runs before every test, because xUnit creates a new instance of the class for each
            // test.
            Entorno.Iniciar();
        }

        #region Ayudas
        /// <summary>The device command on the first enabled numbered element whose line holds the text.</summary>
        private static void Hacer(string pOrden, string pTexto, string pResto = "")
        {
            // Waits until the screen has a line "[N] ..." that holds the text and has no
            // "desactivado" after the number, then keeps N. For example, "[7] botón: PAGAR" gives
            // "7" for "botón: PAGAR", and a disabled line is skipped. Regex.Escape keeps the
            // parentheses in "(Correo electrónico)" literal.
            string vNumero = "";
            Entorno.Esperar(() => (vNumero = Regex.Match(Entorno.Pantalla(), @"\[(\d+)\] (?![^\n]*desactivado)[^\n]*" + Regex.Escape(pTexto)).Groups[1].Value) != "");
            // Builds "tap 7", or "type 7 value" when pResto is given; Trim drops the trailing
            // space when pResto is empty. An empty reply is the only one accepted as success.
            Assert.Equal("", Entorno.Ejecutar($"{pOrden} {vNumero} {pResto}".Trim()));
        }

        /// <summary>Runs the action and returns the first alert it shows.</summary>
        private static string Alerta(Action pAccion)
        {
            // Counts the alerts before the action so that only alerts raised by it count. The
            // method returns the first new one, even if several appear.
            int vAntes = Entorno.Alertas.Count;
            pAccion();
            Entorno.Esperar(() => Entorno.Alertas.Count > vAntes);
            return Entorno.Alertas[vAntes];
        }

        /// <summary>
        /// Polls until the page on top is of type TPagina.
        /// </summary>
        private static void Esperar<TPagina>() => Entorno.Esperar(() => Entorno.PaginaActual is TPagina);

        /// <summary>
        /// Uses two decimals and the invariant culture, so 50 becomes "50.00" on any machine,
        /// matching the payment page's text.
        /// </summary>
        private static string Monto(decimal pValor) => pValor.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>Contract 1001's installments 10 and 11 ticked on the installments page, then
        /// PAGAR: the confirmation page and its view model.</summary>
        private static ConfirmacionPagoViewModel Confirmacion()
        {
            Entorno.NuevaApp("1234567");
            // Opens the detail page on the UI thread inside Alerta, so the step waits for the
            // alert that opening it raises; the alert text is discarded.
            Alerta(() => Entorno.EnHilo(() =>
            {
                MainViewModel.GetInstance().DetalleDeudaContrato = new DetalleDeudaContratoViewModel(1001, "1", "LOTE", 1, 10);
                App.Navigator.PushAsync(new DetalleDeudaContratoView());
            }));
            // Waits until the row for installment 11 ("] - 11 · ") has been drawn before reading
            // the screen.
            Entorno.Esperar(() => Regex.IsMatch(Entorno.Pantalla(), @"\] - 11 · "));
            string[] vLineas = Entorno.Pantalla().Split('\n');
            // The row's switch is the first "interruptor" line below it, and its number is what
            // gets toggled.
            int i = Array.FindIndex(vLineas, l => Regex.IsMatch(l, @"\] - 11 · "));
            Assert.Equal("", Entorno.Ejecutar("toggle " + Regex.Match(vLineas.Skip(i + 1).First(l => l.Contains("interruptor")), @"\[(\d+)\]").Groups[1].Value));
            Hacer("tap", "botón: PAGAR");
            Esperar<ConfirmacionPagoView>();
            // Reads the view model on the UI thread so callers can check its totals.
            return Entorno.EnHilo(() => MainViewModel.GetInstance().ConfirmacionPago);
        }

        private static void PagarConTarjeta(string pCorreo)
        {
            // The e-mail field is found through its placeholder text.
            Hacer("type", "(Correo electrónico)", pCorreo);
            Hacer("tap", "botón: Pagar con tarjeta");
            Esperar<WebPagoView>();
        }

        /// <summary>
        /// Downloads the address the web page shows, blocking on Result.
        /// </summary>
        private static string PaginaDePago() => http.GetStringAsync(Entorno.EnHilo(() => MainViewModel.GetInstance().WebPago.Ruta)).Result;
        #endregion

        [Fact]
        public void PagoPorQrMuestraElQrQueSeGuardaYSeComparte()
        {
            var vConfirmacion = Confirmacion();
            var (vUss, vBol) = Entorno.EnHilo(() => (vConfirmacion.MontoTotal, vConfirmacion.MontoTotalBol));
            // The Bs total must equal the dollar total times 6.96, rounded to two places; for
            // example, 50.00 gives 348.00.
            Assert.Equal(Math.Round(vUss * 6.96m, 2), vBol);
            string vPantalla = Entorno.Pantalla();
            // Each value must fill a line of its own, hence the newlines around it, so a value
            // cannot match part of a longer text.
            foreach (string vDato in new[] { "LOTE", "10-11", "1234567", "PEREZ GOMEZ", vUss.ToString("F2"), vBol.ToString("F2") })
                Assert.Contains("\n" + vDato + "\n", vPantalla);
            Hacer("type", "(Correo electrónico)", "juan.perez@correo.example");
            Hacer("tap", "botón: Pago Simple por QR");
            Esperar<ImagenQrView>();

            string vAviso = Alerta(() => Hacer("tap", "botón: Descargar"));
            // The saved path is read from the alert text; its name must follow
            // QR_QR-1001-digits.png.
            string vArchivo = Regex.Match(vAviso, @"Se guardó el código QR en (\S+\.png)").Groups[1].Value;
            Assert.Matches(@"QR_QR-1001-\d+\.png$", vArchivo);
            // Checks the saved file's first four bytes against the expected image header.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(vArchivo).Take(4));

            Hacer("tap", "botón: Compartir");
            // Sharing writes a copy with the same name into the cache directory; the test waits
            // for that copy and compares it byte for byte with the saved file.
            string vCompartido = Path.Combine(Xamarin.Essentials.FileSystem.CacheDirectory, Path.GetFileName(vArchivo));
            Entorno.Esperar(() => File.Exists(vCompartido));
            Assert.Equal(File.ReadAllBytes(vArchivo), File.ReadAllBytes(vCompartido));
        }

        [Fact]
        public void PagoConTarjetaAbreLaPaginaDePagoDelCrm()
        {
            var vConfirmacion = Confirmacion();
            PagarConTarjeta("juan.perez@correo.example");
            string vRuta = Entorno.EnHilo(() => MainViewModel.GetInstance().WebPago.Ruta);
            // TrimEnd avoids a double slash when UrlCrm ends in '/'.
            Assert.StartsWith(Entorno.UrlCrm.TrimEnd('/') + "/pagos/tarjeta/TC-1001-", vRuta);
            // The screen lists the web view's address on a "web: " line.
            Assert.Contains("web: " + vRuta, Entorno.Pantalla());
            string vPagina = PaginaDePago();
            // The page must name installments 10-11 and their count, 2.
            Assert.Contains("cuotas 10-11 (2)", vPagina);
            Assert.Contains("Monto: US$ " + Monto(Entorno.EnHilo(() => vConfirmacion.MontoTotal)), vPagina);
        }

        [Fact]
        public void ReenvioDeFacturaAlCorreoIndicado()
        {
            Entorno.NuevaApp("1234567");
            // Both this command name and the button labels below are matched as screen text.
            Hacer("tap", "VerContratoCommand");
            Esperar<ContratoView>();
            Hacer("tap", "botón: Pagos Realizados");
            Esperar<DetallePagoTabbedView>();
            Hacer("tap", "botón: Enviar");
            Esperar<ReenvioFacturaView>();
            Hacer("type", "(Correo electronico)", "otro@correo.example");
            // The alert must repeat the address that was typed, not the one on file.
            Assert.Contains("Información: La factura fue reenviada al correo otro@correo.example", Alerta(() => Hacer("tap", "botón: Enviar Factura")));
            // After a successful send, the app returns to the payments page.
            Esperar<DetallePagoTabbedView>();
        }

        [Fact]
        public void CorreoInvalidoOVacioSeRechazaYElMontoSigueLaMonedaElegida()
        {
            var vConfirmacion = Confirmacion();
            // The field is still empty here, so the QR button warns.
            Assert.Contains("Advertencia: Debe ingresar un correo valido", Alerta(() => Hacer("tap", "botón: Pago Simple por QR")));
            Hacer("type", "(Correo electrónico)", "juan.perez@correo");
            // An address with no dotted domain is rejected by the card button as well.
            Assert.Contains("Advertencia: Debe ingresar un correo valido", Alerta(() => Hacer("tap", "botón: Pagar con tarjeta")));
            // Neither rejection leaves the confirmation page.
            Assert.IsType<ConfirmacionPagoView>(Entorno.PaginaActual);

            // Bolivianos: the first switch; the page turns dollars off and the CRM gets the Bs amount.
            decimal vBol = Entorno.EnHilo(() => vConfirmacion.MontoTotalBol);
            // Hacer picks the first enabled line with "interruptor: no", which is a switch that is
            // currently off.
            Hacer("toggle", "interruptor: no");
            // Selected turns on and SelectedUSS turns off.
            Assert.Equal((true, false), Entorno.EnHilo(() => (vConfirmacion.Selected, vConfirmacion.SelectedUSS)));
            PagarConTarjeta("juan.perez@correo.example");
            // The Bs total read before the toggle must appear on the page in invariant format.
            Assert.Contains("Monto: Bs " + Monto(vBol), PaginaDePago());

            // The resend refuses a bad e-mail, and the CRM an unknown payment.
            Entorno.EnHilo(() => new PagosRealizadosModel { IdDocumentoMovimiento = 99999, FechaPago = DateTime.Today, ValorPagado = 125 }.EnviarFacturaCommand.Execute(null));
            Esperar<ReenvioFacturaView>();
            Hacer("type", "(Correo electronico)", "sin-arroba.example");
            // An address without "@" is refused before the CRM is called.
            Assert.Contains("Advertencia: Debe ingresar un correo valido", Alerta(() => Hacer("tap", "botón: Enviar Factura")));
            Hacer("type", "(Correo electronico)", "otro@correo.example");
            // A valid address passes the check, and the CRM then refuses the unknown payment id.
            Assert.Contains("Advertencia: No existe el pago 99999", Alerta(() => Hacer("tap", "botón: Enviar Factura")));
            // After the refusal, the app stays on the resend page.
            Assert.IsType<ReenvioFacturaView>(Entorno.PaginaActual);
        }
    }
}
