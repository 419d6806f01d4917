/*
 * Shows the app's version number on the start page and opens the company website in the external
 * browser when the page's handler fires.
 */
using System;
using WebService2.DependencyServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InicioView : ContentPage
    {
        public InicioView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the XAML-named Version element.
            Version.Text = DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();
        }

        private void WebEmpresa_Activated(object sender, EventArgs e)
        {
            Uri uri = new Uri("https://empresa.example");
            // The launch is not awaited, so the handler returns before the browser opens.
            Xamarin.Essentials.Launcher.OpenAsync(uri);
        }
    }
}
