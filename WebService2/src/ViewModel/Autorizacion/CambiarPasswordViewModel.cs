/*
 * Lets the user set a new password for the current user and reports the outcome in alerts. Usuario
 * is fixed in the constructor, while Password and ValidaPassword hold the two entries.
 * CambiarPassword runs through the command: it checks connectivity, validates the entries locally,
 * calls App.ManagerCrm and then pops the page. IsEnabled is false while that sequence runs.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Helpers;
using WebService2.Model.Comun;
using Xamarin.Forms;

namespace WebService2.ViewModel.Autorizacion
{
    public class CambiarPasswordViewModel : KViewModelBase
    {
        #region atributos
        private ApiService apiService;
        private string usuario;
        private string password;
        private string validaPassword;
        /// <summary>
        /// Set to false at the start of CambiarPassword and back to true on every path that returns
        /// normally, including the early return when there is no connection.
        /// </summary>
        private bool isEnabled;
        private bool _isRunning;
        #endregion
        #region Constructores
        public CambiarPasswordViewModel()
        {
            this.apiService = new ApiService();
            this.IsEnabled = true;
            // Settings.Usuario wins when it is non-empty; otherwise the user comes from
            // MainViewModel. If both are empty, CambiarPassword shows the not-registered alert and
            // leaves the page.
            if (!string.IsNullOrEmpty(Settings.Usuario))
                Usuario = Settings.Usuario;
            else Usuario = MainViewModel.GetInstance().Usuario;
        }
        #endregion
        #region propiedades
        public string Usuario
        {
            get { return usuario; }
            set { this.SetProperty(ref usuario, value); }
        }
        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value); }
        }

        public string ValidaPassword
        {
            get { return validaPassword; }
            set { SetProperty(ref validaPassword, value); }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { SetProperty(ref isEnabled, value); }
        }
        public bool IsRunning
        {
            get => _isRunning;
            set => SetProperty(ref _isRunning, value);
        }
        #endregion
        public ICommand CambiarPasswordCommand
        {
            // Each read of the getter builds a new RelayCommand around CambiarPassword.
            get { return new RelayCommand(this.CambiarPassword); }
        }

        async void CambiarPassword()
        {
            this.IsEnabled = false;
            ResultadoModel vObjResultado = new ResultadoModel();
            // Connectivity is checked before any validation, so when offline only the connection
            // message is shown.
            var connection = await this.apiService.CheckConnection();
            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                this.IsEnabled = true;
                return;
            }

            if (!string.IsNullOrEmpty(Usuario))
            {
                // Only the first failing check is shown, in this order: empty, then shorter than
                // seven characters, then a mismatch with ValidaPassword. For example, "abc123" (6
                // characters) is rejected and "abc1234" (7) passes.
                if (string.IsNullOrEmpty(Password))
                {
                    await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe ingresar la nueva contraseña", "Aceptar");
                }
                else if (Password.Length < 7)
                {
                    await Application.Current.MainPage.DisplayAlert("Advertencia", "La contraseña debe contener al menos 7 caracteres", "Aceptar");
                }
                else if (Password != ValidaPassword)
                {
                    await Application.Current.MainPage.DisplayAlert("Advertencia", "Las contraseñas no coinciden, vuelva a intentar", "Aceptar");
                }
                else
                {
                    // Reached only after all local checks pass. If EsValido is false, the
                    // backend's MensajeResultado is shown and the page stays open for another try.
                    vObjResultado = await App.ManagerCrm.GetCambiarPasswordAsyn(this.Usuario, this.Password);

                    if (!vObjResultado.EsValido)
                        await Application.Current.MainPage.DisplayAlert("Advertencia", vObjResultado.MensajeResultado, "Aceptar");
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Información", "Su contraseña fue actualizada correctamente.", "Aceptar");
                        // The page is left only on success; IsEnabled is still reset to true
                        // afterwards.
                        await App.Navigator.PopAsync();
                    }
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Error usuario no registrado cierre sesión y vuelva a ingresar", "Aceptar");
                await App.Navigator.PopAsync();
            }
            this.IsEnabled = true;
        }
    }
}
