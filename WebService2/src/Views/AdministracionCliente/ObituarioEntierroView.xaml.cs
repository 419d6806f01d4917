/*
 * Code-behind for the burial-service list page: the XAML builds and binds each row, and each row's
 * location button sends its bound link here to open in the browser.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObituarioEntierroView : ContentPage
    {
        public ObituarioEntierroView()
        {
            InitializeComponent();            
        }

        public async void BtnUbicacion_Clicked(object sender, EventArgs e)
        {
            // CommandParameter holds the row's NombreCompletoLink string, and new Uri throws if
            // that string is null or not an absolute URI.
            var uri = new Uri((string)((Button)sender).CommandParameter);
            await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
    }
}
