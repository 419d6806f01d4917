/*
 * Holds one contract holder record: company, business unit, document and state ids, holder name,
 * contract number and dates. It adds a combined label for display and takes its base behavior from
 * KViewModelBase.
 */
using System;
using WebService2.Comun;

namespace WebService2.Model.AdministracionCliente
{
    public class TitularesContratoModel : KViewModelBase
    {
        public long IdEmpresa { get; set; }
        public long IdUnidadNegocio { get; set; }
        public long IdDocumento { get; set; }
        public long IdEstado { get; set; }
        public string IdPersona { get; set; }
        public string NombreTitular { get; set; }
        public string NumeroContrato { get; set; }
        public DateTime FechaContrato { get; set; }
        public DateTime FechaNacimiento { get; set; }

        public string NombreCI
        {
            // Joins the holder name and IdPersona with " - ", e.g. name "Name" and id "123" give
            // "Name - 123".
            get { return NombreTitular + " - " + IdPersona; }
        }


    }
}
