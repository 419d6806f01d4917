using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace WebService2.DAC
{
    /// <summary>
    /// Llamadas HTTP del CRM sobre las extensiones de la cedula de identidad; las respuestas las
    /// interpreta AutenticacionService. La direccion base es la de RestServiceCrm (CRM_URL).
    /// </summary>
    public class AutenticacionServiceAgent
    {
        #region Atributos
        private readonly HttpClient client;
        #endregion

        #region Constructores
        public AutenticacionServiceAgent()
        {
            client = new HttpClient { BaseAddress = Data.AdministracionCliente.RestServiceCrm.UrlBase };
        }
        #endregion

        #region Metodos
        public Task<HttpResponseMessage> ObtenerListaExtension()
        {
            return client.GetAsync("api/extensiones");
        }

        public Task<HttpResponseMessage> ValidarExtensionPorCedula(string extension, string cedula)
        {
            return client.GetAsync($"api/extensiones/validar?extension={Uri.EscapeDataString(extension ?? string.Empty)}&cedula={Uri.EscapeDataString(cedula ?? string.Empty)}");
        }
        #endregion
    }
}
