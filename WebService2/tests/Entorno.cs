using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CrmServer;
using Microsoft.AspNetCore.Builder;
using WebService2.Dispositivo;
using WebService2.Host;
using Xamarin.Forms;
using Xunit;

namespace WebService2.Tests
{
    /// <summary>
    /// Entrada comun de las pruebas: el CRM de prueba en un puerto libre de este equipo, un archivo
    /// de ajustes temporal y la App iniciada en el telefono de prueba como lo hace el programa.
    /// </summary>
    public static class Entorno
    {
        private static readonly object bloqueo = new object();
        private static bool iniciado;
        private static int alertasPrevias, urlsPrevias;

        public static string UrlCrm { get; private set; }

        public static void Iniciar()
        {
            lock (bloqueo)
            {
                if (iniciado) return;
                Environment.SetEnvironmentVariable("WEBSERVICE2_SETTINGS",
                    Path.Combine(Path.GetTempPath(), $"webservice2-pruebas-{Environment.ProcessId}.json"));
                var vEscucha = new TcpListener(IPAddress.Loopback, 0);
                vEscucha.Start();
                UrlCrm = $"http://127.0.0.1:{((IPEndPoint)vEscucha.LocalEndpoint).Port}";
                vEscucha.Stop();
                Environment.SetEnvironmentVariable("CRM_URL", UrlCrm);
                CrmServidor.Crear(UrlCrm).StartAsync().GetAwaiter().GetResult();
                DispositivoTexto.Iniciar();
                iniciado = true;
            }
        }

        /// <summary>Una App nueva, con o sin un inicio de sesion guardado.</summary>
        public static App NuevaApp(string usuarioGuardado = null)
        {
            Iniciar();
            Helpers.Settings.Usuario = usuarioGuardado ?? string.Empty;
            Helpers.Settings.Token = string.Empty;
            alertasPrevias = DispositivoTexto.Alertas.Count;
            urlsPrevias = DispositivoTexto.UrlsAbiertas.Count;
            App vApp = Programa.IniciarApp();
            DispositivoTexto.EsperarCalma();
            return vApp;
        }

        /// <summary>
        /// Un CRM de prueba solo para quien lo pide (las pruebas que cambian cuentas): lo que
        /// pCrear construye habla con el; luego CRM_URL vuelve al comun. Las rutas pRutasCaidas
        /// responden 503, como un CRM caido.
        /// </summary>
        public static WebApplication ConCrmPropio(Action pCrear, params string[] pRutasCaidas)
        {
            Iniciar();
            var vCrm = CrmServidor.Crear("http://127.0.0.1:0");
            vCrm.Use(async (c, siguiente) =>
            {
                if (pRutasCaidas.Contains(c.Request.Path.Value)) c.Response.StatusCode = 503;
                else await siguiente();
            });
            vCrm.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("CRM_URL", vCrm.Urls.First());
            try { pCrear(); }
            finally { Environment.SetEnvironmentVariable("CRM_URL", UrlCrm); }
            return vCrm;
        }

        public static void EnHilo(Action accion) => DispositivoTexto.EnHiloPrincipal(accion);
        public static T EnHilo<T>(Func<T> funcion) => DispositivoTexto.EnHiloPrincipal(funcion);

        public static void Esperar(Func<bool> condicion, int segundos = 15)
            => Assert.True(DispositivoTexto.EsperarA(condicion, segundos * 1000),
                "No se cumplio a tiempo. Pantalla:\n" + Pantalla() + "\nAlertas: " + string.Join(" | ", Alertas));

        /// <summary>Las alertas mostradas desde la ultima App nueva, "Titulo: mensaje".</summary>
        public static List<string> Alertas => DispositivoTexto.Alertas.Skip(alertasPrevias).ToList();
        public static List<string> Urls => DispositivoTexto.UrlsAbiertas.Skip(urlsPrevias).ToList();
        public static bool Responder(bool si) => DispositivoTexto.Responder(si);
        public static string Pantalla() => DispositivoTexto.Pantalla();
        public static string Ejecutar(string orden) => DispositivoTexto.Ejecutar(orden);
        public static Page PaginaActual => EnHilo(() => App.Navigator?.CurrentPage);
    }
}
