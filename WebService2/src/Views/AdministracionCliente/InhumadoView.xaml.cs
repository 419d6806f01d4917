/*
 * Drives the buried-person search page: it colors the navigation bar, returns home from the
 * toolbar item, and turns the picked city's position into a numeric code on the shared Inhumados
 * view model, while the name and the search command arrive through XAML bindings.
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
            // Assigning MainPage replaces the whole page stack rather than popping back to an
            // earlier page.
            App.Current.MainPage = new MasterView();
        }

        void WebEmpresa_Activated(object sender, System.EventArgs e)
        {
            var uri = new System.Uri("https://cementerio.example");
            Launcher.OpenAsync(uri);
        }

 

        void pickerCiudad_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (sender is Picker picker)
            {
                // Indexes follow the XAML item order: LA PAZ 0 → 2, COCHABAMBA 1 → 3, SANTA CRUZ 2
                // → 7; index -1 (nothing picked) leaves Ciudad unchanged.
                if (picker.SelectedIndex == 0)
                {
                    MainViewModel.GetInstance().Inhumados.Ciudad = 2;
                }
                else if (picker.SelectedIndex == 1)
                {
                    MainViewModel.GetInstance().Inhumados.Ciudad =3;
                }
                else if (picker.SelectedIndex == 2)
                {
                    MainViewModel.GetInstance().Inhumados.Ciudad =7;
                }
            }
        }
    }
}
