// Stand-in for the company's CRM REST API, which cannot be had here: an ASP.NET Core minimal API
// on 127.0.0.1 that does the CRM's work on data read from the seed files in datos/ and keeps
// every change in memory. Start: dotnet run --project stubs/CrmServer [-- --urls http://127.0.0.1:5080]
using System.Text.Json.Nodes;

namespace CrmServer
{
    public static class CrmServidor
    {
        /// <summary>Crea el servidor sobre la URL dada con los datos semilla de datos/.</summary>
        public static WebApplication Crear(string pUrl)
        {
            var vBuilder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            vBuilder.WebHost.UseUrls(pUrl);
            vBuilder.Logging.ClearProviders();
            vBuilder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var vApp = vBuilder.Build();
            var vDatos = new Datos(Path.Combine(AppContext.BaseDirectory, "datos"));
            RutasAutenticacion.Mapear(vApp, vDatos);
            RutasContratos.Mapear(vApp, vDatos);
            RutasPublicas.Mapear(vApp, vDatos);
            RutasPagos.Mapear(vApp, vDatos);
            return vApp;
        }

        public static void Main(string[] args)
        {
            string vUrl = args.SkipWhile(a => a != "--urls").Skip(1).FirstOrDefault() ?? "http://127.0.0.1:5080";
            var vApp = Crear(vUrl);
            Console.WriteLine($"CRM stand-in en {vUrl}");
            vApp.Run();
        }
    }

    /// <summary>Estado en memoria: las colecciones de todos los archivos semilla.</summary>
    public class Datos
    {
        private readonly JsonObject raiz = new JsonObject();
        public object Bloqueo { get; } = new object();

        public Datos(string pCarpeta)
        {
            foreach (string vArchivo in Directory.GetFiles(pCarpeta, "*.json").OrderBy(f => f))
                foreach (var vPar in JsonNode.Parse(File.ReadAllText(vArchivo)).AsObject().ToList())
                    raiz[vPar.Key] = vPar.Value?.DeepClone();
        }

        public JsonArray Lista(string pNombre) => raiz[pNombre]?.AsArray() ?? new JsonArray();
        public JsonObject Objeto(string pNombre) => raiz[pNombre]?.AsObject() ?? new JsonObject();

        /// <summary>Respuesta del CRM a una operacion: EsValido, MensajeResultado y datos adicionales.</summary>
        public static IResult Resultado(bool pEsValido, string pMensaje, JsonObject pDatosAdicionales = null)
            => Results.Json(new JsonObject
            {
                ["EsValido"] = pEsValido,
                ["MensajeResultado"] = pMensaje,
                ["DatosAdicionales"] = pDatosAdicionales ?? new JsonObject()
            });
    }
}
