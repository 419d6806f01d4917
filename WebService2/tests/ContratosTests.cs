// Contracts: the customer's contracts, their detail and statement, paying installments,
// campaigns and payments made, through the real App on the stand-in device against the CRM
// stand-in (seed: datos/contratos.json). Pages that nothing opens are shown as a command would.
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using WebService2.ViewModel;
using WebService2.ViewModel.AdministracionCliente;
using WebService2.Views.AdministracionCliente;
using WebService2.Views.Autorizacion;
using Xunit;

namespace WebService2.Tests
{
    /// <summary>
    /// Each test builds its App through Entorno and then drives it only through the text screen and
    /// device commands, so its assertions depend on the exact wording of that screen text.
    /// </summary>
    public class ContratosTests
    {
        public ContratosTests()
        {
            // Entorno.Iniciar is guarded by a lock and a flag, so the shared CRM server and device
            // start only once however many test instances are built.
            Entorno.Iniciar();
        }

        #region Ayudas
        /// <summary>
        /// A list row starts with whitespace, a bracketed number and " - ", e.g. "  [3] - 100001
        /// ..."; the row's indented detail lines do not match.
        /// </summary>
        private static bool EsFila(string pLinea) => Regex.IsMatch(pLinea, @"^\s+\[\d+\] - ");

        /// <summary>The list row that holds the text, with its own actionable lines.</summary>
        private static string Fila(string pTexto)
        {
            // Only the row line itself is searched for the text, and when several rows hold it the
            // first one wins.
            var vLineas = Entorno.Pantalla().Split('\n');
            int i = Array.FindIndex(vLineas, l => EsFila(l) && l.Contains(pTexto));
            // An empty string, not null, so that callers checking Contains simply fail their check
            // when no row matches.
            if (i < 0) return "";
            int j = i + 1;
            while (j < vLineas.Length && !EsFila(vLineas[j]) && vLineas[j].StartsWith("    ")) j++;
            // The range end j is exclusive, so the block holds the row line and its indented lines
            // only.
            return string.Join("\n", vLineas[i..j]);
        }

        private static string[] Filas() => Entorno.Pantalla().Split('\n').Where(EsFila).ToArray();

        /// <summary>The device command on the numbered element of the block that starts with the text.</summary>
        private static string Ejecutar(string pOrden, string pBloque, string pTexto, string pResto = "")
        {
            // The number is the one written just before the text, as in "[5] botón: Pagar Cuota";
            // if the text is absent the captured group is empty and the command is sent with no
            // number.
            string vNumero = Regex.Match(pBloque, @"\[(\d+)\] " + Regex.Escape(pTexto)).Groups[1].Value;
            return Entorno.Ejecutar((pOrden + " " + vNumero + " " + pResto).Trim());
        }

        /// <summary>Taps the button of the row (or of the page, pFila null) once it is enabled.</summary>
        private static void Tocar(string pFila, string pBoton)
        {
            // vBloque is assigned inside the wait's condition, so the block tapped is the one from
            // the poll that found the button enabled, not an earlier, stale capture.
            string vBloque = null;
            Entorno.Esperar(() => (vBloque = pFila == null ? Entorno.Pantalla() : Fila(pFila))
                .Split('\n').Any(l => l.Contains("botón: " + pBoton) && !l.Contains("(desactivado)")));
            // The test expects an empty answer from the device command.
            Assert.Equal("", Ejecutar("tap", vBloque, "botón: " + pBoton));
        }

        /// <summary>
        /// All texts must appear in the same screen capture; a match spread over two polls does not
        /// count.
        /// </summary>
        private static void Ver(params string[] pTextos)
            => Entorno.Esperar(() => { string vPantalla = Entorno.Pantalla(); return pTextos.All(vPantalla.Contains); });

        private static void Esperar<TPagina>() => Entorno.Esperar(() => Entorno.PaginaActual is TPagina);

        /// <summary>Runs the action and waits for an alert that contains the text.</summary>
        private static void Aviso(Action pAccion, string pTexto)
        {
            // Alerts are counted first, so an older alert with the same text cannot satisfy the
            // wait.
            int vAntes = Entorno.Alertas.Count;
            pAccion();
            Entorno.Esperar(() => Entorno.Alertas.Skip(vAntes).Any(a => a.Contains(pTexto)));
        }

        /// <summary>Signed in as the person, the home page's contracts button: ContratoView.</summary>
        private static void MisContratos(string pIdPersona)
        {
            Entorno.NuevaApp(pIdPersona);
            // With a saved user the home contracts button leads straight to ContratoView; the
            // unsigned path through LoginView is covered in InicioSesionTests.
            Tocar(null, "VerContratoCommand");
            Esperar<ContratoView>();
            Ver("Número de contrato:");
        }

        /// <summary>The pending installments of a contract's plan, pushed as the contract's row does.</summary>
        private static void Deuda(long pIdDocumento, string pNumeroPlan, long pIdEmpresa, long pIdUnidad)
            => Entorno.EnHilo(() =>
            {
                // The view model is set on the shared MainViewModel before the page is pushed, and
                // both steps run in one action on the main thread.
                MainViewModel.GetInstance().DetalleDeudaContrato = new DetalleDeudaContratoViewModel(pIdDocumento, pNumeroPlan, "LOTE", pIdEmpresa, pIdUnidad);
                App.Navigator.PushAsync(new DetalleDeudaContratoView());
            });

        /// <summary>
        /// Two decimals in the current culture, e.g. 37.5m gives "37.50" where the separator is a
        /// period.
        /// </summary>
        private static string Monto(decimal pValor) => pValor.ToString("F2");
        #endregion

        [Fact]
        public void MisContratosConSusBotonesDePago()
        {
            MisContratos("1234567");
            // Person 1234567 has three contracts: a plot with maintenance, one without maintenance
            // and one already paid.
            Assert.Equal(3, Filas().Length);
            string vLote = Fila("100001"), vServicio = Fila("100002"), vPagado = Fila("100005");
            Assert.Contains("Estado: · VIGENTE · Producto: · LOTE (LT-04) · Ciudad: · LA PAZ · Titular: · JUAN PEREZ GOMEZ", vLote);
            Assert.Contains("botón: Pagar Cuota", vLote);
            Assert.Contains("botón: Pagar Manten.", vLote);
            Assert.Contains("botón: Pagar Cuota", vServicio);
            Assert.DoesNotContain("Pagar Manten.", vServicio);
            Assert.Contains("PAGADO", vPagado);
            Assert.Contains("JUAN PEREZ GOMEZ / MARIA LOPEZ ROJAS", vPagado);
            Assert.DoesNotContain("Pagar Cuota", vPagado);
        }

        [Fact]
        public void DetalleDelContratoConSusCifrasYBotones()
        {
            MisContratos("1234567");
            Tocar("100001", "Ver Detalle");
            Esperar<DetalleContratoView>();
            // late: pending installments already due (main plan from 10 monthly, maintenance from 3 quarterly)
            int vAtrasadas = Enumerable.Range(10, 15).Count(n => new DateTime(2026, 1, 5).AddMonths(n - 1) < DateTime.Today);
            // Maintenance runs from installment 3 to 8, one every three months, so n = 3 falls due
            // six months after the first maintenance date.
            int vAtrasadasMant = Enumerable.Range(3, 6).Count(n => new DateTime(2026, 3, 10).AddMonths(3 * (n - 1)) < DateTime.Today);
            // Paid 1125 of 3000 leaves 1875, and 1125 / 3000 is 37.5 percent; late amounts are 125
            // per main installment and 30 per maintenance installment.
            Ver("Monto de contrato: · " + Monto(3000), "Importe pagado: · " + Monto(1125), "Saldo por pagar: · " + Monto(1875),
                "Porcentaje pagado: · " + Monto(37.5m), "Cantidad de cuotas atrasadas: · " + vAtrasadas + " · Monto por pagar atrasado · " + Monto(125 * vAtrasadas),
                "Cuotas atrasadas Mant. · " + vAtrasadasMant + " · Monto por pagar atrasado Mant. · " + Monto(30 * vAtrasadasMant),
                "botón: Pagar Cuota", "botón: Pagar Mant.", "botón: Pagos realizados", "botón: Estado de cuenta");
        }

        [Fact]
        public void EstadoDeCuentaDesdeElContratoYDesdeSuDetalle()
        {
            MisContratos("1234567");
            Tocar("100002", "Estado de cuenta");
            // Contract 100002 is requested under the id 1002, so the opened address ends with that
            // id.
            Entorno.Esperar(() => Entorno.Urls.LastOrDefault()?.EndsWith("/api/contratos/1002/estadocuenta") == true);
            Tocar("100001", "Ver Detalle");
            Esperar<DetalleContratoView>();
            Tocar(null, "Estado de cuenta");
            Entorno.Esperar(() => Entorno.Urls.LastOrDefault()?.EndsWith("/api/contratos/1001/estadocuenta") == true);
            using var vHttp = new HttpClient();
            // The opened address is fetched directly to check that it serves that contract's
            // statement, not only that it was opened.
            Assert.Contains("Estado de cuenta 100001", vHttp.GetStringAsync(Entorno.Urls.Last()).Result);
        }

        [Fact]
        public void PagarCuotasYMantenimientoLlevaALaConfirmacion()
        {
            MisContratos("1234567");
            // The alert appears as the debt page opens, so the tap itself is wrapped in Aviso.
            Aviso(() => Tocar("100001", "Pagar Cuota"), "Active las cuotas que desea pagar");
            Esperar<DetalleDeudaContratoView>();
            // Switching on installment 12 also switches on 10 and 11, which is why the
            // confirmation shows the range "10-12".
            Assert.Equal("", Ejecutar("toggle", Fila(" - 12 · "), "interruptor"));
            Tocar(null, "PAGAR");
            Esperar<ConfirmacionPagoView>();
            Ver("LOTE", "10-12");

            // Two steps back lead from the confirmation past the debt page to the contracts list.
            Entorno.Ejecutar("back");
            Entorno.Ejecutar("back");
            Aviso(() => Tocar("100001", "Pagar Manten."), "Active las cuotas que desea pagar");
            Ver(Monto(30));
            // The maintenance plan's first pending installment is number 3, at 30.
            Assert.Contains(" - 3 · ", Filas()[0]);
        }

        [Fact]
        public void TildarUnaCuotaTildaLasAnterioresYElTotalLasSigue()
        {
            MisContratos("1234567");
            Aviso(() => Tocar("100001", "Pagar Cuota"), "Active las cuotas que desea pagar");
            // The installment data is read on the main thread before any switch changes, to
            // compute the expected totals.
            var vCuotas = Entorno.EnHilo(() => MainViewModel.GetInstance().DetalleDeudaContrato.ColDetalleDeudaContrato.Select(c => c.Data).ToList());
            Aviso(() => Tocar(null, "PAGAR"), "Debe seleccionar la(s) cuota(s) que desea pagar");

            Assert.Equal("", Ejecutar("toggle", Fila(" - 12 · "), "interruptor"));
            // The total is the first three installments (10, 11, 12) with their late fees.
            Ver("Monto a Pagar en dólares:\n" + Monto(vCuotas.Take(3).Sum(c => c.ValorCuota + c.ValorMora)));
            Assert.Equal(3, Entorno.Pantalla().Split('\n').Count(l => l.Contains("interruptor: sí")));
            // Switching 11 off also switches off every later one, leaving only installment 10,
            // whose amount becomes the total.
            Assert.Equal("", Ejecutar("toggle", Fila(" - 11 · "), "interruptor"));
            Ver("Monto a Pagar en dólares:\n" + Monto(vCuotas[0].ValorCuota + vCuotas[0].ValorMora));
            Assert.Single(Entorno.Pantalla().Split('\n').Where(l => l.Contains("interruptor: sí")));
            Assert.Contains("interruptor: sí", Fila(" - 10 · "));
        }

        [Fact]
        public void ContratosEnRescisionConTransaccionPendienteOSinCuotasCierranConSuAviso()
        {
            Entorno.NuevaApp("1234567");
            // Contract 1003 is being rescinded, 1004 has a pending transaction and 1005 has no
            // pending installments; each shows its alert and goes back to the home page.
            Aviso(() => Deuda(1003, "1", 2, 20), "se encuentra en cartera a rescindir");
            Entorno.Esperar(() => Entorno.PaginaActual is InicioView);
            Aviso(() => Deuda(1004, "1", 3, 30), "El contrato tiene transacciones pendientes");
            Entorno.Esperar(() => Entorno.PaginaActual is InicioView);
            Aviso(() => Deuda(1005, "1", 1, 10), "No se tienen cuotas pendientes para este plan");
            Entorno.Esperar(() => Entorno.PaginaActual is InicioView);
        }

        [Fact]
        public void CampanasVigentesSuPaginaYLasDelContrato()
        {
            Entorno.NuevaApp("1234567");
            Tocar(null, "BuscarPromocionCommand");
            Esperar<ListaPromocionView>();
            Ver("MORA CERO", "ADELANTA TU PREVISION", "REGULARIZA TU LOTE");
            // An expired campaign is left out of the list of current campaigns.
            Assert.DoesNotContain("NAVIDAD 2025", Entorno.Pantalla());
            Tocar("MORA CERO", "VER PAGINA DE PROMOCIÓN");
            Entorno.Esperar(() => Entorno.Urls.LastOrDefault() == "https://www.empresa.example/campanas/mora-cero");

            Entorno.Ejecutar("back");
            Aviso(() => Deuda(1001, "1", 1, 10), "Active las cuotas que desea pagar");
            Tocar(null, "Promociones");
            Esperar<ListaPromocionView>();
            Ver("MORA CERO");
            // From the debt page of contract 1001 only the campaign that applies to it is listed.
            Assert.Single(Filas());

            Entorno.EnHilo(() =>
            {
                // This contract has no current campaign, so the list page shows its empty message.
                MainViewModel.GetInstance().ListaPromocion = new ListaPromocionViewModel(3, 30, "TODOS", 1004, "1");
                App.Navigator.PushAsync(new ListaPromocionView());
            });
            Ver("No existen campañas vigentes en este momento");
        }

        [Fact]
        public void CuotasDeUnaCampanaSoloLasQueAlcanzaYPagar()
        {
            Entorno.NuevaApp("1234567");
            Aviso(() => Entorno.EnHilo(() =>
            {
                MainViewModel.GetInstance().DetalleDeudaContratoPromocion = new DetalleDeudaContratoPromocionViewModel(1001, "1", "LOTE", 1);
                App.Navigator.PushAsync(new DetalleDeudaContratoPromocionView());
            }), "Active las cuotas que desea pagar");
            // Installment 13 lies beyond the campaign, so the switch turns itself back off and
            // nothing stays selected.
            Assert.Equal("", Ejecutar("toggle", Fila(" - 13 · "), "interruptor"));   // beyond the campaign
            Entorno.Esperar(() => Fila(" - 13 · ").Contains("interruptor: no"));
            Assert.DoesNotContain("interruptor: sí", Entorno.Pantalla());
            Assert.Equal("", Ejecutar("toggle", Fila(" - 12 · "), "interruptor"));
            // Three installments at 125 make 375: within the campaign no late fees are added.
            Ver("Monto a Pagar en dólares:\n" + Monto(375));   // the campaign waives the late fees
            Tocar(null, "PAGAR");
            Esperar<ConfirmacionPagoView>();
            Ver("10-12");
        }

        [Fact]
        public void PagosRealizadosDelLoteConSuDocumentoYReenvio()
        {
            MisContratos("1234567");
            Tocar("100001", "Pagos Realizados");
            Esperar<DetallePagoTabbedView>();
            Ver("(1) Cuotas  (2) Mantenimiento", "Monto Pagado en dólares:\n" + Monto(37.5m));
            // Nine receipts on the main-plan tab, worth 37.50 in total; the maintenance tab holds
            // two, worth 25.
            Assert.Equal(9, Filas().Length);   // receipts only, not the invoices
            Assert.Equal("", Entorno.Ejecutar("tab 2"));
            Ver("Monto Pagado en dólares:\n" + Monto(25));
            Assert.Equal(2, Filas().Length);

            Assert.Equal("", Entorno.Ejecutar("tab 1"));
            Ver("Monto Pagado en dólares:\n" + Monto(37.5m));
            Tocar(" - 9 · ", "Ver");
            // Document 50010 belongs to receipt 9; "Ver" opens its address and "Enviar" opens the
            // resend page.
            Entorno.Esperar(() => Entorno.Urls.LastOrDefault()?.EndsWith("/api/documentos/50010") == true);
            Tocar(" - 9 · ", "Enviar");
            Esperar<ReenvioFacturaView>();

            // A movement with no template code is no receipt.
            MisContratos("5555555");
            Tocar("300004", "Pagos Realizados");
            Esperar<DetallePagoTabbedView>();
            // That contract has more movements than rows: only movements with a template code
            // count as receipts.
            Entorno.Esperar(() => Filas().Length == 4);
        }

        [Fact]
        public void BuscarContratoPorNumeroYMisContratosSinRutaEnLaApp()
        {
            Entorno.NuevaApp("1234567");
            Entorno.EnHilo(() =>
            {
                MainViewModel.GetInstance().ContratosPagos = new ContratosPagosViewModel();
                // Nothing in the app's navigation opens this page, so the test sets its view model
                // and pushes it directly.
                App.Navigator.PushAsync(new ContratosPagosView());
            });
            Esperar<ContratosPagosView>();
            Aviso(() => Tocar(null, "Buscar"), "Advertencia: Debe registrar su número de contrato");
            // The number goes into the page's only text field, the one marked "campo:".
            Assert.Equal("", Ejecutar("type", Entorno.Pantalla(), "campo:", "100001"));
            Tocar(null, "Buscar");
            Esperar<InicioContratoView>();
            // The contract-entry page opens with the searched number already in its field.
            Ver("campo: \"100001\"");

            Entorno.Ejecutar("back");
            Tocar(null, "Mis contratos");
            Esperar<ListaContratosView>();
            Ver("100001", "100002", "100005");
            // The "- " that follows the row's number selects the row itself, and tapping it opens
            // that contract's debt page.
            Aviso(() => Assert.Equal("", Ejecutar("tap", Fila("100002"), "- ")), "Active las cuotas que desea pagar");
            Esperar<DetalleDeudaContratoView>();
            // Contract 100002's first pending installment is 60.
            Ver(Monto(60));
        }
    }
}
