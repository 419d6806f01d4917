// Contratos y pagos: los contratos de una persona, su detalle y estado de cuenta, las cuotas
// pendientes de cada plan con su mora, los pagos realizados con su documento y las campañas
// (promociones) con sus cuotas. Todas las cifras salen de los datos semilla (datos/contratos.json):
// las cuotas de un plan se generan de su valor, numero y fechas; una cuota esta pagada cuando tiene
// un cobro (plantilla "0...") y atrasada cuando vencio sin pagarse; la mora es la tasa mensual por
// cada mes (o fraccion) de atraso.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace CrmServer
{
    /// <summary>
    /// Registers HTTP GET routes with Mapear; each handler takes the lock on pDatos.Bloqueo and
    /// then reads the seeded contracts, payments, pending transactions and promotions lists from
    /// Datos. Installments are not stored: Cuotas rebuilds them on each request from the plan's
    /// value, count, first date and month spacing. It marks an installment as paid when a payment
    /// for the same number has a template starting with "0", and multiplies the fee by the months
    /// elapsed, counting an extra month once the due day is passed. Resumen, Detalle, Pagos and the
    /// statement and promotion routes build their JSON or HTML from these installments. Contracts,
    /// plans or campaigns that are not found get a 404 JSON body from NoExiste, while the link and
    /// rescind routes answer through Datos.Resultado.
    /// </summary>
    public static class RutasContratos
    {
        private sealed record Cuota(int Numero, DateTime Fecha, decimal Valor, bool Pagada, decimal Mora)
        {
            public bool Atrasada => !Pagada && Fecha < DateTime.Today;
        }

        public static void Mapear(WebApplication pApp, Datos pDatos)
        {
            pApp.MapGet("api/contratos/persona/{idPersona}", (string idPersona) =>
            {
                lock (pDatos.Bloqueo)
                {
                    var vContratos = pDatos.Lista("contratos").Select(c => c.AsObject())
                        .Where(c => c["Titulares"].AsArray().Any(t => (string)t["IdPersona"] == idPersona))
                        .Select(c => (JsonNode)Resumen(pDatos, c)).ToArray();
                    return vContratos.Length == 0
                        ? NoExiste($"No se encontraron contratos de la persona {idPersona}")
                        : Results.Json(new JsonArray(vContratos));
                }
            });

            pApp.MapGet("api/contratos/{idDocumento:long}/detalle", (long idDocumento) =>
            {
                lock (pDatos.Bloqueo)
                {
                    var vContrato = Contrato(pDatos, idDocumento);
                    return vContrato == null ? NoExiste($"No existe el contrato {idDocumento}") : Results.Json(new JsonArray(Detalle(pDatos, vContrato)));
                }
            });

            pApp.MapGet("api/contratos/{idDocumento:long}/estadocuenta/link", (long idDocumento, HttpRequest pSolicitud) =>
            {
                lock (pDatos.Bloqueo)
                {
                    return Contrato(pDatos, idDocumento) == null
                        ? Datos.Resultado(false, $"No existe el contrato {idDocumento}")
                        : Datos.Resultado(true, "", new JsonObject { ["Link"] = $"{Base(pSolicitud)}api/contratos/{idDocumento}/estadocuenta" });
                }
            });

            pApp.MapGet("api/contratos/{idDocumento:long}/estadocuenta", (long idDocumento) =>
            {
                lock (pDatos.Bloqueo)
                {
                    var vContrato = Contrato(pDatos, idDocumento);
                    if (vContrato == null) return NoExiste($"No existe el contrato {idDocumento}");
                    var vHtml = new StringBuilder($"<html><body><h1>Estado de cuenta {vContrato["NumeroContrato"]}</h1>");
                    foreach (var vPlan in vContrato["Planes"].AsArray().Select(p => p.AsObject()))
                    {
                        vHtml.Append($"<h2>Plan {vPlan["NumeroPlan"]} ({vPlan["Tipo"]})</h2><table><tr><th>Cuota</th><th>Vence</th><th>Valor</th><th>Mora</th><th>Estado</th></tr>");
                        foreach (var c in Cuotas(pDatos, idDocumento, vPlan))
                            vHtml.Append($"<tr><td>{c.Numero}</td><td>{c.Fecha:dd/MM/yyyy}</td><td>{Texto(c.Valor)}</td><td>{Texto(c.Mora)}</td><td>{(c.Pagada ? "PAGADA" : c.Atrasada ? "ATRASADA" : "POR VENCER")}</td></tr>");
                        vHtml.Append("</table>");
                    }
                    return Results.Content(vHtml.Append("</body></html>").ToString(), "text/html; charset=utf-8");
                }
            });

            pApp.MapGet("api/contratos/{idDocumento:long}/planes/{numeroPlan}/cuotas", (long idDocumento, string numeroPlan) =>
            {
                lock (pDatos.Bloqueo)
                {
                    var vContrato = Contrato(pDatos, idDocumento);
                    var vPlan = vContrato == null ? null : Plan(vContrato, numeroPlan);
                    if (vPlan == null) return NoExiste($"No existe el plan {numeroPlan} del contrato {idDocumento}");
                    return Results.Json(new JsonArray(Cuotas(pDatos, idDocumento, vPlan).Where(c => !c.Pagada)
                        .Select(c => (JsonNode)CuotaPendiente(pDatos, vContrato, numeroPlan, c, true, c.Mora)).ToArray()));
                }
            });

            pApp.MapGet("api/contratos/{idDocumento:long}/rescindir", (long idDocumento) =>
            {
                lock (pDatos.Bloqueo)
                {
                    var vContrato = Contrato(pDatos, idDocumento);
                    if (vContrato == null) return Datos.Resultado(false, $"No existe el contrato {idDocumento}");
                    if (!(bool)vContrato["CarteraRescindir"]) return Datos.Resultado(false, $"El contrato {vContrato["NumeroContrato"]} no está en cartera a rescindir");
                    int vAtrasadas = Cuotas(pDatos, idDocumento, Plan(vContrato, "1")).Count(c => c.Atrasada);
                    return Datos.Resultado(true, $"El contrato {vContrato["NumeroContrato"]} se encuentra en cartera a rescindir por {vAtrasadas} cuotas atrasadas, pase por oficina para regularizar el contrato");
                }
            });

            pApp.MapGet("api/contratos/{idDocumento:long}/pagos", (long idDocumento, HttpRequest pSolicitud) => Pagos(pDatos, idDocumento, "PRINCIPAL", pSolicitud));
            pApp.MapGet("api/contratos/{idDocumento:long}/pagos/mantenimiento", (long idDocumento, HttpRequest pSolicitud) => Pagos(pDatos, idDocumento, "MANTENIMIENTO", pSolicitud));

            pApp.MapGet("api/documentos/{idMovimiento:long}", (long idMovimiento) =>
            {
                lock (pDatos.Bloqueo)
                {
                    var vPago = pDatos.Lista("pagosRealizados").Select(p => p.AsObject())
                        .FirstOrDefault(p => (long)p["IdDocumentoMovimiento"] == idMovimiento && (bool)p["ConDocumento"]);
                    if (vPago == null) return NoExiste($"No existe el documento {idMovimiento}");
                    var vContrato = Contrato(pDatos, (long)vPago["IdDocumento"]);
                    var vPlan = Plan(vContrato, (string)vPago["NumeroPlan"]);
                    string vTipo = EsCobro(vPago) ? "RECIBO" : "FACTURA";
                    return Results.Content($"<html><body><h1>{vTipo} N° {idMovimiento}</h1><p>Contrato {vContrato["NumeroContrato"]} - {WebUtility.HtmlEncode((string)vContrato["Producto"])}</p>" +
                        $"<p>Plan {vPago["NumeroPlan"]}, cuota {vPago["NumeroCuota"]}, pagada el {Fecha(vPago["FechaPago"]):dd/MM/yyyy} ({vPago["Origen"]})</p>" +
                        $"<p>Importe: US$ {Texto((decimal)vPlan["ValorCuota"] + (decimal)vPago["ValorMora"])} (mora {Texto((decimal)vPago["ValorMora"])})</p>" +
                        $"<p>NIT {vContrato["NitFactura"]} - {vContrato["NombreFactura"]}</p></body></html>", "text/html; charset=utf-8");
                }
            });

            pApp.MapGet("api/promociones", (string empresa, string unidad, string plataforma) =>
            {
                lock (pDatos.Bloqueo)
                {
                    return Results.Json(new JsonArray(Vigentes(pDatos)
                        .Where(p => string.IsNullOrEmpty(empresa) || empresa == "0" || p["IdEmpresa"].ToString() == empresa)
                        .Where(p => string.IsNullOrEmpty(unidad) || unidad == "0" || p["IdUnidadNegocio"].ToString() == unidad)
                        .Where(p => string.IsNullOrEmpty(plataforma) || plataforma == "TODOS" || (string)p["Plataforma"] == "TODOS" || (string)p["Plataforma"] == plataforma)
                        .Select(p => p.DeepClone()).ToArray()));
                }
            });

            pApp.MapGet("api/promociones/{idPromocion:long}/contratos/{idDocumento:long}/planes/{numeroPlan}/cuotas", (long idPromocion, long idDocumento, string numeroPlan) =>
            {
                lock (pDatos.Bloqueo)
                {
                    var vPromocion = Vigentes(pDatos).FirstOrDefault(p => (long)p["IdPromocion"] == idPromocion);
                    if (vPromocion == null) return NoExiste($"La campaña {idPromocion} no existe o no está vigente");
                    var vContrato = Contrato(pDatos, idDocumento);
                    var vPlan = vContrato == null ? null : Plan(vContrato, numeroPlan);
                    if (vPlan == null) return NoExiste($"No existe el plan {numeroPlan} del contrato {idDocumento}");
                    if ((long)vContrato["IdEmpresa"] != (long)vPromocion["IdEmpresa"] || (long)vContrato["IdUnidadNegocio"] != (long)vPromocion["IdUnidadNegocio"])
                        return NoExiste($"La campaña {vPromocion["NombreCampana"]} no alcanza al contrato {vContrato["NumeroContrato"]}");
                    int vHabilitadas = (int)vPromocion["CuotasHabilitadas"];
                    decimal vFactor = 1 - (decimal)vPromocion["DescuentoMora"] / 100;
                    return Results.Json(new JsonArray(Cuotas(pDatos, idDocumento, vPlan).Where(c => !c.Pagada)
                        .Select((c, i) => (JsonNode)CuotaPendiente(pDatos, vContrato, numeroPlan, c, i < vHabilitadas, i < vHabilitadas ? Math.Round(c.Mora * vFactor, 2) : c.Mora))
                        .ToArray()));
                }
            });
        }

        #region Calculos
        private static JsonObject Contrato(Datos pDatos, long pIdDocumento)
            => pDatos.Lista("contratos").FirstOrDefault(c => (long)c["IdDocumento"] == pIdDocumento)?.AsObject();

        private static JsonObject Plan(JsonObject pContrato, string pNumeroPlan)
            => pContrato["Planes"].AsArray().FirstOrDefault(p => (string)p["NumeroPlan"] == pNumeroPlan)?.AsObject();

        private static JsonObject PlanTipo(JsonObject pContrato, string pTipo)
            => pContrato["Planes"].AsArray().FirstOrDefault(p => (string)p["Tipo"] == pTipo)?.AsObject();

        private static bool EsCobro(JsonObject pPago) => ((string)pPago["IdPlantillaMovimiento"]).StartsWith("0");

        private static IEnumerable<JsonObject> Movimientos(Datos pDatos, long pIdDocumento, string pNumeroPlan)
            => pDatos.Lista("pagosRealizados").Select(p => p.AsObject())
                .Where(p => (long)p["IdDocumento"] == pIdDocumento && (string)p["NumeroPlan"] == pNumeroPlan);

        private static List<Cuota> Cuotas(Datos pDatos, long pIdDocumento, JsonObject pPlan)
        {
            var vPagadas = Movimientos(pDatos, pIdDocumento, (string)pPlan["NumeroPlan"]).Where(EsCobro).Select(p => (int)p["NumeroCuota"]).ToHashSet();
            decimal vTasa = (decimal)pDatos.Objeto("parametrosCartera")["TasaMoraMensual"];
            decimal vValor = (decimal)pPlan["ValorCuota"];
            DateTime vPrimera = Fecha(pPlan["PrimeraCuota"]), vHoy = DateTime.Today;
            return Enumerable.Range(1, (int)pPlan["NumeroCuotas"]).Select(n =>
            {
                DateTime vFecha = vPrimera.AddMonths((n - 1) * (int)pPlan["MesesEntreCuotas"]);
                bool vPagada = vPagadas.Contains(n);
                int vMeses = vPagada || vFecha >= vHoy ? 0 : (vHoy.Year - vFecha.Year) * 12 + vHoy.Month - vFecha.Month + (vHoy.Day > vFecha.Day ? 1 : 0);
                return new Cuota(n, vFecha, vValor, vPagada, Math.Round(vValor * vTasa * vMeses, 2));
            }).ToList();
        }

        private static JsonObject CuotaPendiente(Datos pDatos, JsonObject pContrato, string pNumeroPlan, Cuota pCuota, bool pHabilitado, decimal pMora)
        {
            long vId = (long)pContrato["IdDocumento"];
            return new JsonObject
            {
                ["NumeroCuota"] = pCuota.Numero,
                ["FechaCuota"] = pCuota.Fecha,
                ["ValorCuota"] = pCuota.Valor,
                ["ValorMora"] = pMora,
                ["Habilitado"] = pHabilitado,
                ["Rescindir"] = (bool)pContrato["CarteraRescindir"] ? 1 : 0,
                ["Pendiente"] = pDatos.Lista("transaccionesPendientes").Count(t => (long)t["IdDocumento"] == vId && (string)t["NumeroPlan"] == pNumeroPlan),
                ["NitFactura"] = pContrato["NitFactura"]?.DeepClone(),
                ["NombreFactura"] = pContrato["NombreFactura"]?.DeepClone(),
                ["TipoCambio"] = pDatos.Objeto("parametrosCartera")["TipoCambio"]?.DeepClone()
            };
        }

        private static JsonObject Resumen(Datos pDatos, JsonObject pContrato)
        {
            var vMantenimiento = PlanTipo(pContrato, "MANTENIMIENTO");
            var vPrincipal = PlanTipo(pContrato, "PRINCIPAL");
            var vResumen = new JsonObject();
            foreach (var vCampo in new[] { "IdDocumento", "NumeroContrato", "IdEmpresa", "IdUnidadNegocio", "Estado", "Producto", "IdTipoProducto", "Region" })
                vResumen[vCampo] = pContrato[vCampo]?.DeepClone();
            vResumen["NombreTitular"] = string.Join(" / ", pContrato["Titulares"].AsArray().Select(t => (string)t["NombreTitular"]));
            vResumen["NumeroPlan"] = (string)vPrincipal["NumeroPlan"];
            vResumen["NumeroPlanMantenimiento"] = (string)vMantenimiento?["NumeroPlan"];
            vResumen["CuotasPendientes"] = Cuotas(pDatos, (long)pContrato["IdDocumento"], vPrincipal).Count(c => !c.Pagada);
            return vResumen;
        }

        private static JsonObject Detalle(Datos pDatos, JsonObject pContrato)
        {
            long vId = (long)pContrato["IdDocumento"];
            var vPrincipal = PlanTipo(pContrato, "PRINCIPAL");
            var vCuotas = Cuotas(pDatos, vId, vPrincipal);
            var vCobros = Movimientos(pDatos, vId, (string)vPrincipal["NumeroPlan"]).Where(EsCobro).ToList();
            var vMantenimiento = PlanTipo(pContrato, "MANTENIMIENTO");
            var vAtrasadasMant = vMantenimiento == null ? new List<Cuota>() : Cuotas(pDatos, vId, vMantenimiento).Where(c => c.Atrasada).ToList();
            decimal vTotal = vCuotas.Sum(c => c.Valor), vPagado = vCuotas.Where(c => c.Pagada).Sum(c => c.Valor);
            var vAtrasadas = vCuotas.Where(c => c.Atrasada).ToList();
            return new JsonObject
            {
                ["NombreTitular"] = string.Join(" / ", pContrato["Titulares"].AsArray().Select(t => (string)t["NombreTitular"])),
                ["NumeroContrato"] = (string)pContrato["NumeroContrato"],
                ["FechaContrato"] = Fecha(pContrato["FechaContrato"]),
                ["Estado"] = (string)pContrato["Estado"],
                ["IdTipoProducto"] = (string)pContrato["IdTipoProducto"],
                ["Producto"] = (string)pContrato["Producto"],
                ["Sector"] = (string)pContrato["Sector"],
                ["Ubicacion"] = (string)pContrato["Ubicacion"],
                ["TotalPagar"] = vTotal,
                ["ImportePago"] = vPagado,
                ["SaldoTotalContrato"] = vTotal - vPagado,
                ["TotalCapital"] = vCobros.Sum(p => (decimal)p["ValorMora"]),
                ["PorcentajePagado"] = vTotal == 0 ? 0 : Math.Round(vPagado * 100 / vTotal, 2),
                ["ValorCuota"] = (decimal)vPrincipal["ValorCuota"],
                ["CantidadCuotasAtrasadas"] = vAtrasadas.Count,
                ["MontoPorPagarAtrasado"] = vAtrasadas.Sum(c => c.Valor),
                ["InteresMora"] = vAtrasadas.Sum(c => c.Mora),
                ["CantidadCuotasAtrasadasMant"] = vAtrasadasMant.Count,
                ["MontoPorPagarAtrasadoMant"] = vAtrasadasMant.Sum(c => c.Valor)
            };
        }

        /// <summary>Los movimientos del plan, del mas reciente al mas antiguo; cada uno lleva el
        /// porcentaje pagado y las cuotas pagadas del plan al momento de registrarse.</summary>
        private static IResult Pagos(Datos pDatos, long pIdDocumento, string pTipoPlan, HttpRequest pSolicitud)
        {
            lock (pDatos.Bloqueo)
            {
                var vContrato = Contrato(pDatos, pIdDocumento);
                if (vContrato == null) return NoExiste($"No existe el contrato {pIdDocumento}");
                var vPlan = PlanTipo(vContrato, pTipoPlan);
                if (vPlan == null) return NoExiste($"El contrato {vContrato["NumeroContrato"]} no tiene plan de {pTipoPlan.ToLower()}");
                var vCuotas = Cuotas(pDatos, pIdDocumento, vPlan);
                decimal vValor = (decimal)vPlan["ValorCuota"], vTotal = vCuotas.Sum(c => c.Valor);
                var vFilas = new List<JsonNode>();
                var vPagadas = new HashSet<int>();
                foreach (var p in Movimientos(pDatos, pIdDocumento, (string)vPlan["NumeroPlan"]).OrderBy(p => Fecha(p["FechaPago"])).ThenBy(p => (long)p["IdDocumentoMovimiento"]))
                {
                    int vNumero = (int)p["NumeroCuota"];
                    if (EsCobro(p)) vPagadas.Add(vNumero);
                    decimal vMora = (decimal)p["ValorMora"];
                    vFilas.Insert(0, new JsonObject
                    {
                        ["IdDocumentoMovimiento"] = (long)p["IdDocumentoMovimiento"],
                        ["IdContrato"] = pIdDocumento,
                        ["IdPlantillaMovimiento"] = (string)p["IdPlantillaMovimiento"],
                        ["NumeroCuota"] = vNumero,
                        ["Fecha"] = vCuotas.First(c => c.Numero == vNumero).Fecha,
                        ["FechaPago"] = Fecha(p["FechaPago"]),
                        ["ValorCuota"] = vValor,
                        ["ValorMora"] = vMora,
                        ["CuotaMora"] = vMora,
                        ["ValorPagado"] = vValor + vMora,
                        ["SaldoCuota"] = 0,
                        ["NumeroCuotasActual"] = vPagadas.Count,
                        ["PorcentajePagado"] = vTotal == 0 ? 0 : Math.Round(vPagadas.Count * vValor * 100 / vTotal, 2),
                        ["Origen"] = (string)p["Origen"],
                        ["LinkDocumento"] = (bool)p["ConDocumento"] ? $"{Base(pSolicitud)}api/documentos/{p["IdDocumentoMovimiento"]}" : null
                    });
                }
                return Results.Json(new JsonArray(vFilas.ToArray()));
            }
        }

        private static IEnumerable<JsonObject> Vigentes(Datos pDatos)
            => pDatos.Lista("promociones").Select(p => p.AsObject())
                .Where(p => Fecha(p["FechaInicio"]) <= DateTime.Today && DateTime.Today <= Fecha(p["FechaFin"]));
        #endregion

        #region Utilitarios
        private static DateTime Fecha(JsonNode pValor) => DateTime.Parse((string)pValor, CultureInfo.InvariantCulture);

        private static string Texto(decimal pValor) => pValor.ToString("F2", CultureInfo.InvariantCulture);

        private static string Base(HttpRequest pSolicitud) => $"{pSolicitud.Scheme}://{pSolicitud.Host}/";

        /// <summary>Lo que no existe responde 404 con EsValido false y el mensaje (el cliente lo lee como vacio).</summary>
        private static IResult NoExiste(string pMensaje)
            => Results.Json(new JsonObject { ["EsValido"] = false, ["MensajeResultado"] = pMensaje, ["DatosAdicionales"] = new JsonObject() }, statusCode: 404);
        #endregion
    }
}
