/*
 * Backs the buried-person search page: it colors the navigation bar, returns home from the toolbar
 * item, and maps the picked city's position to a numeric code on the shared Inhumados view model,
 * while the typed name and the search command reach it through XAML bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using WebService2.ViewModel;

namespace WebService2.Views.AdministracionCliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class InhumadoView : ContentPage
    {
        public InhumadoView()
        {
            InitializeComponent();
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        void HomeItem_Activated(object sender, System.EventArgs e)
        {
            // Setting MainPage swaps the root page, so the current page stack is dropped rather
            // than popped.
            App.Current.MainPage = new MasterView();
        }

        void WebEmpresa_Activated(object sender, System.EventArgs e)
        {
            var uri = new System.Uri(string.Format("https://cementerio.example", string.Empty));
            Launcher.OpenAsync(uri);
        }

 

        void pickerCiudad_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (sender is Picker compla)
            {
                // Positions match the XAML array order: LA PAZ 0 → 2, COCHABAMBA 1 → 3, SANTA CRUZ
                // 2 → 7; any other index, such as -1, keeps the previous Ciudad.
                if (compla.SelectedIndex == 0)
                {
                    MainViewModel.GetInstance().Inhumados.Ciudad = 2;
                }
                else if (compla.SelectedIndex == 1)
                {
                    MainViewModel.GetInstance().Inhumados.Ciudad =3;
                }
                else if (compla.SelectedIndex == 2)
                {
                    MainViewModel.GetInstance().Inhumados.Ciudad =7;
                }
            }
        }
    }
}
