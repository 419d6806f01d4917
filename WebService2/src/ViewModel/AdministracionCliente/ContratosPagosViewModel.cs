/*
 * ContratosPagosView: search a contract by its number (goes to the contract access with that number
 * filled in) or list the signed-in person's contracts (through the login when nobody is signed in).
 */
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.ViewModel.Autorizacion;
using WebService2.Views.AdministracionCliente;
using WebService2.Views.Autorizacion;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>
    /// Both commands store the next page's view model on MainViewModel before pushing that page.
    /// </summary>
    public class ContratosPagosViewModel : KViewModelBase
    {
        #region Atributos
        private string _numeroContrato;
        #endregion

        #region Propiedades
        public string NumeroContrato
        {
            get => _numeroContrato;
            set => SetProperty(ref _numeroContrato, value);
        }
        #endregion

        #region Comandos
        public ICommand VerContratoCommand => new RelayCommand(VerContrato);
        private async void VerContrato()
        {
            // Only null or empty text is refused. A number made of spaces goes on to the contract
            // access.
            if (string.IsNullOrEmpty(NumeroContrato))
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe registrar su número de contrato", "Aceptar");
                return;
            }
            // The typed number is handed on by setting it on a new InicioContratoViewModel.
            MainViewModel.GetInstance().InicioContrato = new InicioContratoViewModel { NumeroContrato = NumeroContrato };
            await App.Navigator.PushAsync(new InicioContratoView());
        }

        public ICommand MisContratosCommand => new RelayCommand(MisContratos);
        private async void MisContratos()
        {
            string vUsuario = MainViewModel.GetInstance().Usuario;
            // An empty or missing user name on MainViewModel counts as nobody signed in.
            if (string.IsNullOrEmpty(vUsuario))
            {
                // Goes to the login with the text "CONTRATOS" and stops here; this branch never
                // opens the contract list.
                MainViewModel.GetInstance().Login = new LoginViewModel("CONTRATOS");
                await App.Navigator.PushAsync(new LoginView());
                return;
            }
            // The stored user name is what the contract list receives.
            MainViewModel.GetInstance().ListaContratos = new ListaContratosViewModel(vUsuario);
            await App.Navigator.PushAsync(new ListaContratosView());
        }
        #endregion
    }
}
