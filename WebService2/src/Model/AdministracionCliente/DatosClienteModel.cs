/*
 * Client data read by GetObtenerDatosClienteAsyn, plus two lists of emails and mobile numbers,
 * each entry repeating IdPersona with an integer Correcto value.
 */
using System.Collections.Generic;

namespace WebService2.Model.AdministracionCliente
{
    public class DatosClienteModel
    {
        public string IdPersona { get; set; }
        public string NombreRazonSocial { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }
        public string CorreoElectronico { get; set; }
        public string TelefonoCelular { get; set; }
        public string DireccionDomicilio { get; set; }
        public string DireccionOficina { get; set; }
        /// <summary>
        /// These lists have no initializer, so they stay null when the JSON omits them; check them
        /// before iterating.
        /// </summary>
        public List<PersonaCorreoElectronicoModel> CorreosElectronicos { get; set; }
        public List<PersonaTelefonoCelularModel> TelefonosCelulares { get; set; }
    }

    public class PersonaCorreoElectronicoModel
    {
        public string IdPersona { get; set; }
        public string CorreoElectronico { get; set; }
        public int Correcto { get; set; }
    }

    public class PersonaTelefonoCelularModel
    {
        public string IdPersona { get; set; }
        public string TelefonoCelular { get; set; }
        public int Correcto { get; set; }
    }
}
