/*
 * Lists the payment places in groups (bank or agency) for EntidadPagoView. The list is loaded when
 * the view model is created and again by the search bar's SearchCommand, which asks the CRM for
 * the places matching Filtro; an empty filter brings them all.
 */
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class EntidadPagoViewModel : KViewModelBase
    {
        #region Atributos
        private ApiService apiService;
        private string _filtro = string.Empty;
        private bool _isRefreshing;
        private ObservableCollection<GrupoEntidadPagoModel> _colGrupo = new ObservableCollection<GrupoEntidadPagoModel>();
        #endregion

        #region Propiedades
        public string Filtro
        {
            get { return this._filtro; }
            set { this.SetProperty(ref this._filtro, value); }
        }

        public bool IsRefreshing
        {
            get { return this._isRefreshing; }
            set { this.SetProperty(ref this._isRefreshing, value); }
        }

        public ObservableCollection<GrupoEntidadPagoModel> ColGrupo
        {
            get { return this._colGrupo; }
            set { this.SetProperty(ref this._colGrupo, value); }
        }
        #endregion

        #region Constructores
        public EntidadPagoViewModel()
        {
            apiService = new ApiService();
            this.ObtenerEntidadesPago();
        }
        #endregion

        #region Comandos
        public ICommand SearchCommand => new RelayCommand(ObtenerEntidadesPago);
        #endregion

        #region Metodos
        private async void ObtenerEntidadesPago()
        {
            this.IsRefreshing = true;
            var vResponse = await this.apiService.CheckConnection();
            if (!vResponse.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert("Advertencia", vResponse.Message, "Aceptar");
                this.IsRefreshing = false;
                return;
            }

            List<EntidadPagoModel> vEntidades = await App.ManagerCrm.GetObtenerEntidadesPagoAsyn(Filtro) ?? new List<EntidadPagoModel>();
            // Los lugares llegan en el orden de sus grupos; cada grupo toma su titulo del nombre del grupo.
            this.ColGrupo = new ObservableCollection<GrupoEntidadPagoModel>(
                vEntidades.GroupBy(e => e.Grupo).Select(g => new GrupoEntidadPagoModel(g.Key, g)));
            this.IsRefreshing = false;
        }
        #endregion
    }
}
