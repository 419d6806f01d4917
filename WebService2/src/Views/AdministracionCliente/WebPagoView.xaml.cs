/*
 * Hosts an in-app browser page for online payment. Its toolbar handlers move through the browser
 * history, show a loading label while a page loads, and can return to the main menu.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WebService2.Helpers;
using WebService2.ViewModel;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebPagoView : ContentPage
    {
        public WebPagoView()
        {
            InitializeComponent();
            // These colours are set on the shared navigator, so they remain for later pages until
            // something changes them.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        /// <summary>
        /// Steps back through the web history first and leaves this page only when there is no
        /// earlier web page.
        /// </summary>
        private void backClicked(object sender, EventArgs e)
        {
            if (Browser.CanGoBack)
            {
                Browser.GoBack();
            }
            else
            {
                Navigation.PopAsync();
            }
        }

        void forwardClicked(object sender, EventArgs e)
        {
            if (Browser.CanGoForward)
            {
                Browser.GoForward();
            }
        }

        private void webOnNavigating (object sender, WebNavigatingEventArgs e){
            // Shown when navigation starts and hidden again in webOnEndNavigating once it
            // finishes.
            LoadingLabel.IsVisible = true;
        }

        private void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            LoadingLabel.IsVisible = false;
        }


        private void HomeItem_Activated(object sender, EventArgs e)
        {
            // Replaces the whole navigation root instead of popping, so the pages pushed before
            // this one are dropped.
            Application.Current.MainPage = new MasterView();
        }
    }
}
