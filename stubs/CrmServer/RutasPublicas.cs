// Consultas publicas del CRM: lugares de pago, paginas de los puntos de cobro, obituarios
// (servicios funerarios y de entierro por ciudad) e inhumados buscados por nombre.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace CrmServer
{
    public static class RutasPublicas
    {
        public static void Mapear(WebApplication pApp, Datos pDatos)
        {
            // Lugares de pago cuyo grupo o descripcion contiene el filtro (sin filtro: todos), en filas con su grupo.
            pApp.MapGet("/api/publico/entidades-pago", (string filtro = null) =>
            {
                string vFiltro = (filtro ?? string.Empty).Trim();
                var vLista = new JsonArray();
                foreach (JsonNode vGrupo in pDatos.Lista("EntidadesPago"))
                {
                    string vHeading = (string)vGrupo["Heading"];
                    bool vGrupoCoincide = vHeading.Contains(vFiltro, StringComparison.OrdinalIgnoreCase);
                    foreach (JsonNode vLugar in vGrupo["Lugares"].AsArray())
                        if (vGrupoCoincide || ((string)vLugar).Contains(vFiltro, StringComparison.OrdinalIgnoreCase))
                            vLista.Add(new JsonObject { ["Grupo"] = vHeading, ["Valor"] = (string)vLugar });
                }
                return Results.Json(vLista);
            });

            // La direccion guardada bajo la clave; cadena vacia si la clave no existe.
            pApp.MapGet("/api/publico/puntos-cobro/{clave}", (string clave) =>
                Results.Json(pDatos.Objeto("PuntosCobro").TryGetPropertyValue(clave, out JsonNode vUrl) ? (string)vUrl : string.Empty));

            pApp.MapGet("/api/publico/servicios-funerarios/{ciudad:int}", (int ciudad) =>
                Results.Json(new JsonArray(DeCiudad(pDatos.Lista("ServiciosFunerarios"), ciudad).ToArray())));

            pApp.MapGet("/api/publico/servicios-entierro/{ciudad:int}", (int ciudad) =>
                Results.Json(new JsonArray(DeCiudad(pDatos.Lista("ServiciosEntierro"), ciudad).ToArray())));

            // Como el SQL del CRM: NombreOcupante en mayusculas LIKE '%' + nombre + '%', donde cada % es cualquier tramo.
            pApp.MapGet("/api/publico/inhumados/{ciudad:int}", (int ciudad, string nombre = null) =>
            {
                var vPatron = new Regex(string.Join(".*", (nombre ?? string.Empty).ToUpperInvariant().Split('%').Select(Regex.Escape)),
                    RegexOptions.Singleline);
                return Results.Json(new JsonArray(DeCiudad(pDatos.Lista("Inhumados"), ciudad)
                    .Where(i => vPatron.IsMatch(((string)i["NombreOcupante"]).ToUpperInvariant()))
                    .ToArray()));
            });
        }

        /// <summary>Copias de los registros de la ciudad (campo IdCiudad).</summary>
        private static IEnumerable<JsonNode> DeCiudad(JsonArray pLista, int pCiudad)
            => pLista.Where(r => (int)r["IdCiudad"] == pCiudad).Select(r => r.DeepClone());
    }
}
