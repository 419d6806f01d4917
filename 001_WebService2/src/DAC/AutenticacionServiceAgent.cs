// TEMPORARY SKELETON (lead): replace with the real class.
using System.Net.Http;
using System.Threading.Tasks;

namespace WebService2.DAC
{
    public class AutenticacionServiceAgent
    {
        public Task<HttpResponseMessage> ObtenerListaExtension() => null;
        public Task<HttpResponseMessage> ValidarExtensionPorCedula(string extension, string cedula) => null;
    }
}
