/*
 * Page that sets the app's shared navigation bar to green with white text when built, and whose
 * home item drops the current navigation by making a new MasterView the root page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagenQrView : ContentPage
    {
        public string NumeroContrato;

        public ImagenQrView()
        {   InitializeComponent();
            // App.Navigator is reached statically, so this color change stays in effect for other
            // pages shown in that navigator.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }
        void HomeItem_Activated(object sender, EventArgs e)
        {
            Application.Current.MainPage = new MasterView();
        }
    }
}
