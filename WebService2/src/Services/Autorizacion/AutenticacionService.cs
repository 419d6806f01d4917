/*
 * Fetches extension data through the injected service agent and reads the JSON body with Json.NET.
 * Any non-OK status or exception becomes an empty list or a blank DTO, so callers never receive an
 * exception from these methods.
 */
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json.Linq;
using WebService2.DAC;
using WebService2.DAC.DTO.Autenticacion;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace WebService2.Services.Autorizacion
{
    public class AutenticacionService : IAutenticacionService
    {
        /// <summary>
        /// Static, so it is resolved from the SimpleIoc default container once, when the class is
        /// first used, and shared by every instance. The agent must be registered in the container
        /// before then.
        /// </summary>
        private static AutenticacionServiceAgent _srv = SimpleIoc.Default.GetInstance<AutenticacionServiceAgent>();

        #region WebService


        public async Task<List<ExtensionDto>> ObtenerListaExtension()
        {
            try
            {
                HttpResponseMessage result = await _srv.ObtenerListaExtension();
                if (result.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    string json = await result.Content.ReadAsStringAsync();
                    JObject data = JObject.Parse(json);
                    // Expects a body shaped like {"Result":{"Lista":[...]}}. If either key is
                    // missing, indexing or ToObject throws, and the catch returns an empty list.
                    return data["Result"]["Lista"].ToObject<List<ExtensionDto>>();
                }
                else
                {
                    return new List<ExtensionDto>();
                }

            }
            catch (Exception)
            {
                return new List<ExtensionDto>();
            }

        }

        public async Task<ExtensionDto> ValidarExtensionPorCedula(string extension, string cedula)
        {
            try
            {
                HttpResponseMessage result = await _srv.ValidarExtensionPorCedula(extension, cedula);
                if (result.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    string json = await result.Content.ReadAsStringAsync();
                    JObject data = JObject.Parse(json);
                    // A default-constructed ExtensionDto comes back both on a non-OK status and on
                    // any error, so callers see the same value in either case.
                    return data["Result"]["ObjetoExtension"].ToObject<ExtensionDto>();
                }
                else
                {
                    return new ExtensionDto();
                }

            }
            catch (Exception)
            {
                return new ExtensionDto();
            }

        }
        #endregion


    }
}
