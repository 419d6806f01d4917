using System;

namespace WebService2.Model.AdministracionCliente
{
    /// <summary>
    /// Un servicio de entierro de la lista de obituarios; NombreCompletoLink es el enlace de su ubicacion.
    /// </summary>
    public class ServicioEntierroModel
    {
        public string NombreCompleto { get; set; }
        public DateTime FechaServicio { get; set; }
        public string HoraServicio { get; set; }
        public string Sector { get; set; }
        public string Proyecto { get; set; }
        public string NombreCompletoLink { get; set; }
    }
}
