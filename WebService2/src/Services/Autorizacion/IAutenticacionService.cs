/*
 * Contract for fetching the extension list and validating an extension against a cedula, both
 * asynchronously.
 */
using WebService2.DAC;
using WebService2.DAC.DTO.Autenticacion;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WebService2.Services.Autorizacion
{
    public interface IAutenticacionService
    {

        Task<List<ExtensionDto>> ObtenerListaExtension();
        Task<ExtensionDto> ValidarExtensionPorCedula(string extension, string cedula);
    }
}
