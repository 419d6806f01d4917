/*
 * One pending installment as the CRM sends it; the cuotas routes of RestServiceCrmManager wrap
 * each one in SelectableData so it can carry a Selected flag.
 */
using System;

namespace WebService2.Model.AdministracionCliente
{
    public class CuotasPendientesPagoModel
    {
        public short NumeroCuota { get; set; }
        public DateTime FechaCuota { get; set; }
        public decimal ValorCuota { get; set; }
        public decimal ValorMora { get; set; }
        public bool Habilitado { get; set; }
        public decimal Rescindir { get; set; }
        public decimal Pendiente { get; set; }
        public string NitFactura { get; set; }
        public string NombreFactura { get; set; }
        public decimal TipoCambio { get; set; }
    }
}
