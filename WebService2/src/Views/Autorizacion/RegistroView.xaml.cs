/*
 * Code-behind for a registration page that shows either a phone or an email contact grid, chosen
 * by two switches kept opposite to each other. When an ID extension is picked, it is appended to
 * the typed ID number and the shared registration view model looks up client data. Editing the
 * entry clears the picker and asks the view model to reload its objects.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WebService2.Views.Autorizacion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistroView : ContentPage
    {
        public RegistroView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the switches and grids exist only then;
            // sets the starting grid from SwitchEmail's initial state.
            ActivarBotones();
            App.Navigator.BarBackgroundColor = Color.FromHex("6fb62c");
            App.Navigator.BarTextColor = Color.White;
        }

        void HomeItem_Activated(System.Object sender, System.EventArgs e)
        {
            Application.Current.MainPage = new AdministracionCliente.MasterView();
        }

        void WebEmpresa_Activated(System.Object sender, System.EventArgs e)
        {

            var uri = new Uri("https://empresa.example");

            Launcher.OpenAsync(uri);
        }

        private void pickerCI_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is Picker picker)
            {
                if(picker.SelectedItem != null)
                {
                    var extension = picker.SelectedItem.ToString();
                    // Without an ID number there is nothing to combine, so the user is warned and
                    // no lookup is made.
                    if (string.IsNullOrEmpty(ViewModel.MainViewModel.GetInstance().Registro.NumeroCI))
                    {
                        Application.Current.MainPage.DisplayAlert("Advertencia", "Debe registrar su número de carnet", "Aceptar");
                        return;
                    }
                    // Trailing spaces are trimmed before joining, so an entry of "1234567 " with a
                    // pick of "LP" gives "1234567LP".
                    var carnet = ViewModel.MainViewModel.GetInstance().Registro.NumeroCI.Trim() + extension;
                    ViewModel.MainViewModel.GetInstance().Registro.ObtenerDatosCliente(carnet);
                }
            }
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the selection raises SelectedIndexChanged with a null item, which the
            // picker handler ignores, so a new extension must be picked after each edit.
            pickerCI.SelectedItem = null;
            ViewModel.MainViewModel.GetInstance().Registro.CargarObjetos();
        }

        private void SwitchEmail_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                // Setting SwitchSms to the opposite state runs its handler, which updates the
                // grids.
                SwitchSms.IsToggled = false;
            }
            else
            {
                SwitchSms.IsToggled = true;
            }
        }

        private void SwitchSms_Toggled(object sender, ToggledEventArgs e)
        {
            // On SMS, the phone grid shows and email is switched off; otherwise the reverse.
            if (e.Value)
            {
                GridTelefonos.IsVisible = true;
                GridEmails.IsVisible = false;
                SwitchEmail.IsToggled = false;
            }
            else
            {
                GridTelefonos.IsVisible = false;
                GridEmails.IsVisible = true;
                SwitchEmail.IsToggled = true;
            }

        }

        public void ActivarBotones()
        {
            if (SwitchEmail.IsToggled)
            {
                GridTelefonos.IsVisible = false;
                GridEmails.IsVisible = true;
            }
            else
            {
                GridTelefonos.IsVisible = true;
                GridEmails.IsVisible = false;
            }
        }
    }
}
