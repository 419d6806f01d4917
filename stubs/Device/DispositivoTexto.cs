// Stand-in for the phone (the Android head): starts Forms with the stand-in platform, marks every
// page and view as having a renderer (so DisplayAlert is delivered), sends Appearing/Disappearing
// as pages are shown, answers alerts through MessagingCenter, shows the current page as text
// (PantallaTexto) and carries out typed commands: tap N, type N text, pick N index, toggle N,
// tab N, back, menu, yes, no, quit. It is also the API the tests use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace WebService2.Dispositivo
{
    /// <summary>
    /// Simulates the device in text. The alert and action-sheet handling below answers at once
    /// where a real device waits for a user.
    /// </summary>
    public static class DispositivoTexto
    {
        private static readonly object bloqueo = new object();
        private static readonly object suscriptor = new object();
        private static readonly List<string> alertas = new List<string>();
        private static readonly List<AlertArguments> pendientes = new List<AlertArguments>();
        private static HiloPrincipal hilo;
        private static ServiciosPlataforma servicios;
        private static Application conectada;
        private static List<Page> mostradas = new List<Page>();

        /// <summary>An alert was shown (raised on the main thread with its `ALERTA: ...` line).</summary>
        public static event Action<string> AlertaMostrada;
        /// <summary>The app or the user asked to quit.</summary>
        public static event Action Salir;

        public static HiloPrincipal Hilo => hilo;

        /// <summary>Starts the phone once per process (Forms can only be initialised once).</summary>
        public static void Iniciar()
        {
            lock (bloqueo)
            {
                if (hilo != null) return;
                var nuevo = new HiloPrincipal();
                servicios = new ServiciosPlataforma(nuevo);
                servicios.Salir += () => Salir?.Invoke();
                nuevo.Ejecutar(() =>
                {
                    // Forms finds its own services ([Dependency], e.g. the XAML resource loader that
                    // StyleSheet.FromResource uses) in the loaded assemblies, as Forms.Init lists them.
                    GC.KeepAlive(typeof(Xamarin.Forms.Xaml.Extensions).Assembly);
                    Device.PlatformServices = servicios;
                    Device.Info = new InfoDispositivo();
                    // The idiom is fixed to Phone here. On Android, Forms.Init picks Phone or
                    // Tablet from the screen size.
                    Device.SetIdiom(TargetIdiom.Phone);
                    Device.SetFlags(new string[0]);
                    DependencyService.Register<ISystemResourcesProvider, RecursosSistema>();
                    MessagingCenter.Subscribe<Page, AlertArguments>(suscriptor, Page.AlertSignalName, MostrarAlerta);
                    MessagingCenter.Subscribe<Page, ActionSheetArguments>(suscriptor, Page.ActionSheetSignalName, MostrarAcciones);
                    return 0;
                });
                nuevo.DespuesDeCadaTarea = Revisar;
                hilo = nuevo;
            }
        }

        public static T EnHiloPrincipal<T>(Func<T> funcion, int esperaMs = 30000) => hilo.Ejecutar(funcion, esperaMs);

        public static void EnHiloPrincipal(Action accion, int esperaMs = 30000) => hilo.Ejecutar(() => { accion(); return 0; }, esperaMs);

        /// <summary>Polls a condition on the main thread until it holds; false after the timeout.</summary>
        public static bool EsperarA(Func<bool> condicion, int esperaMs = 10000)
        {
            var limite = DateTime.UtcNow.AddMilliseconds(esperaMs);
            while (true)
            {
                if (EnHiloPrincipal(condicion)) return true;
                if (DateTime.UtcNow > limite) return false;
                Thread.Sleep(50);
            }
        }

        /// <summary>Waits until the screen text contains the given text.</summary>
        public static bool EsperarPantalla(string texto, int esperaMs = 10000) => EsperarA(() => Pantalla().Contains(texto), esperaMs);

        /// <summary>Waits until the main thread has had nothing to do for a short while.</summary>
        public static void EsperarCalma(int maxMs = 2000)
        {
            var limite = DateTime.UtcNow.AddMilliseconds(maxMs);
            while (DateTime.UtcNow < limite && !(hilo.Ocioso && DateTime.UtcNow - hilo.UltimaActividad > TimeSpan.FromMilliseconds(300)))
                Thread.Sleep(50);
        }

        public static IReadOnlyList<string> Alertas { get { lock (alertas) return alertas.ToList(); } }
        public static IReadOnlyList<string> UrlsAbiertas { get { lock (servicios.UrlsAbiertas) return servicios.UrlsAbiertas.ToList(); } }
        public static IReadOnlyList<Exception> Errores { get { lock (hilo.Errores) return hilo.Errores.ToList(); } }
        public static int AlertasPendientes { get { lock (pendientes) return pendientes.Count; } }

        /// <summary>Answers the oldest two-button alert (yes = its Accept button); false if none waits.</summary>
        public static bool Responder(bool si)
        {
            AlertArguments alerta;
            lock (pendientes)
            {
                alerta = pendientes.FirstOrDefault();
                if (alerta == null) return false;
                pendientes.RemoveAt(0);
            }
            EnHiloPrincipal(() => alerta.SetResult(si));
            return true;
        }

        /// <summary>The page being shown, as text.</summary>
        public static string Pantalla() => EnHiloPrincipal(() =>
        {
            Revisar();
            var texto = PantallaTexto.Componer(Application.Current).Texto;
            lock (pendientes)
                foreach (var a in pendientes) texto += "ALERTA pendiente: " + a.Title + ": " + a.Message + " [" + a.Accept + "/" + a.Cancel + "] (yes / no)\n";
            return texto;
        });

        /// <summary>Carries out one command; returns "" when done, or why it could not be done.</summary>
        public static string Ejecutar(string orden)
        {
            var partes = (orden ?? "").Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (partes.Length == 0) return "";
            switch (partes[0].ToLowerInvariant())
            {
                case "yes": return Responder(true) ? "" : "No hay ninguna alerta que responder.";
                case "no": return Responder(false) ? "" : "No hay ninguna alerta que responder.";
                case "quit": Salir?.Invoke(); return "";
            }
            return EnHiloPrincipal(() =>
            {
                Revisar();
                var app = Application.Current;
                var pantalla = PantallaTexto.Componer(app);
                int n = 0;
                var a = partes.Length > 1 && int.TryParse(partes[1], out n) && n >= 1 && n <= pantalla.Acciones.Count ? pantalla.Acciones[n - 1] : null;
                var resto = partes.Length > 2 ? partes[2] : "";
                switch (partes[0].ToLowerInvariant())
                {
                    case "tap": return a == null ? NoHay(partes) : Tocar(a);
                    case "type":
                        // The whole text is set in one assignment, so TextChanged fires once. With
                        // a real keyboard the field changes key by key and raises TextChanged for
                        // each change.
                        if (a?.Elemento is InputView iv && (iv is Entry || iv is Editor || iv is SearchBar)) { iv.Text = resto; return ""; }
                        return "[" + n + "] no es un campo de texto.";
                    case "pick":
                        if (!(a?.Elemento is Picker pk)) return "[" + n + "] no es una lista.";
                        if (!int.TryParse(resto, out var indice) || indice < -1 || indice >= PantallaTexto.OpcionesDe(pk).Count) return "Índice fuera de la lista.";
                        pk.SelectedIndex = indice;
                        return "";
                    case "toggle":
                        if (a?.Elemento is Switch sw) sw.IsToggled = !sw.IsToggled;
                        else if (a?.Elemento is CheckBox cb) cb.IsChecked = !cb.IsChecked;
                        else return "[" + n + "] no es un interruptor.";
                        return "";
                    case "tab":
                        var tp = pantalla.Cadena.OfType<TabbedPage>().LastOrDefault();
                        if (tp == null) return "Esta página no tiene pestañas.";
                        if (n < 1 || n > tp.Children.Count) return "No hay pestaña " + (partes.Length > 1 ? partes[1] : "") + ".";
                        tp.CurrentPage = tp.Children[n - 1];
                        return "";
                    case "menu":
                        var fp = pantalla.Cadena.OfType<FlyoutPage>().LastOrDefault();
                        if (fp == null) return "Esta página no tiene menú.";
                        fp.IsPresented = true;
                        return "";
                    case "back":
                        var modal = app.NavigationProxy.ModalStack.LastOrDefault();
                        if (modal != null) { if (!modal.SendBackButtonPressed()) app.NavigationProxy.PopModalAsync(); return ""; }
                        return app.MainPage.SendBackButtonPressed() ? "" : "(atrás en la primera página: en el teléfono la app se cerraría)";
                    default:
                        return "Orden desconocida. Órdenes: tap N, type N texto, pick N índice, toggle N, tab N, back, menu, yes, no, quit";
                }
            });
        }

        private static string NoHay(string[] partes) => "No hay ningún elemento [" + (partes.Length > 1 ? partes[1] : "") + "].";

        private static string Tocar(Accionable a)
        {
            switch (a.Elemento)
            {
                case ToolbarItem ti:
                    if (!ti.IsEnabled) return "Desactivado.";
                    ((IMenuItemController)ti).Activate();
                    return "";
                case Cell celda:
                    if (!celda.IsEnabled) return "Desactivado.";
                    if (a.Grupo >= 0) a.Lista.NotifyRowTapped(a.Grupo, a.Indice, celda);
                    else a.Lista.NotifyRowTapped(a.Indice, celda);
                    if (celda is ViewCell vc && vc.View != null && vc.View.IsEnabled) TocarGestos(vc.View);
                    return "";
            }
            var v = (View)a.Elemento;
            if (!v.IsEnabled) return "Desactivado.";
            switch (v)
            {
                case Button b: b.SendClicked(); break;
                case ImageButton ib: ib.SendClicked(); break;
                case SearchBar sb: sb.OnSearchButtonPressed(); break;
                case Entry en: en.SendCompleted(); break;
                case Switch sw: sw.IsToggled = !sw.IsToggled; break;
                case CheckBox cb: cb.IsChecked = !cb.IsChecked; break;
                default:
                    if (a.Item != null && v.Parent is CollectionView cv) cv.SelectedItem = a.Item;
                    break;
            }
            TocarGestos(v);
            return "";
        }

        private static void TocarGestos(View v)
        {
            foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
        }

        private static void MostrarAlerta(Page pagina, AlertArguments a)
        {
            var linea = "ALERTA: " + a.Title + ": " + a.Message + " [" + (a.Accept == null ? a.Cancel : a.Accept + "/" + a.Cancel) + "]";
            lock (alertas) alertas.Add(linea);
            Console.WriteLine(linea);
            // An alert with only a cancel button is resolved with false as soon as it is shown. On
            // a device, DisplayAlert completes only when the user dismisses the dialog. Two-button
            // alerts wait in the pending list until a yes or no command answers them.
            if (a.Accept == null) a.SetResult(false);
            else lock (pendientes) pendientes.Add(a);
            AlertaMostrada?.Invoke(linea);
        }

        private static void MostrarAcciones(Page pagina, ActionSheetArguments a)
        {
            var linea = "ACCIONES: " + a.Title + ": " + string.Join(" / ", a.Buttons ?? new string[0]) + " [" + a.Cancel + "] (se responde " + a.Cancel + ")";
            lock (alertas) alertas.Add(linea);
            Console.WriteLine(linea);
            // An action sheet is always answered with its cancel button's text, and no other
            // button can be chosen. On a device, DisplayActionSheet returns whichever button the
            // user presses.
            a.SetResult(a.Cancel);
        }

        /// <summary>On the main thread: follows the current Application, marks its elements as having
        /// a renderer, and sends Appearing/Disappearing when the pages shown change.</summary>
        private static void Revisar()
        {
            var app = Application.Current;
            if (app != conectada)
            {
                if (conectada != null) conectada.DescendantAdded -= Agregado;
                conectada = app;
                if (app != null) app.DescendantAdded += Agregado;
            }
            if (app == null) return;
            var visibles = new List<Page>();
            Visibles(app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage, visibles);
            if (visibles.SequenceEqual(mostradas)) return;
            foreach (var p in visibles)
            {
                p.IsPlatformEnabled = true;
                foreach (var ve in p.Descendants().OfType<VisualElement>()) ve.IsPlatformEnabled = true;
            }
            var antes = mostradas;
            mostradas = visibles;
            foreach (var p in antes.AsEnumerable().Reverse()) if (!visibles.Contains(p)) p.SendDisappearing();
            foreach (var p in visibles) if (!antes.Contains(p)) p.SendAppearing();
        }

        /// <summary>The pages on screen: a flyout page shows its menu and its detail.</summary>
        private static void Visibles(Page p, List<Page> lista)
        {
            if (p == null) return;
            lista.Add(p);
            if (p is FlyoutPage f) { Visibles(f.Flyout, lista); Visibles(f.Detail, lista); }
            else if (p is NavigationPage n) Visibles(n.CurrentPage, lista);
            else if (p is TabbedPage t) Visibles(t.CurrentPage, lista);
        }

        private static void Agregado(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement ve) ve.IsPlatformEnabled = true;
        }
    }
}
