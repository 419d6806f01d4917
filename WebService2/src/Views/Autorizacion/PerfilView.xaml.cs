/*
 * Page that, once built, recolors the shared navigation bar green with white text; its two
 * handlers either swap the app's root page for MasterView or open a web address in the device's
 * browser.
 */
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WebService2.Views.AdministracionCliente;
using WebService2.Views.Autorizacion;

namespace WebService2.Views.Autorizacion
{	 
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PerfilView : ContentPage
	{
		public PerfilView()
		{
			InitializeComponent ();
            // App.Navigator is shared, so these colors remain for later pages it shows.
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;


        }

        void HomeItem_Activated(System.Object sender,System.EventArgs e)
        {
            // Assigning MainPage replaces the whole current page stack instead of pushing a page
            // onto it.
            Application.Current.MainPage = new MasterView();
        }

        void WebEmpresa_Activated(System.Object sender,System.EventArgs e)
        {
            Uri uri = new Uri("https://www.empresa.example");
            Launcher.OpenAsync(uri);
        }

    }
}
