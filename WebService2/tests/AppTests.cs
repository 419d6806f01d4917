// The app started as the host starts it, on the stand-in phone: the first screen and its menu,
// without and with a saved login.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using WebService2.Dispositivo;
using WebService2.Views.AdministracionCliente;
using Xamarin.Forms;
using Xunit;

// The app keeps static singletons (App.Navigator, MainViewModel): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebService2.Tests
{
    public class AppTests : IDisposable
    {
        /// <summary>After each test: no saved login for the tests that follow.</summary>
        public void Dispose() => Helpers.Settings.Usuario = "";

        private static readonly string[] MenuPublico =
            { "PAGOS ON-LINE", "CANALES DE PAGO", "OBITUARIOS", "INHUMADOS", "CAMPAÑAS", "REALIZAR CONSULTA" };

        private static App Iniciar(string usuarioGuardado) => Entorno.NuevaApp(usuarioGuardado);

        /// <summary>The titles of the rows of the list on the screen ("  [N] - TITLE").</summary>
        private static string[] Filas(string pantalla) =>
            Regex.Matches(pantalla, @"^\s+\[\d+\] - (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value.Trim()).ToArray();

        [Fact]
        public void AlIniciarMuestraMasterViewConInicioEnLaNavegacion()
        {
            var app = Iniciar("");
            var (maestro, detalle) = DispositivoTexto.EnHiloPrincipal(() =>
            {
                var master = app.MainPage as MasterView;
                var nav = master?.Detail as NavigationPage;
                return (master != null && App.Master == master && App.Navigator == nav, nav?.CurrentPage);
            });
            Assert.True(maestro);
            Assert.IsType<InicioView>(detalle);
            Assert.StartsWith("== MasterView > NavigationPage > InicioView ==", DispositivoTexto.Pantalla());
        }

        [Fact]
        public void SinSesionElMenuListaLasOpcionesPublicas()
        {
            Iniciar("");
            Assert.Equal("", DispositivoTexto.Ejecutar("menu"));
            var pantalla = DispositivoTexto.Pantalla();
            Assert.StartsWith("== MasterView > MenuView (menú) ==", pantalla);
            Assert.Equal(MenuPublico, Filas(pantalla));
        }

        [Fact]
        public void ConUsuarioGuardadoElMenuAgregaMiPerfilYCerrarSesion()
        {
            Iniciar("usuario.prueba");
            DispositivoTexto.Ejecutar("menu");
            var pantalla = DispositivoTexto.Pantalla();
            Assert.Contains("Usuario: usuario.prueba", pantalla);
            Assert.Equal(new[] { "MI PERFIL" }.Concat(MenuPublico).Concat(new[] { "CERRAR SESION" }), Filas(pantalla));
        }
    }
}
