/*
 * Code-behind for a tabbed page whose two tabs are declared in XAML. Constructing it loads that
 * layout, and the home toolbar item swaps the application's root page.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObituarioTabbedView : TabbedPage
    {
        #region constructor
        public ObituarioTabbedView()
        {
            InitializeComponent();
            // App.Navigator is shared across pages, so this colour stays in effect for later pages
            // unless they set it again.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        public ObituarioTabbedView(int pCiudad)
        {
            // This overload only loads the layout and leaves App.Navigator's bar colours as they
            // were.
            InitializeComponent();
        }
        #endregion

        #region eventos
        void HomeItem_Activated(System.Object sender, System.EventArgs e)
        {
            // Assigning a new MainPage rather than popping discards the whole current navigation
            // stack.
            Application.Current.MainPage = new MasterView();
        }

        void WebEmpresa_Activated(System.Object sender, System.EventArgs e)
        {
            Uri uri = new Uri("https://empresa.example");
            Launcher.OpenAsync(uri);
        }
        #endregion
    }
}
