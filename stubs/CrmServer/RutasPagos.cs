// Rutas de la region "Pagos en linea" de RestServiceCrmManager: solicitudes de pago por QR (Pago
// Simple: PNG del QR de la referencia) y con tarjeta (la pagina de pago la sirve este mismo
// servidor), guardadas en memoria con su referencia, y el reenvio de facturas de pagos realizados.
// Los correos que el CRM enviaria se escriben en la consola.
using System.Globalization;
using System.Net;
using System.Text.Json.Nodes;
using QRCoder;

namespace CrmServer
{
    public static class RutasPagos
    {
        public record SolicitudPago(long IdDocumento, int NumeroPlan, string Moneda, decimal Monto, string Cuotas, int NumeroCuotas, string Nit, string NombreFactura, string Correo);
        public record Reenvio(long IdDocumentoMovimiento, string Correo);

        private class Pago
        {
            public string Referencia; public string Tipo; public string Estado; public SolicitudPago Solicitud;
        }

        public static void Mapear(WebApplication pApp, Datos pDatos)
        {
            var vPagos = new Dictionary<string, Pago>();
            var vReenvios = new List<Reenvio>();

            // Valida la solicitud y la guarda pendiente con una referencia nueva; null y el motivo si no vale.
            Pago Registrar(SolicitudPago pSolicitud, string pTipo, out string pError)
            {
                pError = null;
                JsonObject vContrato = pDatos.Lista("contratos").FirstOrDefault(c => (long?)c["IdDocumento"] == pSolicitud.IdDocumento)?.AsObject();
                if (vContrato == null)
                    pError = $"No existe el contrato {pSolicitud.IdDocumento}";
                else if (!vContrato["Planes"].AsArray().Any(p => (string)p["NumeroPlan"] == pSolicitud.NumeroPlan.ToString()))
                    pError = $"El contrato {vContrato["NumeroContrato"]} no tiene el plan {pSolicitud.NumeroPlan}";
                else if (pSolicitud.Monto <= 0)
                    pError = "El monto a pagar debe ser mayor a cero";
                else if (pSolicitud.Moneda != "Bs" && pSolicitud.Moneda != "US$")
                    pError = $"Moneda no admitida: {pSolicitud.Moneda}";
                if (pError != null)
                    return null;
                lock (pDatos.Bloqueo)
                {
                    var vPago = new Pago { Referencia = $"{pTipo}-{pSolicitud.IdDocumento}-{vPagos.Count + 1:D4}", Tipo = pTipo, Estado = "PENDIENTE", Solicitud = pSolicitud };
                    vPagos[vPago.Referencia] = vPago;
                    return vPago;
                }
            }

            Pago Buscar(string pReferencia)
            {
                lock (pDatos.Bloqueo)
                    return vPagos.TryGetValue(pReferencia, out var vPago) ? vPago : null;
            }

            string Monto(SolicitudPago pSolicitud) => $"{pSolicitud.Moneda} {pSolicitud.Monto.ToString("F2", CultureInfo.InvariantCulture)}";

            pApp.MapPost("api/pagos/qr", (SolicitudPago pSolicitud) =>
            {
                Pago vPago = Registrar(pSolicitud, "QR", out string vError);
                if (vPago == null)
                    return Datos.Resultado(false, vError);
                using var vGenerador = new QRCodeGenerator();
                byte[] vPng = new PngByteQRCode(vGenerador.CreateQrCode(vPago.Referencia, QRCodeGenerator.ECCLevel.M)).GetGraphic(10);
                return Datos.Resultado(true, $"QR generado por {Monto(pSolicitud)}", new JsonObject
                {
                    ["Referencia"] = vPago.Referencia,
                    ["Qr"] = Convert.ToBase64String(vPng)
                });
            });

            pApp.MapPost("api/pagos/tarjeta", (SolicitudPago pSolicitud, HttpRequest pPeticion) =>
            {
                Pago vPago = Registrar(pSolicitud, "TC", out string vError);
                if (vPago == null)
                    return Datos.Resultado(false, vError);
                return Datos.Resultado(true, $"Pago con tarjeta por {Monto(pSolicitud)}", new JsonObject
                {
                    ["Referencia"] = vPago.Referencia,
                    ["Url"] = $"{pPeticion.Scheme}://{pPeticion.Host}/pagos/tarjeta/{vPago.Referencia}"
                });
            });

            // La pagina de pago con tarjeta que abre WebPagoView.
            pApp.MapGet("pagos/tarjeta/{referencia}", (string referencia) =>
            {
                Pago vPago = Buscar(referencia);
                if (vPago == null || vPago.Tipo != "TC")
                    return Results.NotFound();
                var s = vPago.Solicitud;
                string vCuerpo = vPago.Estado == "PAGADO"
                    ? "<p>Pago realizado.</p>"
                    : $"<form method=\"post\"><input name=\"Tarjeta\" placeholder=\"Número de tarjeta\"/><input name=\"Vencimiento\" placeholder=\"MM/AA\"/><input name=\"Cvv\" placeholder=\"CVV\"/><button type=\"submit\">Pagar</button></form>";
                return Results.Content($"<html><body><h3>Pago con tarjeta {vPago.Referencia}</h3><p>Contrato {s.IdDocumento}, plan {s.NumeroPlan}, cuotas {WebUtility.HtmlEncode(s.Cuotas)} ({s.NumeroCuotas})</p><p>Monto: {Monto(s)}</p><p>Factura: {WebUtility.HtmlEncode(s.Nit)} {WebUtility.HtmlEncode(s.NombreFactura)}, {WebUtility.HtmlEncode(s.Correo)}</p>{vCuerpo}</body></html>", "text/html; charset=utf-8");
            });

            pApp.MapPost("pagos/tarjeta/{referencia}", async (string referencia, HttpRequest pPeticion) =>
            {
                Pago vPago = Buscar(referencia);
                if (vPago == null || vPago.Tipo != "TC")
                    return Results.NotFound();
                string vTarjeta = pPeticion.HasFormContentType ? (await pPeticion.ReadFormAsync())["Tarjeta"].ToString().Replace(" ", "") : "";
                if (vTarjeta.Length < 13 || !vTarjeta.All(char.IsDigit))
                    return Results.Content("<html><body><p>Número de tarjeta no válido.</p></body></html>", "text/html; charset=utf-8");
                lock (pDatos.Bloqueo)
                    vPago.Estado = "PAGADO";
                Console.WriteLine($"CORREO a {vPago.Solicitud.Correo}: factura del pago {vPago.Referencia} por {Monto(vPago.Solicitud)}");
                return Results.Content($"<html><body><p>Pago {vPago.Referencia} realizado por {Monto(vPago.Solicitud)}.</p></body></html>", "text/html; charset=utf-8");
            });

            pApp.MapPost("api/facturas/reenviar", (Reenvio pReenvio) =>
            {
                bool vExiste = pDatos.Lista("pagosRealizados").Any(p => (long?)p["IdDocumentoMovimiento"] == pReenvio.IdDocumentoMovimiento);
                if (!vExiste)
                    return Datos.Resultado(false, $"No existe el pago {pReenvio.IdDocumentoMovimiento}");
                if (string.IsNullOrWhiteSpace(pReenvio.Correo))
                    return Datos.Resultado(false, "Debe indicar el correo");
                lock (pDatos.Bloqueo)
                    vReenvios.Add(pReenvio);
                Console.WriteLine($"CORREO a {pReenvio.Correo}: factura del pago {pReenvio.IdDocumentoMovimiento}");
                return Datos.Resultado(true, $"La factura fue reenviada al correo {pReenvio.Correo}");
            });
        }
    }
}
