/*
 * One buried person returned by the inhumados search: occupant, occupation date, lot, sector and
 * project.
 */
using System;

namespace WebService2.Model.AdministracionCliente
{
    public class InhumadoModel
    {
        public string NombreOcupante { get; set; }
        public DateTime FechaOcupacion { get; set; }
        public string IdLote { get; set; }
        public string DescripcionSector { get; set; }
        public string Proyecto { get; set; }
    }
}
