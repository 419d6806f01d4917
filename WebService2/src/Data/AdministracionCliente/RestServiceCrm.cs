using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace WebService2.Data.AdministracionCliente
{
    /// <summary>
    /// Cliente HTTP del API REST del CRM. La direccion base sale de la variable de entorno
    /// CRM_URL (por defecto este equipo); el token que entrega el ingreso viaja en cada llamada.
    /// </summary>
    public class RestServiceCrm
    {
        #region Atributos
        private readonly HttpClient client;
        #endregion

        #region Propiedades
        public string Token { get; set; }

        /// <summary>Direccion del CRM: la variable de entorno CRM_URL o este equipo.</summary>
        public static Uri UrlBase =>
            new Uri((Environment.GetEnvironmentVariable("CRM_URL") ?? "http://127.0.0.1:5080/").TrimEnd('/') + "/");
        #endregion

        #region Constructores
        public RestServiceCrm()
        {
            client = new HttpClient { BaseAddress = UrlBase };
        }
        #endregion

        #region Metodos
        public Task<T> GetAsync<T>(string pRuta)
        {
            return EnviarAsync<T>(new HttpRequestMessage(HttpMethod.Get, pRuta));
        }

        public Task<T> PostAsync<T>(string pRuta, object pCuerpo)
        {
            return EnviarAsync<T>(new HttpRequestMessage(HttpMethod.Post, pRuta)
            {
                Content = new StringContent(JsonConvert.SerializeObject(pCuerpo), Encoding.UTF8, "application/json")
            });
        }

        private async Task<T> EnviarAsync<T>(HttpRequestMessage pSolicitud)
        {
            // Quien llama termina lo que hace (crear la vista, apilarla) antes de ver la respuesta.
            await Task.Yield();
            string vToken = string.IsNullOrEmpty(Token) ? Helpers.Settings.Token : Token;
            if (!string.IsNullOrEmpty(vToken))
                pSolicitud.Headers.Authorization = new AuthenticationHeaderValue("Bearer", vToken);
            HttpResponseMessage vRespuesta = await client.SendAsync(pSolicitud).ConfigureAwait(false);
            string vJson = await vRespuesta.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!vRespuesta.IsSuccessStatusCode || string.IsNullOrEmpty(vJson))
                return default(T);
            return JsonConvert.DeserializeObject<T>(vJson);
        }
        #endregion
    }
}
