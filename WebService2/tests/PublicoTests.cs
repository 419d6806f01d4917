// Public queries: payment places, payment channels per city, obituaries by city (also in the root
// menu's body) and burial records, through the real App on the stand-in device against the CRM
// stand-in.
using System.Linq;
using System.Text.RegularExpressions;
using WebService2.Views.AdministracionCliente;
using Xunit;

namespace WebService2.Tests
{
    /// <summary>
    /// Tests open a fresh app, act on screen lines found by their text, and wait on the screen, the
    /// alerts, the current page or the list of opened URLs.
    /// </summary>
    public class PublicoTests
    {
        public PublicoTests()
        {
            // Runs before each test, since xUnit builds a new instance for every test.
            Entorno.Iniciar();
        }

        /// <summary>The number [N] of the first actionable line of the screen that holds the text (waits for it).</summary>
        private static string Numero(string pTexto)
        {
            // Waits for the first line that holds the text and has a "[N]" marker; unnumbered
            // lines are labels that cannot be acted on. Disabled lines are not skipped here.
            string vLinea = null;
            Entorno.Esperar(() => (vLinea = Entorno.Pantalla().Split('\n')
                .FirstOrDefault(l => l.Contains(pTexto) && Regex.IsMatch(l, @"\[\d+\]"))) != null);
            return Regex.Match(vLinea, @"\[(\d+)\]").Groups[1].Value;
        }

        /// <summary>
        /// Appends pResto whenever it is not null, so an empty string still gives "type N " and
        /// clears the field.
        /// </summary>
        private static void Hacer(string pOrden, string pTexto, string pResto = null)
            => Assert.Equal("", Entorno.Ejecutar(pOrden + " " + Numero(pTexto) + (pResto == null ? "" : " " + pResto)));

        /// <summary>
        /// Every text must appear in the same screen snapshot.
        /// </summary>
        private static void Ver(params string[] pTextos)
            => Entorno.Esperar(() => { string vPantalla = Entorno.Pantalla(); return pTextos.All(vPantalla.Contains); });

        /// <summary>Taps "Buscar" and waits for the warning it gives.</summary>
        private static void Aviso(string pTexto)
        {
            // Counts the alerts before tapping, then waits for a new one; the last alert is the
            // one checked.
            int vAntes = Entorno.Alertas.Count;
            Hacer("tap", "botón: Buscar");
            Entorno.Esperar(() => Entorno.Alertas.Count > vAntes);
            Assert.Contains("Advertencia: " + pTexto, Entorno.Alertas.Last());
        }

        private static void IrAInhumados()
        {
            Entorno.NuevaApp("1234567");
            Hacer("tap", "BuscarInhumadosCommand");
            // Polls until the burial search page is on top.
            Entorno.Esperar(() => Entorno.PaginaActual is InhumadoView);
        }

        [Fact]
        public void LugaresDePagoAgrupadosYFiltrados()
        {
            Entorno.NuevaApp();
            Hacer("tap", "BuscarEntidadesCommand");
            // Places are grouped under "# " headings, one per entity.
            Ver("# BANCO NACIONAL", "# BANCO DEL SUR", "# OFICINAS DE LA EMPRESA", "Agencia Central", "Oficina Valle Sereno");

            Hacer("type", "búsqueda:", "miraflores");
            // The filter only applies when the search field is tapped. The wait lets a
            // non-matching place disappear before the screen is read.
            Hacer("tap", "búsqueda:");
            Entorno.Esperar(() => !Entorno.Pantalla().Contains("Agencia Central"));
            string vPantalla = Entorno.Pantalla();
            Assert.Contains("# BANCO NACIONAL", vPantalla);
            Assert.Contains("Agencia Miraflores", vPantalla);
            Assert.DoesNotContain("# BANCO DEL SUR", vPantalla);

            // Un filtro vacio vuelve a mostrar todos los lugares.
            Hacer("type", "búsqueda:", "");
            Hacer("tap", "búsqueda:");
            Ver("# BANCO DEL SUR", "Agencia Central", "Oficina Valle Sereno");
        }

        [Fact]
        public void CanalesDePagoAbrenLaPaginaDeLaCiudad()
        {
            Entorno.NuevaApp();
            // The "menu" command opens the menu; an empty reply means success.
            Assert.Equal("", Entorno.Ejecutar("menu"));
            Hacer("tap", "CANALES DE PAGO");
            Entorno.Esperar(() => Entorno.PaginaActual is CiudadEntidadPagoView);
            Hacer("tap", "ENTIDAD CENTRO");
            // Opening the entity is seen only as its address added to Entorno.Urls.
            Entorno.Esperar(() => Entorno.Urls.Contains("https://pagos-centro.example/puntos-de-cobro"));
        }

        [Fact]
        public void ObituariosDeLaCiudadConCondolenciasYUbicacion()
        {
            Entorno.NuevaApp();
            Hacer("tap", "ObituarioCiudadCommand");
            Hacer("tap", "VALLE SERENO");
            Ver("MARIO SUAREZ VACA", "SALA CENTRAL", "18/03/2025");
            // Only the chosen city's obituaries are listed.
            Assert.DoesNotContain("ROSA CONDORI", Entorno.Pantalla());

            // El servicio de la ciudad 5 es del departamento 7: su pagina es la del sur.
            Hacer("tap", "MARIO SUAREZ VACA");
            // Waits for the condolence prompt; Responder(true) accepts it, and the page address is
            // then expected among the opened URLs.
            Entorno.Esperar(() => Entorno.Pantalla().Contains("ALERTA pendiente: Envio condolencias"));
            Entorno.Responder(true);
            Entorno.Esperar(() => Entorno.Urls.Contains("http://www.obituarios-sur.example/obituario_proc.php?Seleccion=9004"));

            // Switches to the second tab, which shows the burial details and the location button.
            Assert.Equal("", Entorno.Ejecutar("tab 2"));
            Ver("MARIO SUAREZ VACA", "SECTOR B", "19/03/2025");
            Hacer("tap", "botón: Ubicación");
            Entorno.Esperar(() => Entorno.Urls.Contains("https://mapas.example/valle-sereno/sector-b"));

            // The root menu's burial button shows the same list in its body.
            Entorno.EnHilo(() => Xamarin.Forms.Application.Current.MainPage = new MainPage());
            Hacer("tap", "botón: Obituario (Entierro)");
            Ver("MARIO SUAREZ VACA", "SECTOR B");
        }

        [Fact]
        public void InhumadosBuscadosPorCiudadYNombre()
        {
            IrAInhumados();
            // Picks the first entry of the city list.
            Hacer("pick", "lista:", "0");
            // A lower-case query still finds the upper-case names.
            Hacer("type", "campo:", "rosa perez");
            Hacer("tap", "botón: Buscar");
            Ver("ROSA PEREZ DE MAMANI", "A-115", "SECTOR A", "JARDIN ALTO", "14/02/2021");
            Assert.DoesNotContain("ROBERTO PEREZ", Entorno.Pantalla());
        }

        [Fact]
        public void AvisosDeLaBusquedaDeInhumadosYClaveSinPagina()
        {
            IrAInhumados();
            // The checks run in this order: name first, then city, then a query too short to be
            // specific.
            Aviso("Debe escribir el nombre");
            Hacer("type", "campo:", "ROSA PEREZ");
            Aviso("Debe seleccionar una ciudad");
            Hacer("pick", "lista:", "0");
            Hacer("type", "campo:", "ROSA");
            Aviso("Debe ser más específico");

            // Un CRM que no da direccion para la clave deja la pagina de canales como esta.
            using (Entorno.ConCrmPropio(() => Entorno.NuevaApp(), "/api/publico/puntos-cobro/Kantutani"))
            {
                int vUrls = Entorno.Urls.Count;
                Assert.Equal("", Entorno.Ejecutar("menu"));
                Hacer("tap", "CANALES DE PAGO");
                Entorno.Esperar(() => Entorno.PaginaActual is CiudadEntidadPagoView);
                Hacer("tap", "ENTIDAD NORTE");
                // A fixed pause is used because nothing happens that could be waited on.
                // Afterwards, no URL may have been opened and the page must be unchanged.
                System.Threading.Thread.Sleep(500);
                Assert.Equal(vUrls, Entorno.Urls.Count);
                Assert.IsType<CiudadEntidadPagoView>(Entorno.PaginaActual);
            }
        }
    }
}
