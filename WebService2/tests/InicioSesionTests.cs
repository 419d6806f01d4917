// Start and menu, home, the sign-in pages (ID card, user, contract, SMS code), account activation,
// forgotten password, profile and password change, and each sign-in page when the CRM gives no
// answer, through the real App on the stand-in device against the CRM stand-in, and the ID-card
// extensions of AutenticacionService. Tests that change accounts or need a failing CRM use a CRM
// stand-in of their own (fresh seed data); the SMS codes are read from what the stand-in prints.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using WebService2.Services.Autorizacion;
using WebService2.ViewModel;
using WebService2.Views.AdministracionCliente;
using WebService2.Views.Autorizacion;
using Xunit;

namespace WebService2.Tests
{
    /// <summary>
    /// Tests that create or change accounts use a private CRM server, which Dispose shuts down
    /// after each test; the others share the CRM started by Entorno.
    /// </summary>
    public class InicioSesionTests : IDisposable
    {
        /// <summary>
        /// Stays null in tests on the shared CRM, which the null-conditional in Dispose skips.
        /// </summary>
        private WebApplication crmPropio;

        public InicioSesionTests()
        {
            Entorno.Iniciar();
        }

        /// <summary>
        /// Disposal blocks until the server has stopped, so the next test never finds it still
        /// running.
        /// </summary>
        public void Dispose() => crmPropio?.DisposeAsync().AsTask().GetAwaiter().GetResult();

        #region Ayudas
        /// <summary>
        /// Read anew on each use instead of being kept in a field.
        /// </summary>
        private static MainViewModel Main => MainViewModel.GetInstance();

        /// <summary>A new App talking to a CRM stand-in of this test only.</summary>
        private void AppConCrmPropio(string pUsuario = null)
        {
            // Per Entorno, only the App created inside the callback talks to this private server;
            // CRM_URL points back to the shared one afterwards.
            crmPropio = Entorno.ConCrmPropio(() => Entorno.NuevaApp(pUsuario));
        }

        /// <summary>The device command on the (pVez-th) enabled element whose line holds the text.</summary>
        private static void Orden(string pOrden, string pTexto, string pResto = "", int pVez = 0)
        {
            // The pattern takes each "[n] text" line; pVez skips earlier matches, so pVez 1 picks
            // the second enabled field with that text, e.g. the repeated password box.
            string vNumero = null;
            Entorno.Esperar(() => (vNumero = Regex.Matches(Entorno.Pantalla(), @"\[(\d+)\] ([^\n]*)")
                .Where(m => m.Groups[2].Value.Contains(pTexto) && !m.Groups[2].Value.Contains("(desactivado)"))
                .Skip(pVez).Select(m => m.Groups[1].Value).FirstOrDefault()) != null);
            // The wait above guarantees vNumero is not null here; the test expects an empty answer
            // from the command.
            Assert.Equal("", Entorno.Ejecutar($"{pOrden} {vNumero} {pResto}".Trim()));
        }

        private static void Tocar(string pTexto) => Orden("tap", pTexto);

        private static void Ver(params string[] pTextos)
            => Entorno.Esperar(() => { string vPantalla = Entorno.Pantalla(); return pTextos.All(vPantalla.Contains); });

        private static void En<TPagina>() => Entorno.Esperar(() => Entorno.PaginaActual is TPagina);

        /// <summary>Runs the action and waits for an alert that holds the text.</summary>
        private static void Aviso(string pTexto, Action pAccion)
        {
            int vAntes = Entorno.Alertas.Count;
            pAccion();
            Entorno.Esperar(() => Entorno.Alertas.Skip(vAntes).Any(a => a.Contains(pTexto)));
        }

        private static void Ejecutar(Func<System.Windows.Input.ICommand> pComando)
            => Entorno.EnHilo(() => pComando().Execute(null));

        private static void Fecha(int pDia, int pMes, int pAnio)
        {
            // Pickers are indexed from zero: day 15 is index 14, month 5 index 4, and years count
            // from 1910, so 1980 is index 70.
            Orden("pick", "lista: DIA", (pDia - 1).ToString());
            Orden("pick", "lista: NOMBRE MES", (pMes - 1).ToString());
            Orden("pick", "lista: AÑO", (pAnio - 1910).ToString());
        }

        /// <summary>Home, not signed in: the contracts button opens LoginView.</summary>
        private static void AlIngreso()
        {
            // Without a saved user the contracts button stops at LoginView.
            Tocar("VerContratoCommand");
            En<LoginView>();
        }

        private static void AlIngresoConUsuario()
        {
            AlIngreso();
            Tocar("botón: Acceso con usuario");
            En<LoginUsuarioView>();
        }
        #endregion

        #region Pruebas
        [Fact]
        public void MenuAbreCadaOpcionCierraseYCerrarSesionLoRehace()
        {
            Entorno.NuevaApp("1234567");
            // Each signed-in menu title is paired with the page type it must open.
            var vDestinos = new (string, Type)[] { ("MI PERFIL", typeof(PerfilView)), ("PAGOS ON-LINE", typeof(ContratoView)),
                ("CANALES DE PAGO", typeof(CiudadEntidadPagoView)), ("OBITUARIOS", typeof(CiudadObituarioView)),
                ("INHUMADOS", typeof(InhumadoView)), ("CAMPAÑAS", typeof(ListaPromocionView)) };
            foreach (var (vTitulo, vTipo) in vDestinos)
            {
                Entorno.Ejecutar("menu");
                Ver("Usuario: 1234567");
                Tocar("- " + vTitulo);
                // The menu must also be closed, not only the page opened.
                Entorno.Esperar(() => vTipo.IsInstanceOfType(Entorno.PaginaActual) && !App.Master.IsPresented);
                Entorno.Ejecutar("back");
                En<InicioView>();
            }
            Entorno.Ejecutar("menu");
            Tocar("- REALIZAR CONSULTA");
            // This entry opens a web address in place of a page.
            Entorno.Esperar(() => Entorno.Urls.Contains("https://empresa.example/") && !App.Master.IsPresented);

            Entorno.Ejecutar("menu");
            Tocar("- CERRAR SESION");
            // Signing out rebuilds the menu without the profile entry and clears the saved user as
            // well as the one in memory.
            Entorno.Ejecutar("menu");
            Ver("- CAMPAÑAS");
            Assert.DoesNotContain("MI PERFIL", Entorno.Pantalla());
            Assert.True(string.IsNullOrEmpty(Main.Usuario) && Helpers.Settings.Usuario == "");
        }

        [Fact]
        public void InicioAbreSusOpcionesYLasQuePidenSesionPasanPorElIngresoConSuVista()
        {
            Entorno.NuevaApp();
            // Outside production a button shows the CRM address the app talks to.
            Ver("botón: AMBIENTE DE PRUEBAS: " + Entorno.UrlCrm);
            // These two options open their pages without a sign-in.
            foreach (var (vBoton, vTipo) in new[] { ("BuscarEntidadesCommand", typeof(EntidadPagoView)), ("ObituarioCiudadCommand", typeof(CiudadObituarioView)) })
            {
                Tocar(vBoton);
                Entorno.Esperar(() => vTipo.IsInstanceOfType(Entorno.PaginaActual));
                Entorno.Ejecutar("back");
            }
            Tocar("ConsultaCommand");
            Entorno.Esperar(() => Entorno.Urls.Contains("https://empresa.example/"));
            // Options that need a session go to LoginView, whose Vista records where the sign-in
            // should lead.
            foreach (var (vBoton, vVista) in new[] { ("VerContratoCommand", "CONTRATOS"), ("(barra) Logo", "PERFIL"),
                ("BuscarPromocionCommand", "PROMOCIONES"), ("BuscarInhumadosCommand", "INHUMADOS") })
            {
                En<InicioView>();
                Tocar(vBoton);
                Entorno.Esperar(() => Entorno.PaginaActual is LoginView && Main.Login.Vista == vVista);
                // The last option stays on LoginView so that the sign-in below continues from it.
                if (vVista != "INHUMADOS")
                    Entorno.Ejecutar("back");
            }
            // Signed in, the last one lands on its page.
            Orden("type", "(Ej. 12345678)", "1234567");
            Fecha(15, 5, 1980);
            Tocar("botón: Iniciar sesión");
            // After signing in the recorded Vista opens the buried-person page, not the contracts
            // list.
            En<InhumadoView>();
        }

        [Fact]
        public void ElAmbienteDeProduccionNoSeMuestra()
        {
            // The variable is restored in finally even if the App fails to start, so other tests
            // keep the shared CRM.
            Environment.SetEnvironmentVariable("CRM_URL", "https://crm.empresa.example/");
            try { Entorno.NuevaApp(); }
            finally { Environment.SetEnvironmentVariable("CRM_URL", Entorno.UrlCrm); }
            Ver("VerContratoCommand");
            Assert.DoesNotContain("AMBIENTE", Entorno.Pantalla());
        }

        [Fact]
        public void IngresoConCedulaYFechaRecordadoTrasReiniciar()
        {
            Entorno.NuevaApp();
            AlIngreso();
            Orden("type", "(Ej. 12345678)", "1234567");
            // Without a picked date the birth date does not match.
            Aviso("La fecha de nacimiento no coincide", () => Tocar("botón: Iniciar sesión"));
            Fecha(15, 5, 1980);
            // Switching this on is what keeps the user saved after the sign-in.
            Orden("toggle", "interruptor: no");
            Tocar("botón: Iniciar sesión");
            En<ContratoView>();
            Assert.Equal("1234567", Helpers.Settings.Usuario);

            // A restarted App reads the saved user, so its menu opens signed in with no new
            // sign-in.
            Host.Programa.IniciarApp();
            Entorno.Ejecutar("menu");
            Ver("Usuario: 1234567", "- CERRAR SESION");
        }

        [Fact]
        public void BotonesDelIngresoAbrenSusPaginas()
        {
            Entorno.NuevaApp();
            AlIngreso();
            Tocar("botón: Acceso por contrato");
            En<InicioContratoView>();
            Entorno.Ejecutar("back");
            Tocar("botón: Acceso con usuario");
            Entorno.Esperar(() => Entorno.PaginaActual is LoginUsuarioView && Main.LoginUsuario.Vista == "CONTRATOS");
            Entorno.Ejecutar("back");
            // LoginView has no buttons for these three; its view model's commands open them.
            Ejecutar(() => Main.Login.OlvidePasswordCommand);
            En<OlvidePasswordView>();
            Entorno.Ejecutar("back");
            Ejecutar(() => Main.Login.ActivarCuentaCommand);
            // Account activation opens the registration page with e-mail selected and its switch
            // enabled.
            Entorno.Esperar(() => Entorno.PaginaActual is RegistroView && Main.Registro.SelectedEmail && Main.Registro.IsEnabledSwitch);
            Entorno.Ejecutar("back");
            Ejecutar(() => Main.Login.SolicitarSmsCommand);
            // The SMS command opens the same registration page with a different title and SMS
            // selected.
            Entorno.Esperar(() => Entorno.PaginaActual is RegistroView { Title: "Acceso SMS" } && Main.Registro.SelectedSms);
            Ver("botón: Solicitar código");
        }

        [Fact]
        public void IngresoConUsuarioYContrasenaLlevaALaVista()
        {
            Entorno.NuevaApp();
            AlIngresoConUsuario();
            // The user is typed with a lowercase extension; the signed-in user is the bare number.
            Orden("type", "(Ej: 8965478LP)", "1234567lp");
            Orden("type", "(Contraseña)", "Clave123");
            Tocar("botón: Iniciar sesión");
            En<ContratoView>();
            Assert.Equal("1234567", Main.Usuario);
        }

        [Fact]
        public void IngresoConUsuarioAvisaVaciosCuentaInactivaYContrasenaErrada()
        {
            Entorno.NuevaApp();
            AlIngresoConUsuario();
            Aviso("Debe ingresar su número de carnet", () => Tocar("botón: Iniciar sesión"));
            Orden("type", "(Ej: 8965478LP)", "1234567");
            Aviso("Debe ingresar su contraseña", () => Tocar("botón: Iniciar sesión"));
            Orden("type", "(Contraseña)", "Mala1234");
            Aviso("Usuario o contraseña incorrectos", () => Tocar("botón: Iniciar sesión"));
            Orden("type", "(Ej: 8965478LP)", "7654321");
            // A valid ID number with no active account gets its own alert and stays on the page
            // unsigned.
            Aviso("No se tiene una cuenta activa para el usuario 7654321", () => Tocar("botón: Iniciar sesión"));
            Assert.IsType<LoginUsuarioView>(Entorno.PaginaActual);
            Assert.True(string.IsNullOrEmpty(Main.Usuario));
        }

        [Fact]
        public void AccesoPorContratoConVariosTitularesPideElTitularYSuFecha()
        {
            Entorno.NuevaApp();
            AlIngreso();
            Tocar("botón: Acceso por contrato");
            En<InicioContratoView>();
            // The entry takes digits only: the number of contract 100005.
            Orden("type", "(Número de contrato)", "100005");
            Aviso("Seleccione su nombre", () => Tocar("botón: Buscar contrato"));
            Ver("0) JUAN PEREZ GOMEZ - 1234567 | 1) MARIA LOPEZ ROJAS - 7654321");
            Aviso("Debe seleccionar su nombre", () => Tocar("botón: Ingresar"));
            // Picking the holder shows the alert asking for the date, so the pick is wrapped in
            // Aviso.
            Aviso("Debe ingresar su fecha de nacimiento", () => Orden("pick", "lista: Nombre y Documento", "1"));
            Fecha(2, 11, 1975);
            Tocar("botón: Ingresar");
            En<ContratoView>();
            // Index 1 is the second holder, whose number becomes the user.
            Assert.Equal("7654321", Main.Usuario);
        }

        [Fact]
        public void AccesoPorContratoUnicoTitularDesconocidoYFechaErrada()
        {
            Entorno.NuevaApp();
            AlIngreso();
            Tocar("botón: Acceso por contrato");
            Aviso("Debe registrar su número de contrato", () => Tocar("botón: Buscar contrato"));
            Orden("type", "(Número de contrato)", "9999");
            Aviso("No se encontro ningún contrato con el número 9999", () => Tocar("botón: Buscar contrato"));
            Orden("type", "(Número de contrato)", "100001");
            Tocar("botón: Buscar contrato");
            // A contract with a single holder selects that holder without asking.
            Entorno.Esperar(() => Main.InicioContrato.TitularSelecionado?.IdPersona == "1234567");
            Aviso("La fecha de nacimiento no coincide", () => Tocar("botón: Ingresar"));
            Assert.IsType<InicioContratoView>(Entorno.PaginaActual);
        }

        [Fact]
        public void ActivarCuentaPorCorreoRegistraYVuelve()
        {
            // Activation registers an account, so a private CRM keeps the shared seed data
            // unchanged.
            AppConCrmPropio();
            AlIngresoConUsuario();
            Tocar("botón: Activar cuenta");
            En<RegistroView>();
            Orden("type", "(Número CI...)", "7654321");
            Orden("pick", "lista: Extensión", "4");
            Ver("MARIA", "1) viejo@correo");
            Orden("pick", "lista: Cuenta de Correo", "0");
            Aviso("Se ha solicitado el registro de usuario con éxito", () => Tocar("botón: Activar cuenta"));
            En<LoginUsuarioView>();
            // The new account signs in by e-mail.
            Assert.Equal("EMAIL", App.ManagerCrm.GetObtenerUsuarioAsyn("7654321").Result.Single().TipoLogin);
            Assert.DoesNotContain(Entorno.Alertas, a => a.Contains("no tenemos registrado su correo"));
        }

        [Fact]
        public void ActivarCuentaAvisaSinNumeroSinExtensionSinCorreoCorreoInvalidoYClienteSinCorreos()
        {
            Entorno.NuevaApp();
            AlIngresoConUsuario();
            Tocar("botón: Activar cuenta");
            En<RegistroView>();
            Aviso("Debe registrar su número de carnet", () => Tocar("botón: Activar cuenta"));
            Orden("type", "(Número CI...)", "7654321");
            Aviso("Debe seleccionar la extensión de su CI", () => Tocar("botón: Activar cuenta"));
            Orden("pick", "lista: Extensión", "4");
            Ver("1) viejo@correo");
            Aviso("Debe seleccionar un correo electrónico", () => Tocar("botón: Activar cuenta"));
            Orden("pick", "lista: Cuenta de Correo", "1");
            // Index 1 is an address the CRM rejects as invalid data.
            Aviso("No se cuenta con los datos válidos", () => Tocar("botón: Activar cuenta"));
            Orden("type", "(Número CI...)", "5555555");
            // This customer has no e-mail on file, and picking the extension shows the alert at
            // once.
            Aviso("no tenemos registrado su correo", () => Orden("pick", "lista: Extensión", "3"));
            Assert.IsType<RegistroView>(Entorno.PaginaActual);
        }

        [Fact]
        public void AccesoPorSmsPideReenviaYConfirmaElCodigo()
        {
            AppConCrmPropio();
            TextWriter vConsola = Console.Out;
            var vSalida = new StringWriter();
            // Console output goes to a synchronized writer, since it can be written from threads
            // other than the test's, and the SMS codes are read from it.
            Console.SetOut(TextWriter.Synchronized(vSalida));
            // Always the last printed code, so after the resend it returns the newer one.
            Func<string> vCodigo = () => Regex.Matches(vSalida.ToString(), @"código de verificación es (\d+)").Last().Groups[1].Value;
            try
            {
                AlIngreso();
                Ejecutar(() => Main.Login.SolicitarSmsCommand);
                En<RegistroView>();
                Orden("type", "(Número CI...)", "5555555");
                Orden("pick", "lista: Extensión", "3");
                Ver("CARLOS");
                Orden("pick", "lista: Teléfono celular", "0");
                Aviso("Se ha enviado un SMS al número 72223333", () => Tocar("botón: Solicitar código"));
                En<ConfirmarSmsView>();
                string vPrimero = vCodigo();
                Aviso("Se ha enviado un SMS", () => Tocar("botón: Solicitar reenvio de código"));
                Entorno.Esperar(() => Main.ConfirmarSms.IsEnabled);
                // The first code no longer works once a new one has been sent.
                Orden("type", "campo:", vPrimero);
                Aviso("El código de verificación es incorrecto", () => Tocar("botón: Confirmar"));
                Orden("type", "campo:", vCodigo());
                Aviso("Se sugiere cambiar la contraseña para el Usuario 5555555", () => Tocar("botón: Confirmar"));
                En<InicioView>();
                Assert.Equal("5555555", Helpers.Settings.Usuario);
                // The last code also serves as a password for the new account.
                Assert.True(App.ManagerCrm.GetIngresar("5555555", vCodigo()).Result.EsValido);
            }
            finally { Console.SetOut(vConsola); }
        }

        [Fact]
        public void OlvidePasswordAvisaVacioCuentaSmsYRestablece()
        {
            AppConCrmPropio();
            AlIngresoConUsuario();
            Tocar("botón: Olvide mi contraseña");
            En<OlvidePasswordView>();
            Aviso("Debe ingresar su número de carnet", () => Tocar("botón: Cambiar contraseña"));
            Orden("type", "(Ingrese su número de carnet...)", "5555555");
            // An account created by phone number cannot reset its password here.
            Aviso("Se creó la cuenta con un número de celular", () => Tocar("botón: Cambiar contraseña"));
            Orden("type", "(Ingrese su número de carnet...)", "7654321");
            Aviso("No se tiene una cuenta activa para el usuario 7654321", () => Tocar("botón: Cambiar contraseña"));
            Entorno.Esperar(() => Main.OlvidePassword.IsEnabled);
            Assert.IsType<OlvidePasswordView>(Entorno.PaginaActual);
            // The ID number is typed with its extension and is still accepted.
            Orden("type", "(Ingrese su número de carnet...)", "1234567LP");
            Aviso("Se envió una nueva contraseña al correo electrónico juan.perez@correo.example", () => Tocar("botón: Cambiar contraseña"));
            En<LoginUsuarioView>();
            // After the reset the old password no longer signs in.
            Assert.False(App.ManagerCrm.GetIngresar("1234567", "Clave123").Result.EsValido);
        }

        [Fact]
        public void SinRespuestaDelCrmLasPaginasDeIngresoAvisanYSeReactivan()
        {
            // These three routes answer 503, so each sign-in page meets an unanswering CRM.
            crmPropio = Entorno.ConCrmPropio(() => Entorno.NuevaApp(), "/api/autenticacion/ingresar",
                "/api/titulares/contrato/100001", "/api/usuarios/olvide");
            AlIngreso();
            Orden("type", "(Ej. 12345678)", "1234567");
            Fecha(15, 5, 1980);
            Aviso("No se pudo iniciar sesión", () => Tocar("botón: Iniciar sesión"));

            Tocar("botón: Acceso por contrato");
            En<InicioContratoView>();
            Orden("type", "(Número de contrato)", "100001");
            Aviso("No se encontro ningún contrato con el número 100001", () => Tocar("botón: Buscar contrato"));
            // A failed search keeps the holder section hidden.
            Assert.False(Main.InicioContrato.IsVisible);
            Orden("type", "(Número de contrato)", "100005");
            // The holder lookup for 100005 is not among the failing routes, so it still answers.
            Aviso("Seleccione su nombre", () => Tocar("botón: Buscar contrato"));
            Orden("pick", "lista: Nombre y Documento", "1");
            Fecha(2, 11, 1975);
            Aviso("No se pudo iniciar sesión", () => Tocar("botón: Ingresar"));

            Entorno.Ejecutar("back");
            Tocar("botón: Acceso con usuario");
            Orden("type", "(Ej: 8965478LP)", "1234567lp");
            Orden("type", "(Contraseña)", "Clave123");
            Aviso("No se pudo iniciar sesión", () => Tocar("botón: Iniciar sesión"));
            // After the failure the page enables its button again.
            Entorno.Esperar(() => Main.LoginUsuario.IsEnabled);
            Tocar("botón: Olvide mi contraseña");
            Orden("type", "(Ingrese su número de carnet...)", "1234567LP");
            Aviso("No se pudo restablecer la contraseña", () => Tocar("botón: Cambiar contraseña"));
            Entorno.Esperar(() => Main.OlvidePassword.IsEnabled);
        }

        [Fact]
        public void PerfilMuestraLosDatosGuardaElCorreoYAbreElCambioDeContrasena()
        {
            AppConCrmPropio("1234567");
            Entorno.Ejecutar("menu");
            Tocar("- MI PERFIL");
            Ver("PEREZ", "GOMEZ", "JUAN", "AV. ARCE 1020, SOPOCACHI", "70012345", "\"juan.perez@correo.example\"");
            // The e-mail field is disabled on the page; its view model's command saves it.
            Entorno.EnHilo(() => Main.Perfil.DatosCliente.CorreoElectronico = "juan.nuevo@correo");
            // An address without a full domain is refused.
            Aviso("Debe ingresar un correo valido", () => Ejecutar(() => Main.Perfil.GuardarEmailCommand));
            Entorno.EnHilo(() => Main.Perfil.DatosCliente.CorreoElectronico = "juan.nuevo@correo.example");
            Aviso("Se ha actualizado", () => Ejecutar(() => Main.Perfil.GuardarEmailCommand));
            // The saved address is read back from the CRM, not from the page.
            Assert.Equal("juan.nuevo@correo.example", App.ManagerCrm.GetObtenerDatosClienteAsyn("1234567").Result.CorreoElectronico);
            Tocar("botón: Modificar contraseña");
            En<CambiarPasswordView>();
            Ver("1234567");
        }

        [Fact]
        public void CambiarPasswordAvisaVaciaCortaYDistintaYCambiaLaContrasena()
        {
            AppConCrmPropio("1234567");
            Entorno.Ejecutar("menu");
            Tocar("- MI PERFIL");
            Tocar("botón: Modificar contraseña");
            En<CambiarPasswordView>();
            Aviso("Debe ingresar la nueva contraseña", () => Tocar("botón: Cambiar contraseña"));
            Orden("type", "campo:", "Corta12");
            // Only the first field holds a value, so the two do not match.
            Aviso("Las contraseñas no coinciden", () => Tocar("botón: Cambiar contraseña"));
            Orden("type", "campo:", "Corta1");
            Orden("type", "campo:", "Corta1", 1);
            // Six characters is below the minimum of seven.
            Aviso("al menos 7 caracteres", () => Tocar("botón: Cambiar contraseña"));
            Orden("type", "campo:", "NuevaClave1");
            Orden("type", "campo:", "NuevaClave1", 1);
            Aviso("Su contraseña fue actualizada correctamente", () => Tocar("botón: Cambiar contraseña"));
            // After the change the app goes back to the profile.
            En<PerfilView>();
            Assert.True(App.ManagerCrm.GetIngresar("1234567", "NuevaClave1").Result.EsValido);
        }

        [Fact]
        public async Task ExtensionesDeCedulaPorElServicioDeAutenticacion()
        {
            Entorno.NuevaApp();
            var vServicio = new AutenticacionService();
            var vLista = await vServicio.ObtenerListaExtension();
            // Extension code 2 is the one described as LA PAZ, with sigla LP.
            Assert.Contains(vLista, e => e.CodExtension == 2 && e.Descripcion == "LA PAZ");
            Assert.Equal("LP", (await vServicio.ValidarExtensionPorCedula("2", "1234567")).Sigla);
            // A wrong extension for the number, or an unknown number, comes back with code 0.
            Assert.Equal(0, (await vServicio.ValidarExtensionPorCedula("7", "1234567")).CodExtension);
            Assert.Equal(0, (await vServicio.ValidarExtensionPorCedula("2", "9999999")).CodExtension);
        }
        #endregion
    }
}
