// Stand-in for the phone (the Android head): draws the page being shown as plain text, the way
// the phone's renderers would show it, and numbers each element that can be acted on as [N].
// No layout and no colours: page chain and title, tabs, toolbar items, then the visual tree
// (labels, fields, pickers, switches, buttons, list rows built from the list's templates).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace WebService2.Dispositivo
{
    /// <summary>Something on the screen that a command can act on.</summary>
    internal sealed class Accionable
    {
        public object Elemento;          // View, ToolbarItem or Cell
        public ListView Lista;           // for a list row
        public int Grupo = -1, Indice = -1;
        public object Item;              // for a CollectionView row
    }

    internal sealed class PantallaTexto
    {
        public readonly List<Accionable> Acciones = new List<Accionable>();
        public readonly List<Page> Cadena = new List<Page>();
        private List<(bool accion, string texto)> lineas = new List<(bool, string)>();
        private Element raizFila;

        public string Texto { get; private set; }

        /// <summary>The pages shown, from the root (top modal or MainPage) to the leaf.</summary>
        public static List<Page> CadenaDe(Application app)
        {
            var cadena = new List<Page>();
            Page p = app?.NavigationProxy.ModalStack.LastOrDefault() ?? app?.MainPage;
            while (p != null)
            {
                cadena.Add(p);
                p = p is FlyoutPage f ? (f.IsPresented ? f.Flyout : f.Detail)
                  : p is NavigationPage n ? n.CurrentPage
                  : p is TabbedPage t ? t.CurrentPage
                  : p is CarouselPage c ? (Page)c.CurrentPage
                  : null;
            }
            return cadena;
        }

        public static PantallaTexto Componer(Application app)
        {
            var pantalla = new PantallaTexto();
            pantalla.Cadena.AddRange(CadenaDe(app));
            pantalla.Dibujar();
            return pantalla;
        }

        private void Dibujar()
        {
            if (Cadena.Count == 0) { Texto = "(sin página)\n"; return; }
            var hoja = Cadena.Last();
            Linea(false, "== " + string.Join(" > ", Cadena.Select(p =>
                p.GetType().Name + (p.Parent is FlyoutPage f && f.Flyout == p ? " (menú)" : "")
                + (p == Cadena[0] && p.Parent is Application a && a.MainPage != p ? " (modal)" : ""))) + " ==");
            if (!string.IsNullOrEmpty(hoja.Title)) Linea(false, "Título: " + hoja.Title);
            foreach (var tp in Cadena.OfType<TabbedPage>())
                Linea(false, "Pestañas: " + string.Join("  ", tp.Children.Select((c, i) =>
                    (c == tp.CurrentPage ? "*" : "") + "(" + (i + 1) + ") " + c.Title)));
            foreach (var item in Cadena.SelectMany(p => p.ToolbarItems))
                Linea(true, Numero(new Accionable { Elemento = item }) + "(barra) " + item.Text + Desactivado(item.IsEnabled));
            foreach (var p in Cadena) p.IsPlatformEnabled = true;
            if (hoja is ContentPage cp) Vista(cp.Content);
            else if (hoja is TemplatedPage tpage) foreach (var hijo in tpage.LogicalChildren) Vista(hijo);
            Texto = string.Join("\n", lineas.Select(l => l.texto)) + "\n";
        }

        private static string Desactivado(bool habilitado) => habilitado ? "" : " (desactivado)";

        private void Linea(bool accion, string texto) => lineas.Add((accion, texto));

        private string Numero(Accionable a)
        {
            Acciones.Add(a);
            return "[" + Acciones.Count + "] ";
        }

        /// <summary>Draws the content of a group (row, tappable container) under one numbered line:
        /// its plain texts joined on that line, its own actionable elements indented below.</summary>
        private void Grupo(string cabecera, System.Action contenido, bool accion = true)
        {
            var antes = lineas;
            lineas = new List<(bool, string)>();
            contenido();
            var propias = lineas;
            lineas = antes;
            var textos = propias.Where(l => !l.accion).Select(l => l.texto.Trim()).Where(t => t.Length > 0);
            Linea(accion, cabecera + string.Join(" · ", textos));
            foreach (var l in propias.Where(l => l.accion)) Linea(true, "    " + l.texto);
        }

        /// <summary>
        /// Only a TapGestureRecognizer counts, so a view with only swipe, pan or other recognizers
        /// gets no number, unlike on Android, where those gestures still act.
        /// </summary>
        private static bool Tocable(Element e) =>
            e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        private void Vista(Element e)
        {
            if (e == null) return;
            if (e is VisualElement ve)
            {
                ve.IsPlatformEnabled = true;
                if (!ve.IsVisible) return;
            }
            if (Tocable(e) && e != raizFila)
            {
                var v = (View)e;
                Grupo(Numero(new Accionable { Elemento = v }) + "(toque) " + Desactivado(v.IsEnabled), () => Contenido(e));
                return;
            }
            Contenido(e);
        }

        private void Contenido(Element e)
        {
            switch (e)
            {
                case Label l:
                    var texto = l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;
                    if (!string.IsNullOrEmpty(texto)) Linea(false, texto);
                    return;
                case Button b:
                    Linea(true, Numero(new Accionable { Elemento = b }) + "botón: " + (string.IsNullOrEmpty(b.Text) ? NombreImagen(b.ImageSource) : b.Text) + Desactivado(b.IsEnabled));
                    return;
                case ImageButton ib:
                    var nombre = AutomationProperties.GetName(ib) ?? NombreComando(ib.Command, ib.BindingContext);
                    var archivo = NombreImagen(ib.Source);
                    Linea(true, Numero(new Accionable { Elemento = ib }) + "botón: " + (nombre != null ? nombre + (archivo != null ? " (" + archivo + ")" : "") : archivo) + Desactivado(ib.IsEnabled));
                    return;
                case Entry en:
                    Linea(true, Numero(new Accionable { Elemento = en }) + "campo: \"" + (en.IsPassword ? new string('*', (en.Text ?? "").Length) : en.Text) + "\"" + Ayuda(en.Placeholder) + Desactivado(en.IsEnabled));
                    return;
                case Editor ed:
                    Linea(true, Numero(new Accionable { Elemento = ed }) + "texto: \"" + ed.Text + "\"" + Ayuda(ed.Placeholder) + Desactivado(ed.IsEnabled));
                    return;
                case SearchBar sb:
                    Linea(true, Numero(new Accionable { Elemento = sb }) + "búsqueda: \"" + sb.Text + "\"" + Ayuda(sb.Placeholder) + Desactivado(sb.IsEnabled));
                    return;
                case Picker pk:
                    var opciones = OpcionesDe(pk);
                    Linea(true, Numero(new Accionable { Elemento = pk }) + "lista: " + (pk.Title != null ? pk.Title + " = " : "") +
                        (pk.SelectedIndex >= 0 && pk.SelectedIndex < opciones.Count ? opciones[pk.SelectedIndex] : "(ninguno)") + Desactivado(pk.IsEnabled));
                    if (opciones.Count > 0) Linea(true, "      " + string.Join(" | ", opciones.Select((o, i) => i + ") " + o)));
                    return;
                case Switch sw:
                    Linea(true, Numero(new Accionable { Elemento = sw }) + "interruptor: " + (sw.IsToggled ? "sí" : "no") + Desactivado(sw.IsEnabled));
                    return;
                case CheckBox cb:
                    Linea(true, Numero(new Accionable { Elemento = cb }) + "casilla: " + (cb.IsChecked ? "[x]" : "[ ]") + Desactivado(cb.IsEnabled));
                    return;
                case DatePicker dp:
                    // A DatePicker gets only a plain line with no [N] number, so no command can
                    // change its date, unlike the Xamarin.Forms Android renderer, where tapping
                    // the field opens a date dialog.
                    Linea(false, "fecha: " + dp.Date.ToString(dp.Format));
                    return;
                case ActivityIndicator ai:
                    if (ai.IsRunning) Linea(false, "(cargando...)");
                    return;
                case WebView wv:
                    // Only a UrlWebViewSource shows an address; for an HtmlWebViewSource the line
                    // is just "web: ", while Android's WebView renders that HTML.
                    Linea(false, "web: " + (wv.Source as UrlWebViewSource)?.Url);
                    return;
                case Image img:
                    // An Image without a tap recognizer prints nothing, though on Android it is
                    // still drawn.
                    if (Tocable(img)) Linea(false, "imagen: " + NombreImagen(img.Source));
                    return;
                case ListView lv:
                    Lista(lv);
                    return;
                case CollectionView cv:
                    Coleccion(cv);
                    return;
            }
            // Leaf views that match no case above, such as Slider, Stepper or TimePicker, have no
            // logical children and so print nothing, while Android draws them and lets the user
            // change them.
            foreach (var hijo in e.LogicalChildren.ToList()) Vista(hijo);
        }

        private static string Ayuda(string placeholder) => string.IsNullOrEmpty(placeholder) ? "" : " (" + placeholder + ")";

        private static string NombreImagen(ImageSource fuente) =>
            fuente is FileImageSource f ? f.File : fuente is UriImageSource u ? u.Uri?.ToString() : null;

        /// <summary>The name of the view model property that holds this command.</summary>
        private static string NombreComando(ICommand comando, object contexto)
        {
            if (comando == null || contexto == null) return null;
            return contexto.GetType().GetProperties().Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                .FirstOrDefault(p => ReferenceEquals(p.GetValue(contexto), comando))?.Name;
        }

        /// <summary>The picker's items as shown (Forms fills Items from ItemsSource and ItemDisplayBinding).</summary>
        public static List<string> OpcionesDe(Picker pk) => pk.Items.ToList();

        private void Lista(ListView lv)
        {
            if (lv.IsRefreshing) Linea(false, "(actualizando...)");
            if (lv.HeaderElement != null) Vista(lv.HeaderElement);
            else if (lv.Header != null) Linea(false, lv.Header.ToString());
            var plantillas = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            if (lv.IsGroupingEnabled)
            {
                for (int g = 0; g < plantillas.Count; g++)
                {
                    var grupo = plantillas.GetGroup(g);
                    Grupo("# ", () => Celda(grupo.HeaderContent), false);
                    for (int i = 0; i < grupo.Count; i++) Fila(lv, grupo[i], g, i);
                }
            }
            else
            {
                for (int i = 0; i < plantillas.Count; i++) Fila(lv, plantillas[i], -1, i);
            }
            if (lv.FooterElement != null) Vista(lv.FooterElement);
            else if (lv.Footer != null) Linea(false, lv.Footer.ToString());
        }

        private void Fila(ListView lv, Cell celda, int grupo, int indice)
        {
            var numero = Numero(new Accionable { Elemento = celda, Lista = lv, Grupo = grupo, Indice = indice });
            Grupo("  " + numero + "- ", () => Celda(celda));
            if (!celda.IsEnabled) lineas[lineas.Count - 1] = (true, lineas[lineas.Count - 1].texto + " (desactivado)");
        }

        private void Celda(Cell celda)
        {
            switch (celda)
            {
                case ViewCell vc:
                    var antes = raizFila;
                    raizFila = vc.View;
                    Vista(vc.View);
                    raizFila = antes;
                    break;
                case TextCell tc:
                    Linea(false, tc.Text);
                    if (!string.IsNullOrEmpty(tc.Detail)) Linea(false, tc.Detail);
                    break;
                case SwitchCell sc:
                    Linea(false, sc.Text + ": " + (sc.On ? "sí" : "no"));
                    break;
                case EntryCell ec:
                    Linea(false, ec.Label + ": " + ec.Text);
                    break;
            }
        }

        private void Coleccion(CollectionView cv)
        {
            // Only the items are drawn, not the CollectionView's Header, Footer or EmptyView. With
            // no ItemsSource nothing appears here, where Android would show the EmptyView.
            if (cv.ItemsSource == null) return;
            foreach (var item in cv.ItemsSource)
            {
                var plantilla = cv.ItemTemplate is DataTemplateSelector sel ? sel.SelectTemplate(item, cv) : cv.ItemTemplate;
                var vista = plantilla?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                vista.BindingContext = item;
                vista.Parent = cv;
                var numero = Numero(new Accionable { Elemento = vista, Item = item });
                var antes = raizFila;
                raizFila = vista;
                Grupo("  " + numero + "- ", () => Vista(vista));
                raizFila = antes;
            }
        }
    }
}
