// Issue 3 (sign-in, registration and customer parts of the CRM client) through RestServiceCrmManager
// against a CRM stand-in of its own (these tests change accounts, so each one starts from the seed
// data), and issue 5 job 11 (AutenticacionService) against the shared one. The codes and passwords
// the CRM would send by SMS or e-mail are read from what the stand-in prints.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using WebService2.Data.AdministracionCliente;
using WebService2.Model.AdministracionCliente;
using WebService2.Model.Comun;
using WebService2.Services.Autorizacion;
using Xunit;

namespace WebService2.Tests
{
    public class CrmAutenticacionTests : IAsyncLifetime
    {
        private Microsoft.AspNetCore.Builder.WebApplication servidor;
        private RestServiceCrmManager crm;

        public Task InitializeAsync()
        {
            servidor = Entorno.ConCrmPropio(() => crm = new RestServiceCrmManager(new RestServiceCrm()));
            return Task.CompletedTask;
        }

        public async Task DisposeAsync() => await servidor.DisposeAsync();

        /// <summary>Runs the call and returns its result with what the stand-in printed meanwhile.</summary>
        private static async Task<(T, string)> Enviado<T>(Func<Task<T>> pLlamada)
        {
            TextWriter vConsola = Console.Out;
            var vSalida = new StringWriter();
            Console.SetOut(vSalida);
            try { return (await pLlamada(), vSalida.ToString()); }
            finally { Console.SetOut(vConsola); }
        }

        private static string Ultimo(string pTexto, string pPatron) => Regex.Matches(pTexto, pPatron).Last().Groups[1].Value;

        private static void Rechazado(ResultadoModel pResultado, string pMensaje)
        {
            Assert.False(pResultado.EsValido);
            Assert.Contains(pMensaje, pResultado.MensajeResultado);
        }

        #region Ingreso
        [Fact]
        public async Task IngresoConCuentaDeServicioConCuentaDeUsuarioYConContrasenaErrada()
        {
            ResultadoModel vServicio = await crm.GetIngresar("PROD", "<password>");
            ResultadoModel vUsuario = await crm.GetIngresar("1234567", "Clave123");
            Assert.True(vServicio.EsValido && vUsuario.EsValido);
            Assert.NotEqual(vServicio.DatosAdicionales["Token"].ToString(), vUsuario.DatosAdicionales["Token"].ToString());

            ResultadoModel vErrado = await crm.GetIngresar("1234567", "Clave999");
            Assert.Equal("Usuario o contraseña incorrectos", vErrado.MensajeResultado);
            Rechazado(await crm.GetIngresar("PROD", "Clave123"), "incorrectos");
        }

        [Fact]
        public async Task TitularesPorCedulaYPorNumeroDeContrato()
        {
            var vPorCi = await crm.GetIngresarCI("1234567");
            Assert.Equal(new[] { "100001", "100002", "100005" }, vPorCi.Select(t => t.NumeroContrato));
            Assert.All(vPorCi, t => Assert.Equal(new DateTime(1980, 5, 15), t.FechaNacimiento));

            var vPorContrato = await crm.GetObtieneTitularesAsyn("100005");
            Assert.Equal(new[] { "JUAN PEREZ GOMEZ - 1234567", "MARIA LOPEZ ROJAS - 7654321" }, vPorContrato.Select(t => t.NombreCI));
            Assert.Empty(await crm.GetIngresarCI("9999999"));
            Assert.Empty(await crm.GetObtieneTitularesAsyn("XX-9999"));
        }
        #endregion

        #region Registro y codigos
        [Fact]
        public async Task ActivacionPorCorreoEnviaUnaContrasenaConLaQueSeIngresa()
        {
            UsuarioModel vSinCuenta = Assert.Single(await crm.GetObtenerUsuarioAsyn("7654321"));
            Assert.Equal("7654321", vSinCuenta.IdPersona);
            Assert.Null(vSinCuenta.TipoLogin);
            Assert.Empty(await crm.GetObtenerUsuarioAsyn("9999999"));

            Rechazado(await crm.GetRegistrarClienteAsyn("1234567", "juan.perez@correo.example", "EMAIL"), "ya tiene una cuenta");
            Rechazado(await crm.GetRegistrarClienteAsyn("7654321", "viejo@correo", "EMAIL"), "no está registrado como válido");

            var (vRegistro, vCorreo) = await Enviado(() => crm.GetRegistrarClienteAsyn("7654321", "maria.lopez@correo.example", "EMAIL"));
            Assert.True(vRegistro.EsValido);
            Assert.Contains("[CORREO a maria.lopez@correo.example]", vCorreo);
            UsuarioModel vCuenta = Assert.Single(await crm.GetObtenerUsuarioAsyn("7654321"));
            Assert.Equal(("7654321SC", "EMAIL"), (vCuenta.IdUsuario, vCuenta.TipoLogin));
            Assert.True((await crm.GetIngresar("7654321", Ultimo(vCorreo, @"Contraseña: (\S+)"))).EsValido);
        }

        [Fact]
        public async Task ActivacionPorSmsConCodigoErradoRenovadoYCorrecto()
        {
            Assert.True((await crm.GetRegistrarClienteAsyn("7654321", "71112222", "SMS")).EsValido);
            Assert.Equal("SMS", Assert.Single(await crm.GetObtenerUsuarioAsyn("7654321")).TipoLogin);
            Rechazado(await crm.GetRenovarCodigoAsyn("7654321", "CREACION", "71112222", "Misiones"), "No existe un código pendiente");

            var (vSolicitud, vSms) = await Enviado(() => crm.GetSolicitarCodigoAsyn("7654321", "CREACION", "71112222", "Misiones"));
            long vClave = Convert.ToInt64(vSolicitud.DatosAdicionales["IdClaveAcceso"]);
            string vCodigo = Ultimo(vSms, @"\[SMS a 71112222\].* (\d{6})");
            Rechazado(await crm.GetVerificarCodigoAsyn(vClave, vCodigo == "000000" ? "111111" : "000000"), "es incorrecto");

            var (vRenovacion, vSms2) = await Enviado(() => crm.GetRenovarCodigoAsyn("7654321", "CREACION", "71112222", "Misiones"));
            long vClave2 = Convert.ToInt64(vRenovacion.DatosAdicionales["IdClaveAcceso"]);
            string vCodigo2 = Ultimo(vSms2, @"\[SMS a 71112222\].* (\d{6})");
            Assert.NotEqual(vClave, vClave2);
            Rechazado(await crm.GetVerificarCodigoAsyn(vClave, vCodigo), "ya fue utilizado");

            ResultadoModel vVerificado = await crm.GetVerificarCodigoAsyn(vClave2, vCodigo2);
            Assert.True(vVerificado.EsValido && vVerificado.DatosAdicionales.ContainsKey("Token"));
            Rechazado(await crm.GetVerificarCodigoAsyn(vClave2, vCodigo2), "ya fue utilizado");
            Assert.True((await crm.GetCambiarPasswordAsyn("7654321", vCodigo2)).EsValido);
            Assert.True((await crm.GetIngresar("7654321", vCodigo2)).EsValido);
        }

        [Fact]
        public async Task CodigoSoloParaUnaCuentaYUnCelularValidosDelCliente()
        {
            Rechazado(await crm.GetSolicitarCodigoAsyn("7654321", "CREACION", "71112222", "Misiones"), "no tiene una cuenta");
            Rechazado(await crm.GetSolicitarCodigoAsyn("5555555", "INGRESO", "70012345", "Misiones"), "no está registrado como válido");
            Assert.True((await crm.GetSolicitarCodigoAsyn("5555555", "INGRESO", "72223333", "Misiones")).EsValido);
        }
        #endregion

        #region Datos del cliente
        [Fact]
        public async Task DatosDelClienteYCambioDeSuCorreo()
        {
            DatosClienteModel vMaria = await crm.GetObtenerDatosClienteAsyn("7654321");
            Assert.Equal(("MARIA", "LOPEZ", "maria.lopez@correo.example", "71112222"),
                (vMaria.NombreRazonSocial, vMaria.PrimerApellido, vMaria.CorreoElectronico, vMaria.TelefonoCelular));
            Assert.Equal(new[] { "maria.lopez@correo.example:1", "viejo@correo:0" },
                vMaria.CorreosElectronicos.Select(c => $"{c.CorreoElectronico}:{c.Correcto}"));
            Assert.Null(await crm.GetObtenerDatosClienteAsyn("9999999"));
            Assert.Null(await crm.GetObtenerDatosClienteAsyn(null));

            Assert.True((await crm.GetActualizarComunicacionAsyn("5555555", "EMAIL_1", "carlos@correo.example")).EsValido);
            DatosClienteModel vCarlos = await crm.GetObtenerDatosClienteAsyn("5555555");
            Assert.Equal("carlos@correo.example", vCarlos.CorreoElectronico);
            Assert.Equal(("5555555", 1), (vCarlos.CorreosElectronicos[0].IdPersona, vCarlos.CorreosElectronicos[0].Correcto));
            Rechazado(await crm.GetActualizarComunicacionAsyn("9999999", "EMAIL_1", "x@correo.example"), "No existe el cliente");
        }
        #endregion

        #region Contrasenas
        [Fact]
        public async Task OlvideLaContrasenaYCambioDeContrasena()
        {
            var (vOlvido, vCorreo) = await Enviado(() => crm.GetOlvidePassword("1234567"));
            Assert.Equal("Se envió una nueva contraseña al correo electrónico juan.perez@correo.example", vOlvido.MensajeResultado);
            Rechazado(await crm.GetIngresar("1234567", "Clave123"), "incorrectos");
            Assert.True((await crm.GetIngresar("1234567", Ultimo(vCorreo, @"\[CORREO a juan\.perez@correo\.example\].*: (\S+)"))).EsValido);
            Rechazado(await crm.GetOlvidePassword("5555555"), "SOLICITAR ACCESO POR SMS");
            Rechazado(await crm.GetOlvidePassword("9999999"), "No existe una cuenta");

            Assert.True((await crm.GetCambiarPasswordAsyn("1234567", "Nueva1234")).EsValido);
            Assert.True((await crm.GetIngresar("1234567", "Nueva1234")).EsValido);
            Rechazado(await crm.GetCambiarPasswordAsyn("9999999", "Nueva1234"), "No existe una cuenta");
        }
        #endregion

        #region Extensiones de cedula (AutenticacionService)
        [Fact]
        public async Task ExtensionesDeCedulaPorElServicioDeAutenticacion()
        {
            Entorno.NuevaApp();
            var vServicio = new AutenticacionService();
            var vLista = await vServicio.ObtenerListaExtension();
            Assert.Contains(vLista, e => e.CodExtension == 2 && e.Descripcion == "LA PAZ");
            Assert.Equal("LP", (await vServicio.ValidarExtensionPorCedula("2", "1234567")).Sigla);
            Assert.Equal(0, (await vServicio.ValidarExtensionPorCedula("7", "1234567")).CodExtension);
            Assert.Equal(0, (await vServicio.ValidarExtensionPorCedula("2", "9999999")).CodExtension);
        }
        #endregion
    }
}
