/*
 * Builds a tabbed screen of payments made. The boolean constructor picks which tabs appear, and
 * the toolbar handlers leave for the main menu or a web page.
 */
using System;
using WebService2.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetallePagoTabbedView : TabbedPage
    {
        public DetallePagoTabbedView()
        {
            InitializeComponent();
            // This constructor adds no tabs and only recolors the shared navigator bar.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;

        }
        public DetallePagoTabbedView(bool pEsLote)
        {
            InitializeComponent();
            // The contract tab is always added first, so with true it is the leftmost of two tabs.
            if(pEsLote)
            {
                this.Children.Add(new DetallePagosContratoView());
                this.Children.Add(new DetallePagosMantenimientoContratoView());

            }else
            {
                this.Children.Add(new DetallePagosContratoView());
            }
           
            
        }
        private void HomeItem_Activated(object sender, EventArgs e)
        {
            // Replacing MainPage drops this page and its navigation stack.
            Application.Current.MainPage = new MasterView();
        }
        private void WebEmpresa_Activated(object sender, EventArgs e)
        {
            Uri uri = new Uri("https://empresa.example");
            Launcher.OpenAsync(uri);
        }
    }
}
