/*
 * Generic CRM reply: a validity flag, a message, and named extras such as Token, Qr, Referencia or
 * Url.
 */
using System.Collections.Generic;

namespace WebService2.Model.Comun
{
    public class ResultadoModel
    {
        public bool EsValido { get; set; }
        public string MensajeResultado { get; set; }
        public Dictionary<string, object> DatosAdicionales { get; set; } = new Dictionary<string, object>();
    }
}
