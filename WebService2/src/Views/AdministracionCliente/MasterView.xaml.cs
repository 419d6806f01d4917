/*
 * Registers this master-detail page as the app-wide master and navigator, and recolors the
 * navigation bar whenever the start page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterView : MasterDetailPage

    {
        public MasterView()
        {
           
            InitializeComponent();
            // Must follow InitializeComponent, which creates the navigation page from XAML.
            App.Navigator = Navigator;
            // Unhooks any earlier instance's handler so only the newest page reacts.
            if (App.Master != null)
                Xamarin.Forms.Application.Current.PageAppearing -= App.Master.OnPageAppearing;
            App.Master = this;

            Xamarin.Forms.Application.Current.PageAppearing += OnPageAppearing;

        }

        private void OnPageAppearing(object sender, Page e)
        {
            if (e is ContentPage)
            {
                
                // Only the start view recolors the bar; other pages leave it unchanged.
                if (e is InicioView)
                {
                    if (App.Navigator != null)
                    {
                        App.Navigator.BarBackgroundColor = Color.FromHex("fff9d4");
                        App.Navigator.BarTextColor = Color.FromHex("55AF55");
                    }
                    }
               

            }
        }
    }
}
