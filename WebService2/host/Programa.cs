// The start program: does what the Android head (WebService2.Droid) does and no more. It
// starts Forms on the stand-in phone (stubs/Device), registers the platform's
// IAppVersionAndBuild, creates the App on the main thread and starts it; then it shows the
// current page as text and reads commands (tap N, type N text, pick N index, toggle N, tab N,
// back, menu, yes, no, quit; an empty line shows the screen again) from standard input.
using System;
using System.Reflection;
using WebService2.DependencyServices;
using WebService2.Dispositivo;
using Xamarin.Forms;

namespace WebService2.Host
{
    /// <summary>The platform's IAppVersionAndBuild: the version of the WebService2 assembly.</summary>
    public sealed class VersionApp : IAppVersionAndBuild
    {
        public string GetVersionNumber()
        {
            var ensamblado = typeof(App).Assembly;
            var version = ensamblado.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                ?? ensamblado.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version
                ?? ensamblado.GetName().Version?.ToString();
            var mas = version?.IndexOf('+') ?? -1;
            return mas > 0 ? version.Substring(0, mas) : version;
        }
    }

    public static class Programa
    {
        private static bool registrado;

        /// <summary>Starts the phone and the app as the Android head does: Forms, the platform
        /// services, a new App on the main thread, then SendStart. Can be called again (a new App).</summary>
        public static App IniciarApp()
        {
            DispositivoTexto.Iniciar();
            return DispositivoTexto.EnHiloPrincipal(() =>
            {
                if (!registrado) DependencyService.Register<IAppVersionAndBuild, VersionApp>();
                registrado = true;
                var app = new App();
                app.SendStart();
                return app;
            });
        }

        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var salir = false;
            var ocupado = false;
            DispositivoTexto.Salir += () => { salir = true; if (!ocupado) Environment.Exit(0); };
            DispositivoTexto.AlertaMostrada += _ => { if (!ocupado) Console.Write("\n" + DispositivoTexto.Pantalla()); };
            IniciarApp();
            DispositivoTexto.EsperarCalma();
            Console.Write("\n" + DispositivoTexto.Pantalla());
            string linea;
            while (!salir && (linea = Console.ReadLine()) != null)
            {
                ocupado = true;
                var respuesta = DispositivoTexto.Ejecutar(linea);
                if (respuesta.Length > 0) Console.WriteLine(respuesta);
                if (salir) break;
                DispositivoTexto.EsperarCalma();
                ocupado = false;
                Console.Write("\n" + DispositivoTexto.Pantalla());
            }
            return 0;
        }
    }
}
