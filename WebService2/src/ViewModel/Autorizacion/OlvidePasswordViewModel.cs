/*
 * Drives a password-reset screen: the command checks that an identity number was typed, checks
 * connectivity, looks the user up, and requests the reset unless the lookup shows an account with
 * no login type or an SMS one. IsEnabled and IsRunning are bound flags toggled around the awaits,
 * blocking the button and showing a busy state. The validation, connectivity and account-type
 * exits restore both flags. A returned result, valid or not, is shown and the page is popped. A
 * null result leaves the user on the page to try again.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using WebService2.Comun.Servicios;
using WebService2.Model.Comun;
using WebService2.Model.AdministracionCliente;

namespace WebService2.ViewModel.Autorizacion
{
    public class OlvidePasswordViewModel : Comun.KViewModelBase
    {
        #region Atributos
        readonly ApiService apiService;
        /// <summary>
        /// Starts empty rather than null, so the first validation sees an empty string.
        /// </summary>
        private string _usuario = string.Empty;
        private bool isEnabled;
        private bool _isRunning;
        #endregion

        #region Propiedades
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { SetProperty(ref isEnabled, value); }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetProperty(ref _isRunning, value); }
        }
        public ResultadoModel Resultado { get; set; }
        public string Usuario
        {
            get { return _usuario; }
            set { SetProperty(ref _usuario, value); }
        }        
        #endregion

        #region Constructores        
        public OlvidePasswordViewModel()
        {
            apiService = new ApiService();
            IsEnabled = true;
        }
        #endregion

        #region Comandos
        /// <summary>
        /// Each read of the property builds a new RelayCommand, all wrapping the same handler.
        /// </summary>
        public ICommand CambiarPasswordCommand { get { return new RelayCommand(CambiarPassword); } }
        private async void CambiarPassword()
        {
            // Cleared first so repeated taps do nothing while the awaited calls are pending.
            IsEnabled = false;
            if (string.IsNullOrEmpty(Usuario))
            {
                 await Application.Current.MainPage.DisplayAlert("Advertencia", $"Debe ingresar su número de carnet de identidad", "Aceptar");
                this.IsEnabled = true;

                return;
            }
            // Set only after the empty-input check, so that exit never needs to clear it.
            IsRunning = true;
            var connection = await this.apiService.CheckConnection();

            if (!connection.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                IsRunning = false;
                IsEnabled = true;
                return;
            }

            List<UsuarioModel> vColUsuario = new List<UsuarioModel>();
            // The lookup replaces the empty list; if it returns null or no rows, the type checks
            // are skipped and the reset is requested with the text exactly as typed.
            vColUsuario = await App.ManagerCrm.GetObtenerUsuarioAsyn(Usuario);
            UsuarioModel vObjUsuario = new UsuarioModel();
            if (vColUsuario != null && vColUsuario.Count > 0)
            {
                vObjUsuario = vColUsuario[0];
                // An empty TipoLogin is treated as an inactive account: the user is told to
                // activate it and no reset is requested.
                if (string.IsNullOrEmpty(vObjUsuario.TipoLogin))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Advertencia", $"No se tiene una cuenta activa para el usuario {vObjUsuario.IdPersona} active la cuenta desde la opción ACTIVAR CUENTA", "Aceptar");
                    IsRunning = false;
                    IsEnabled = true;
                    return;
                }
                else if (vObjUsuario.TipoLogin  == "SMS")
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Información", $"Se creó la cuenta con un número de celular, puede ingresar al sistema mediante la opción SOLICITAR ACCESO POR SMS", "Aceptar");
                    IsRunning = false;
                    IsEnabled = true;
                    return;
                }
                else
                {
                    // For any other login type the typed text is replaced by the stored IdPersona,
                    // so both the reset call and the bound entry use that identifier.
                    Usuario = vObjUsuario.IdPersona;
                }
            }

            // Overwritten on every run and exposed publicly for binding.
            Resultado = await App.ManagerCrm.GetOlvidePassword(Usuario);
            IsRunning = false;

            if (Resultado != null)
            {
                if (Resultado.EsValido)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Información", Resultado.MensajeResultado, "Aceptar");
                    // Success shows the service's message and closes the page; the refusal branch
                    // below also closes it after its message.
                    await App.Navigator.PopAsync();
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Advertencia", Resultado.MensajeResultado, "Aceptar");
                    await App.Navigator.PopAsync();
                    return;
                }
                IsEnabled = true;
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Advertencia", "No se pudo restablecer la contraseña, vuelva a intentar más tarde", "Aceptar");
                IsEnabled = true;
            }
        }
        #endregion
    }
}
