// Issue 3, contracts and payments made, through RestServiceCrmManager against the CRM stand-in:
// the figures come from the seed data (datos/contratos.json); late fees depend on today's date.
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using WebService2.Data.AdministracionCliente;
using Xunit;

namespace WebService2.Tests
{
    public class CrmContratosTests
    {
        private readonly RestServiceCrmManager crm;

        public CrmContratosTests()
        {
            Entorno.Iniciar();
            crm = new RestServiceCrmManager(new RestServiceCrm());
        }

        [Fact]
        public async Task ContratosDetalleCuotasYCampanas()
        {
            var vContratos = await crm.GetObtenerContratosAsyn("7654321");
            Assert.Equal(new[] { "200003", "100005" }, vContratos.Select(c => c.NumeroContrato));
            Assert.Equal(("2", "JUAN PEREZ GOMEZ / MARIA LOPEZ ROJAS", 0), (vContratos[0].NumeroPlanMantenimiento, vContratos[1].NombreTitular, vContratos[1].CuotasPendientes));

            var vCuotas = (await crm.GetObtieneListaCuotasPendientesPorContratoAsyn(1001, "1")).Select(c => c.Data).ToList();
            Assert.Equal(Enumerable.Range(10, 15), vCuotas.Select(c => (int)c.NumeroCuota));
            Assert.Equal(("1234567", "PEREZ GOMEZ", 6.96m), (vCuotas[0].NitFactura, vCuotas[0].NombreFactura, vCuotas[0].TipoCambio));
            var vAtrasadas = vCuotas.Where(c => c.FechaCuota < DateTime.Today).ToList();
            Assert.NotEmpty(vAtrasadas);
            // 2% of the installment per month late: the older, the more; none before it falls due
            Assert.Equal(0, vAtrasadas[0].ValorMora % 2.5m);
            Assert.True(vAtrasadas.Zip(vAtrasadas.Skip(1), (a, b) => a.ValorMora > b.ValorMora && b.ValorMora > 0).All(x => x));
            Assert.All(vCuotas.Except(vAtrasadas), c => Assert.Equal(0, c.ValorMora));

            var vDetalle = (await crm.GetObtenerDetalleContratoAsyn(1001)).Single();
            Assert.Equal((3000m, 1125m, 1875m, 37.5m, 2.5m), (vDetalle.TotalPagar, vDetalle.ImportePago, vDetalle.SaldoTotalContrato, vDetalle.PorcentajePagado, vDetalle.TotalCapital));
            Assert.Equal((vAtrasadas.Count, 125m * vAtrasadas.Count, vAtrasadas.Sum(c => c.ValorMora)), (vDetalle.CantidadCuotasAtrasadas, vDetalle.MontoPorPagarAtrasado, vDetalle.InteresMora));
            var vMantenimiento = await crm.GetObtieneListaCuotasPendientesPorContratoAsyn(1001, "2");
            Assert.Equal(vMantenimiento.Count(c => c.Data.FechaCuota < DateTime.Today), vDetalle.CantidadCuotasAtrasadasMant);

            var vRescindir = await crm.VerificarContratoCarteraRescindir(1003);
            Assert.True(vRescindir.EsValido);
            Assert.Contains("200003 se encuentra en cartera a rescindir", vRescindir.MensajeResultado);
            Assert.False((await crm.VerificarContratoCarteraRescindir(1001)).EsValido);
            Assert.True((await crm.GetObtieneListaCuotasPendientesPorContratoAsyn(1003, "1"))[0].Data.Rescindir > 0);
            Assert.True((await crm.GetObtieneListaCuotasPendientesPorContratoAsyn(1004, "1"))[0].Data.Pendiente > 0);
            Assert.Empty(await crm.GetObtieneListaCuotasPendientesPorContratoAsyn(1005, "1"));

            // current campaigns only (NAVIDAD 2025 is over), by company and unit
            Assert.Equal(new[] { "MORA CERO" }, (await crm.GetObtenerListaPromocionesAsyn("1", "10", "TODOS")).Select(p => p.NombreCampana));
            Assert.Equal(3, (await crm.GetObtenerListaPromocionesAsyn("0", "0", "TODOS")).Count);
            Assert.Empty(await crm.GetObtenerListaPromocionesAsyn("3", "30", "TODOS"));
            var vPromocion = (await crm.GetObtieneListaCuotasPromocionAsyn(1, 1001, "1")).Select(c => c.Data).ToList();
            Assert.Equal(new[] { true, true, true, false }, vPromocion.Take(4).Select(c => c.Habilitado));
            Assert.All(vPromocion.Take(3), c => Assert.Equal(0, c.ValorMora));
        }

        [Fact]
        public async Task PagosRealizadosConPorcentajeDocumentoYEstadoDeCuenta()
        {
            var vPagos = await crm.GetObtieneListaPagosRealizados(1001);
            Assert.Equal(2, vPagos.Count(p => p.IdPlantillaMovimiento == "FA"));
            var vCobros = vPagos.Where(p => p.IdPlantillaMovimiento.StartsWith("0")).ToList();
            Assert.Equal(Enumerable.Range(1, 9).Reverse(), vCobros.Select(p => p.NumeroCuota));
            // each payment carries the plan's percentage paid once it was made
            Assert.Equal((37.5m, 4.17m, 9), (vCobros[0].PorcentajePagado, vCobros[8].PorcentajePagado, vCobros[0].NumeroCuotasActual));
            Assert.Equal(127.5m, vCobros.Single(p => p.NumeroCuota == 4).ValorPagado);
            Assert.Null(vCobros.Single(p => p.NumeroCuota == 2).LinkDocumento);

            using var vHttp = new HttpClient();
            Assert.Contains("RECIBO N° 50010", await vHttp.GetStringAsync(vCobros[0].LinkDocumento));
            var vEstado = await crm.GetObtenerEstadoCuentaAsyn(1001);
            string vPagina = await vHttp.GetStringAsync(vEstado.DatosAdicionales["Link"].ToString());
            Assert.Contains("Estado de cuenta 100001", vPagina);
            Assert.Contains("ATRASADA", vPagina);

            var vMantenimiento = await crm.GetObtieneListaPagosMantenimiento(1001);
            Assert.Equal((2, 25m), (vMantenimiento.Count, vMantenimiento[0].PorcentajePagado));
        }

        [Fact]
        public async Task ContratoPersonaOPlanDesconocidos()
        {
            Assert.Null(await crm.GetObtenerContratosAsyn("0000000"));
            Assert.Null(await crm.GetObtenerDetalleContratoAsyn(9999));
            Assert.Null(await crm.GetObtieneListaCuotasPendientesPorContratoAsyn(9999, "1"));
            Assert.Null(await crm.GetObtieneListaPagosRealizados(9999));
            Assert.Null(await crm.GetObtieneListaPagosMantenimiento(1002));          // a service has no maintenance plan
            Assert.Null(await crm.GetObtieneListaCuotasPromocionAsyn(1, 1004, "1"));  // a campaign of another company
            foreach (var vResultado in new[] { await crm.VerificarContratoCarteraRescindir(9999), await crm.GetObtenerEstadoCuentaAsyn(9999) })
                Assert.Equal((false, "No existe el contrato 9999"), (vResultado.EsValido, vResultado.MensajeResultado));
        }
    }
}
