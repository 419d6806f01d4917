/*
 * Reports connectivity as a Response. CheckConnection reads the Plugin.Connectivity state and
 * returns an already completed task, with a Spanish warning message only when the device is
 * offline. Callers show Message and stop when IsSuccess is false.
 */
using System.Threading.Tasks;
using Plugin.Connectivity;

namespace WebService2.Comun.Servicios
{
    public class Response
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }

    public class ApiService
    {
        public Task<Response> CheckConnection()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return Task.FromResult(new Response
                {
                    IsSuccess = false,
                    Message = "Verifique su conexión a internet."
                });
            }
            return Task.FromResult(new Response { IsSuccess = true });
        }
    }
}
