/*
 * Builds each row of the contract list. LoadDataTemplate, which InitializeComponent sets as the
 * DataTemplate's loader, returns a fresh ViewCell holding a rounded, shadowed frame with a
 * vertical stack of title and value pairs. CreateRow stacks a bold green title over a value label,
 * and CreateBoundValue makes that label show a property of the row's item, optionally formatted.
 * The currency row alone is fixed text and does not follow the item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    public partial class DetalleContratoView : ContentPage
    {
        private sealed partial class ItemTemplateLoader
        {
            internal object[] parentValues;
            internal object root;
            /// <summary>
            /// Static, so one colour value is shared by every title label in every cell.
            /// </summary>
            private static readonly Color TitleColor = Color.FromHex("#479E39");

            /// <summary>
            /// Called each time the list needs a cell. New controls are created on every call, so
            /// no two cells share a view, and each binding resolves against the cell's own item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var frame = new Frame
                {
                    Margin = new Thickness(4, 1, 4, 4),
                    CornerRadius = 20,
                    BorderColor = Color.FromHex("#469F39"),
                    BackgroundColor = Color.FromHex("#F2F2F2"),
                    HasShadow = true
                };

                var fields = new StackLayout { Orientation = StackOrientation.Vertical };

                fields.Children.Add(CreateRow("Nombre del titular:", CreateBoundValue("NombreTitular")));
                fields.Children.Add(CreateRow("Nro. del contrato:", CreateBoundValue("NumeroContrato")));
                fields.Children.Add(CreateRow("Fecha del contrato:", CreateBoundValue("FechaContrato", "{0:dd/MM/yyyy}")));
                fields.Children.Add(CreateRow("Estado del contrato:", CreateBoundValue("Estado")));
                fields.Children.Add(CreateRow("Código de producto:", CreateBoundValue("IdTipoProducto")));
                fields.Children.Add(CreateRow("Producto:", CreateBoundValue("Producto")));
                fields.Children.Add(CreateRow("Sector:", CreateBoundValue("Sector")));
                fields.Children.Add(CreateRow("Ubicación:", CreateBoundValue("Ubicacion")));

                // Fixed text: every contract shows the same currency whatever its data holds.
                var currency = CreateValue();
                currency.Text = "DOLARES";
                fields.Children.Add(CreateRow("Moneda:", currency));

                // "{0:F2}" shows exactly two decimals without thousands separators, so 1234.5
                // appears as 1234.50, using the current culture's decimal separator.
                fields.Children.Add(CreateRow("Monto de contrato:", CreateBoundValue("TotalPagar", "{0:F2}")));
                fields.Children.Add(CreateRow("Importe pagado:", CreateBoundValue("ImportePago", "{0:F2}")));
                fields.Children.Add(CreateRow("Saldo por pagar:", CreateBoundValue("SaldoTotalContrato", "{0:F2}")));
                fields.Children.Add(CreateRow("Mora total pagada:", CreateBoundValue("TotalCapital", "{0:F2}")));
                fields.Children.Add(CreateRow("Porcentaje pagado:", CreateBoundValue("PorcentajePagado", "{0:F2}")));
                fields.Children.Add(CreateRow("Valor de la cuota:", CreateBoundValue("ValorCuota", "{0:F2}")));
                // "{0:F0}" rounds to a whole number, so 3 shows as 3 and 2.6 as 3.
                fields.Children.Add(CreateRow("Cantidad de cuotas atrasadas:", CreateBoundValue("CantidadCuotasAtrasadas", "{0:F0}")));
                fields.Children.Add(CreateRow("Monto por pagar atrasado", CreateBoundValue("MontoPorPagarAtrasado", "{0:F2}")));
                fields.Children.Add(CreateRow("Interés por mora a la fecha", CreateBoundValue("InteresMora", "{0:F2}")));
                fields.Children.Add(CreateRow("Cuotas atrasadas Mant.", CreateBoundValue("CantidadCuotasAtrasadasMant", "{0:F0}")));
                fields.Children.Add(CreateRow("Monto por pagar atrasado Mant.", CreateBoundValue("MontoPorPagarAtrasadoMant", "{0:F2}")));

                frame.Content = fields;
                cell.View = frame;
                return cell;
            }

            /// <summary>
            /// Titles get the shared colour and bold 12-point text, and the value label is appended
            /// beneath them unchanged.
            /// </summary>
            private static StackLayout CreateRow(string title, Label value)
            {
                var row = new StackLayout { Orientation = StackOrientation.Vertical };
                row.Children.Add(new Label
                {
                    Text = title,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = TitleColor,
                    FontSize = 12
                });
                row.Children.Add(value);
                return row;
            }

            private static Label CreateValue()
            {
                return new Label
                {
                    FontSize = 12,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Center
                };
            }

            /// <summary>
            /// A null format binds the property's plain string form. The path is resolved against
            /// the item that the ListView sets as the cell's context.
            /// </summary>
            private static Label CreateBoundValue(string path, string format = null)
            {
                var label = CreateValue();
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
                return label;
            }
        }
    }
}
