// Rutas de la region "Autorizacion" de RestServiceCrmManager y de AutenticacionServiceAgent:
// ingreso, titulares, usuarios, datos del cliente, registro, codigos SMS, contrasenas,
// dispositivos y extensiones de CI. Los correos y SMS que el CRM enviaria se escriben en la consola.
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace CrmServer
{
    public static class RutasAutenticacion
    {
        public record Ingreso(string Usuario, string Password);
        public record Registro(string IdPersona, string Dato, string Tipo);
        public record SolicitudCodigo(string IdPersona, string Tipo, string Celular, string Empresa);
        public record Verificacion(long IdClave, string Codigo);
        public record Olvido(string Usuario);
        public record Comunicacion(string IdPersona, string Tipo, string Valor);
        public record Dispositivo(string IdUsuario, string Estado, string IdDispositivo, string Llave, string Descripcion);

        private class Codigo
        {
            public long IdClave; public string IdPersona; public string Valor; public bool Usado;
        }

        public static void Mapear(WebApplication pApp, Datos pDatos)
        {
            var vTokens = new HashSet<string>();
            var vCodigos = new List<Codigo>();
            var vDispositivos = new Dictionary<string, Dispositivo>();
            long vUltimaClave = 5000;

            #region Consultas
            JsonObject Cliente(string pIdPersona) =>
                pDatos.Lista("clientes").FirstOrDefault(c => Texto(c, "IdPersona") == pIdPersona)?.AsObject();

            // Una cuenta se encuentra por CI, por IdUsuario (CI + extension) o por correo.
            JsonObject Usuario(string pClave) =>
                pDatos.Lista("usuarios").FirstOrDefault(u => new[] { "IdPersona", "IdUsuario", "Email" }
                    .Any(k => string.Equals(Texto(u, k), pClave, StringComparison.OrdinalIgnoreCase)))?.AsObject();

            bool TieneDato(JsonObject pCliente, string pLista, string pCampo, string pValor) =>
                pCliente[pLista].AsArray().Any(d => Texto(d, pCampo) == pValor && (int)d["Correcto"] > 0);

            string NuevoToken()
            {
                string vToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
                vTokens.Add(vToken);
                return vToken;
            }

            string NuevaContrasena() => RandomNumberGenerator.GetString("ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789", 8);

            JsonObject Titular(JsonNode pTitular)
            {
                JsonObject vTitular = pTitular.DeepClone().AsObject();
                JsonObject vCliente = Cliente(Texto(pTitular, "IdPersona"));
                vTitular["NombreTitular"] = $"{Texto(vCliente, "NombreRazonSocial")} {Texto(vCliente, "PrimerApellido")} {Texto(vCliente, "SegundoApellido")}".Trim();
                vTitular["FechaNacimiento"] = vCliente?["FechaNacimiento"]?.DeepClone();
                return vTitular;
            }
            #endregion

            #region Ingreso y titulares
            pApp.MapPost("/api/autenticacion/ingresar", (Ingreso pIngreso) =>
            {
                lock (pDatos.Bloqueo)
                {
                    bool vServicio = pDatos.Lista("cuentasServicio").Any(c => Texto(c, "Usuario") == pIngreso.Usuario && Texto(c, "Contrasena") == pIngreso.Password);
                    JsonObject vUsuario = vServicio ? null : Usuario(pIngreso.Usuario);
                    if (!vServicio && (vUsuario == null || string.IsNullOrEmpty(pIngreso.Password) || Texto(vUsuario, "Contrasena") != pIngreso.Password))
                        return Datos.Resultado(false, "Usuario o contraseña incorrectos");
                    return Datos.Resultado(true, "Ingreso correcto", new JsonObject { ["Token"] = NuevoToken() });
                }
            });

            pApp.MapGet("/api/titulares/ci/{ci}", (string ci) =>
            {
                lock (pDatos.Bloqueo)
                    return Results.Json(new JsonArray(pDatos.Lista("titulares").Where(t => Texto(t, "IdPersona") == ci).Select(Titular).ToArray()));
            });

            pApp.MapGet("/api/titulares/contrato/{numero}", (string numero) =>
            {
                lock (pDatos.Bloqueo)
                    return Results.Json(new JsonArray(pDatos.Lista("titulares")
                        .Where(t => string.Equals(Texto(t, "NumeroContrato"), numero.Trim(), StringComparison.OrdinalIgnoreCase)).Select(Titular).ToArray()));
            });
            #endregion

            #region Usuarios y clientes
            // Las cuentas de la persona; un cliente sin cuenta aparece con TipoLogin vacio, que es
            // como la aplicacion reconoce "sin cuenta activa" (y de donde toma su IdPersona).
            pApp.MapGet("/api/usuarios/{clave}", (string clave) =>
            {
                lock (pDatos.Bloqueo)
                {
                    var vCuentas = pDatos.Lista("usuarios").Where(u => new[] { "IdPersona", "IdUsuario", "Email" }
                        .Any(k => string.Equals(Texto(u, k), clave, StringComparison.OrdinalIgnoreCase))).Select(u => u.DeepClone()).ToArray();
                    foreach (JsonNode vCuenta in vCuentas)
                        vCuenta.AsObject().Remove("Contrasena");
                    // El cliente se busca por su CI, solo o seguido de la sigla de su extension.
                    JsonNode vCliente = pDatos.Lista("clientes").FirstOrDefault(c =>
                        Texto(c, "IdPersona") == clave || Texto(c, "IdPersona") + Texto(c, "Extension") == clave?.ToUpperInvariant());
                    if (vCuentas.Length == 0 && vCliente != null)
                        vCuentas = new JsonNode[] { new JsonObject { ["IdPersona"] = Texto(vCliente, "IdPersona"), ["TipoLogin"] = null } };
                    return Results.Json(new JsonArray(vCuentas));
                }
            });

            pApp.MapGet("/api/clientes/{idPersona}", (string idPersona) =>
            {
                lock (pDatos.Bloqueo)
                {
                    JsonObject vCliente = Cliente(idPersona);
                    if (vCliente == null)
                        return Results.NotFound();
                    JsonObject vDatos = vCliente.DeepClone().AsObject();
                    vDatos.Remove("Extension");
                    vDatos.Remove("FechaNacimiento");
                    foreach (string vLista in new[] { "CorreosElectronicos", "TelefonosCelulares" })
                        foreach (JsonNode vDato in vDatos[vLista].AsArray())
                            vDato["IdPersona"] = idPersona;
                    vDatos["CorreoElectronico"] = vDatos["CorreosElectronicos"].AsArray().FirstOrDefault()?["CorreoElectronico"]?.DeepClone();
                    vDatos["TelefonoCelular"] = vDatos["TelefonosCelulares"].AsArray().FirstOrDefault()?["TelefonoCelular"]?.DeepClone();
                    return Results.Json(vDatos);
                }
            });

            pApp.MapPost("/api/clientes/comunicacion", (Comunicacion pComunicacion) =>
            {
                lock (pDatos.Bloqueo)
                {
                    JsonObject vCliente = Cliente(pComunicacion.IdPersona);
                    if (vCliente == null)
                        return Datos.Resultado(false, $"No existe el cliente con CI {pComunicacion.IdPersona}");
                    if (pComunicacion.Tipo != "EMAIL_1")
                        return Datos.Resultado(false, $"Tipo de comunicación no válido: {pComunicacion.Tipo}");
                    JsonArray vCorreos = vCliente["CorreosElectronicos"].AsArray();
                    var vCorreo = new JsonObject { ["CorreoElectronico"] = pComunicacion.Valor, ["Correcto"] = 1 };
                    if (vCorreos.Count > 0)
                        vCorreos[0] = vCorreo;
                    else
                        vCorreos.Add(vCorreo);
                    return Datos.Resultado(true, "Datos de comunicación actualizados");
                }
            });

            pApp.MapPost("/api/usuarios/registrar", (Registro pRegistro) =>
            {
                lock (pDatos.Bloqueo)
                {
                    JsonObject vCliente = Cliente(pRegistro.IdPersona);
                    if (vCliente == null)
                        return Datos.Resultado(false, $"No existe el cliente con CI {pRegistro.IdPersona}");
                    if (pDatos.Lista("usuarios").Any(u => Texto(u, "IdPersona") == pRegistro.IdPersona))
                        return Datos.Resultado(false, $"El cliente {pRegistro.IdPersona} ya tiene una cuenta de usuario");
                    if (pRegistro.Tipo == "EMAIL" && !TieneDato(vCliente, "CorreosElectronicos", "CorreoElectronico", pRegistro.Dato))
                        return Datos.Resultado(false, "El correo electrónico no está registrado como válido para el cliente");
                    if (pRegistro.Tipo == "SMS" && !TieneDato(vCliente, "TelefonosCelulares", "TelefonoCelular", pRegistro.Dato))
                        return Datos.Resultado(false, "El número de celular no está registrado como válido para el cliente");
                    if (pRegistro.Tipo != "EMAIL" && pRegistro.Tipo != "SMS")
                        return Datos.Resultado(false, $"Tipo de registro no válido: {pRegistro.Tipo}");

                    // Por SMS la contrasena llega al verificar el codigo; por correo se envia una.
                    string vContrasena = pRegistro.Tipo == "EMAIL" ? NuevaContrasena() : null;
                    pDatos.Lista("usuarios").Add(new JsonObject
                    {
                        ["IdUsuario"] = pRegistro.IdPersona + Texto(vCliente, "Extension"),
                        ["IdPersona"] = pRegistro.IdPersona,
                        ["Email"] = pRegistro.Tipo == "EMAIL" ? pRegistro.Dato : null,
                        ["TipoLogin"] = pRegistro.Tipo,
                        ["Contrasena"] = vContrasena
                    });
                    if (vContrasena != null)
                        Console.WriteLine($"[CORREO a {pRegistro.Dato}] Su cuenta fue activada. Usuario: {pRegistro.IdPersona} Contraseña: {vContrasena}");
                    return Datos.Resultado(true, "Usuario registrado correctamente");
                }
            });

            pApp.MapPost("/api/usuarios/password", (Ingreso pCambio) =>
            {
                lock (pDatos.Bloqueo)
                {
                    JsonObject vUsuario = Usuario(pCambio.Usuario);
                    if (vUsuario == null)
                        return Datos.Resultado(false, $"No existe una cuenta de usuario para {pCambio.Usuario}");
                    vUsuario["Contrasena"] = pCambio.Password;
                    return Datos.Resultado(true, "Contraseña actualizada correctamente");
                }
            });

            pApp.MapPost("/api/usuarios/olvide", (Olvido pOlvido) =>
            {
                lock (pDatos.Bloqueo)
                {
                    JsonObject vUsuario = Usuario(pOlvido.Usuario);
                    if (vUsuario == null)
                        return Datos.Resultado(false, $"No existe una cuenta de usuario para {pOlvido.Usuario}");
                    if (string.IsNullOrEmpty(Texto(vUsuario, "Email")))
                        return Datos.Resultado(false, "La cuenta no tiene un correo electrónico registrado, ingrese mediante la opción SOLICITAR ACCESO POR SMS");
                    string vContrasena = NuevaContrasena();
                    vUsuario["Contrasena"] = vContrasena;
                    Console.WriteLine($"[CORREO a {Texto(vUsuario, "Email")}] Su nueva contraseña para el usuario {Texto(vUsuario, "IdPersona")} es: {vContrasena}");
                    return Datos.Resultado(true, $"Se envió una nueva contraseña al correo electrónico {Texto(vUsuario, "Email")}");
                }
            });

            pApp.MapPost("/api/dispositivos", (Dispositivo pDispositivo) =>
            {
                lock (pDatos.Bloqueo)
                {
                    if (!pDatos.Lista("clientes").Any(c => Texto(c, "IdPersona") + Texto(c, "Extension") == pDispositivo.IdUsuario))
                        return Datos.Resultado(false, $"No existe el usuario {pDispositivo.IdUsuario}");
                    if (string.IsNullOrEmpty(pDispositivo.IdDispositivo))
                        return Datos.Resultado(false, "Debe indicar el identificador del dispositivo");
                    vDispositivos[pDispositivo.IdDispositivo] = pDispositivo;
                    return Datos.Resultado(true, "Dispositivo registrado");
                }
            });
            #endregion

            #region Codigos de acceso por SMS
            IResult EmitirCodigo(SolicitudCodigo pSolicitud, bool pRenovar)
            {
                lock (pDatos.Bloqueo)
                {
                    JsonObject vCliente = Cliente(pSolicitud.IdPersona);
                    if (vCliente == null || !pDatos.Lista("usuarios").Any(u => Texto(u, "IdPersona") == pSolicitud.IdPersona))
                        return Datos.Resultado(false, $"El cliente {pSolicitud.IdPersona} no tiene una cuenta de usuario");
                    if (pSolicitud.Tipo != "CREACION" && pSolicitud.Tipo != "INGRESO")
                        return Datos.Resultado(false, $"Tipo de código no válido: {pSolicitud.Tipo}");
                    if (!TieneDato(vCliente, "TelefonosCelulares", "TelefonoCelular", pSolicitud.Celular))
                        return Datos.Resultado(false, "El número de celular no está registrado como válido para el cliente");
                    var vPendientes = vCodigos.Where(c => c.IdPersona == pSolicitud.IdPersona && !c.Usado).ToList();
                    if (pRenovar && vPendientes.Count == 0)
                        return Datos.Resultado(false, "No existe un código pendiente para renovar, solicite uno nuevo");
                    vPendientes.ForEach(c => c.Usado = true);

                    var vCodigo = new Codigo { IdClave = ++vUltimaClave, IdPersona = pSolicitud.IdPersona, Valor = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6") };
                    vCodigos.Add(vCodigo);
                    Console.WriteLine($"[SMS a {pSolicitud.Celular}] {pSolicitud.Empresa}: su código de verificación es {vCodigo.Valor}");
                    return Datos.Resultado(true, "Código enviado", new JsonObject { ["IdClaveAcceso"] = vCodigo.IdClave });
                }
            }

            pApp.MapPost("/api/codigos/solicitar", (SolicitudCodigo pSolicitud) => EmitirCodigo(pSolicitud, false));
            pApp.MapPost("/api/codigos/renovar", (SolicitudCodigo pSolicitud) => EmitirCodigo(pSolicitud, true));

            pApp.MapPost("/api/codigos/verificar", (Verificacion pVerificacion) =>
            {
                lock (pDatos.Bloqueo)
                {
                    Codigo vCodigo = vCodigos.FirstOrDefault(c => c.IdClave == pVerificacion.IdClave && !c.Usado);
                    if (vCodigo == null)
                        return Datos.Resultado(false, "El código de verificación expiró o ya fue utilizado, solicite uno nuevo");
                    if (vCodigo.Valor != pVerificacion.Codigo?.Trim())
                        return Datos.Resultado(false, "El código de verificación es incorrecto");
                    vCodigo.Usado = true;
                    return Datos.Resultado(true, "Código verificado", new JsonObject { ["Token"] = NuevoToken() });
                }
            });
            #endregion

            #region Extensiones de CI
            pApp.MapGet("/api/extensiones", () =>
            {
                lock (pDatos.Bloqueo)
                    return Results.Json(new JsonObject { ["Result"] = new JsonObject { ["Lista"] = pDatos.Lista("extensiones").DeepClone() } });
            });

            // Sin cedula devuelve la extension pedida (por codigo o sigla); con cedula, la del
            // cliente si es la pedida, o un objeto vacio si no lo es.
            pApp.MapGet("/api/extensiones/validar", (string extension, string cedula) =>
            {
                lock (pDatos.Bloqueo)
                {
                    JsonNode vExtension = pDatos.Lista("extensiones").FirstOrDefault(e => e["CodExtension"].ToString() == extension
                        || string.Equals(Texto(e, "Sigla"), extension, StringComparison.OrdinalIgnoreCase));
                    if (!string.IsNullOrEmpty(cedula))
                    {
                        JsonObject vCliente = Cliente(cedula);
                        if (vCliente == null)
                            return Results.NotFound(new JsonObject { ["Result"] = new JsonObject { ["ObjetoExtension"] = new JsonObject() } });
                        if (vExtension != null && Texto(vExtension, "Sigla") != Texto(vCliente, "Extension"))
                            vExtension = null;
                    }
                    return Results.Json(new JsonObject { ["Result"] = new JsonObject { ["ObjetoExtension"] = vExtension?.DeepClone() ?? new JsonObject() } });
                }
            });
            #endregion
        }

        private static string Texto(JsonNode pNodo, string pCampo) => pNodo?[pCampo]?.GetValue<string>();
    }
}
