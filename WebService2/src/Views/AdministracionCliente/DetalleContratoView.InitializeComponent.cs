/*
 * Builds the contract detail page in code, bound to the locator's Main.DetalleContrato, with four
 * payment and account buttons above a list whose rows ItemTemplateLoader builds.
 */
#pragma warning disable IDE1006 // Estilos de nombres
namespace WebService2.Views.AdministracionCliente
{
    using System.Reflection;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.StyleSheets;
    using Xamarin.Forms.Xaml;

    [XamlFilePath("Views\\AdministracionCliente\\DetalleContratoView.xaml")]
    public partial class DetalleContratoView : ContentPage
    {
        private ListView ctrlListaContratos;

        private void InitializeComponent()
        {
            var mainGrid = new Grid();
            var botonesLayout = new StackLayout();
            var botonesGrid = new Grid();
            var listaContratos = new ListView();
            var itemTemplate = new DataTemplate();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("ctrlListaContratos", listaContratos);
            if (listaContratos.StyleId == null)
                listaContratos.StyleId = "ctrlListaContratos";
            ctrlListaContratos = listaContratos;

            SetBinding(BindableObject.BindingContextProperty, new Binding("Main", source: Application.Current.Resources["Locator"]));
            BackgroundImageSource = "fondoOnda.png";
            BackgroundColor = Color.FromRgb(242, 242, 242);

            NavigationPage.SetTitleView(this, new Label
            {
                Text = "DETALLE",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 14,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            });

            var inicioItem = new ToolbarItem
            {
                Name = "Inicio",
                Order = ToolbarItemOrder.Primary,
                Icon = "ic_action_home.png",
                Priority = 1
            };
            inicioItem.Activated += HomeItem_Activated;
            ToolbarItems.Add(inicioItem);

            Resources.Add(StyleSheet.FromResource("Assets/MainStyles.css", typeof(DetalleContratoView).GetTypeInfo().Assembly));

            mainGrid.SetBinding(BindableObject.BindingContextProperty, "DetalleContrato");
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(90) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            Grid.SetRow(botonesLayout, 0);
            botonesLayout.HorizontalOptions = LayoutOptions.Center;
            botonesLayout.Orientation = StackOrientation.Horizontal;

            botonesGrid.Margin = new Thickness(0, 5, 0, 0);
            botonesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            botonesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            botonesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            botonesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var pagarCuotaButton = new Button
            {
                Text = "Pagar Cuota",
                FontSize = 12,
                BackgroundColor = Color.FromRgb(70, 159, 57),
                WidthRequest = 150,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White
            };
            pagarCuotaButton.SetValue(Button.BorderRadiusProperty, 5);
            pagarCuotaButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled", BindingMode.TwoWay);
            pagarCuotaButton.SetBinding(VisualElement.IsVisibleProperty, "EsVisiblePago");
            pagarCuotaButton.SetBinding(Button.CommandProperty, "PagarCuotaCommand");
            botonesGrid.Children.Add(pagarCuotaButton, 0, 0);

            var pagarMantenimientoButton = new Button
            {
                Text = "Pagar Mant.",
                FontSize = 12,
                BackgroundColor = Color.FromRgb(70, 159, 57),
                WidthRequest = 150,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White
            };
            pagarMantenimientoButton.SetValue(Button.BorderRadiusProperty, 5);
            pagarMantenimientoButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled", BindingMode.TwoWay);
            pagarMantenimientoButton.SetBinding(VisualElement.IsVisibleProperty, "EsVisible");
            pagarMantenimientoButton.SetBinding(Button.CommandProperty, "PagarMantenimientoCommand");
            botonesGrid.Children.Add(pagarMantenimientoButton, 1, 0);

            var pagosRealizadosButton = new Button
            {
                Text = "Pagos realizados",
                FontSize = 12,
                BackgroundColor = Color.FromRgb(70, 159, 57),
                WidthRequest = 150,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            pagosRealizadosButton.SetValue(Button.BorderRadiusProperty, 5);
            pagosRealizadosButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled", BindingMode.TwoWay);
            pagosRealizadosButton.SetBinding(Button.CommandProperty, "CuotasPagadasCommand");
            botonesGrid.Children.Add(pagosRealizadosButton, 0, 1);

            var estadoCuentaButton = new Button
            {
                Text = "Estado de cuenta",
                FontSize = 12,
                BackgroundColor = Color.FromRgb(70, 159, 57),
                WidthRequest = 150,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            estadoCuentaButton.SetValue(Button.BorderRadiusProperty, 5);
            estadoCuentaButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled", BindingMode.TwoWay);
            estadoCuentaButton.SetBinding(Button.CommandProperty, "EstadoCuentaCommand");
            botonesGrid.Children.Add(estadoCuentaButton, 1, 1);

            botonesLayout.Children.Add(botonesGrid);
            mainGrid.Children.Add(botonesLayout);

            listaContratos.Margin = new Thickness(10);
            Grid.SetRow(listaContratos, 1);
            listaContratos.HasUnevenRows = true;
            listaContratos.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing", BindingMode.TwoWay);
            listaContratos.SeparatorVisibility = SeparatorVisibility.None;
            listaContratos.SetBinding(ListView.ItemsSourceProperty, "ColDetalleContrato", BindingMode.TwoWay);

            var itemTemplateLoader = new ItemTemplateLoader
            {
                parentValues = new object[] { itemTemplate, listaContratos, mainGrid, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            listaContratos.ItemTemplate = itemTemplate;
            mainGrid.Children.Add(listaContratos);

            Content = mainGrid;
        }
    }
}
#pragma warning restore IDE1006 // Estilos de nombres
