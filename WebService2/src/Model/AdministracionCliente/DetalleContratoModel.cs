/*
 * Contract figures that GetObtenerDetalleContratoAsyn returns as a list. Newtonsoft fills each
 * property by name, so a JSON field with a different name leaves its property at the default, 0 or
 * null, without any error.
 */
using System;

namespace WebService2.Model.AdministracionCliente
{
    /// <summary>
    /// Las cifras de un contrato (plan principal y atrasos del mantenimiento) que muestra
    /// DetalleContratoView; TotalCapital es la mora total pagada.
    /// </summary>
    public class DetalleContratoModel
    {
        public string NombreTitular { get; set; }
        public string NumeroContrato { get; set; }
        public DateTime FechaContrato { get; set; }
        public string Estado { get; set; }
        public string IdTipoProducto { get; set; }
        public string Producto { get; set; }
        public string Sector { get; set; }
        public string Ubicacion { get; set; }
        public decimal TotalPagar { get; set; }
        public decimal ImportePago { get; set; }
        public decimal SaldoTotalContrato { get; set; }
        public decimal TotalCapital { get; set; }
        public decimal PorcentajePagado { get; set; }
        public decimal ValorCuota { get; set; }
        public int CantidadCuotasAtrasadas { get; set; }
        public decimal MontoPorPagarAtrasado { get; set; }
        public decimal InteresMora { get; set; }
        /// <summary>
        /// This pair mirrors CantidadCuotasAtrasadas and MontoPorPagarAtrasado, but counts the
        /// maintenance plan.
        /// </summary>
        public int CantidadCuotasAtrasadasMant { get; set; }
        public decimal MontoPorPagarAtrasadoMant { get; set; }
    }
}
