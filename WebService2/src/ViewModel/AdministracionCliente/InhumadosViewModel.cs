/*
 * Searches burial records by city and name, and exposes the results and busy flags for a screen to
 * bind to. The search command first checks the inputs, then checks connectivity through
 * ApiService. It then replaces ColInhumado with the records fetched through App.ManagerCrm.
 * IsEnabled and IsRefreshing are shared state that every exit path must restore.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WebService2.Comun;
using WebService2.Comun.Servicios;
using WebService2.Model.AdministracionCliente;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    public class InhumadosViewModel : KViewModelBase
    {
        #region Attributes

        private ApiService apiService;
        private string _nombreInhumado = string.Empty;
        /// <summary>
        /// Set false for the whole search run. It is restored at the end of the method, or on the
        /// offline exit.
        /// </summary>
        private bool isEnabled;
        private List<InhumadoModel> _colInhumado = new List<InhumadoModel>();
        #endregion Attributes

        #region Properties
       

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.SetProperty(ref this.isEnabled, value); }
        }
        /// <summary>
        /// Values of zero or below count as no city selected.
        /// </summary>
        public int Ciudad { get; set; }


        public string NombreInhumado
        {
            get { return _nombreInhumado; }
            set { this.SetProperty(ref this._nombreInhumado, value); }
        }

        public List<InhumadoModel> ColInhumado
        {
            get { return this._colInhumado; }
            set { this.SetProperty(ref this._colInhumado, value); }
        }
        bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return this._isRefreshing; }
            set { this.SetProperty(ref this._isRefreshing, value); }
        }
        #endregion Properties

        #region Constructors

        public InhumadosViewModel()
        {
            apiService = new ApiService();
            this.IsEnabled = true;
        }

        #endregion Constructors
        #region Commands

        /// <summary>
        /// Each read of this property builds a new RelayCommand.
        /// </summary>
        public ICommand BuscarInhumadosCommand
        { get { return new RelayCommand(BuscarInhumados); } }

        private async void BuscarInhumados()
        {
            //Espero que responda los resultados
            IsEnabled = false;
            if (Ciudad > 0 && !string.IsNullOrEmpty(NombreInhumado))
            {
                //deben ser mas de 6 caracteres
                if (NombreInhumado.Length < 7)
                {
                    await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe ser más específico para la realizar la busqueda", "Aceptar");
                  
                }
                else
                {
                    // Each space becomes '%', so "Juan Perez" turns into "Juan%Perez" and is later
                    // sent as "JUAN%PEREZ".
                    string vNombreInhumado = NombreInhumado.Replace(' ', '%');
                    this.IsRefreshing = true;
                    var connection = await this.apiService.CheckConnection();
                    if (!connection.IsSuccess)
                    {
                        // The early return skips the reset at the end of the method, so both flags
                        // are restored here before the screen closes.
                        await Application.Current.MainPage.DisplayAlert("Advertencia", connection.Message, "Aceptar");
                        this.IsRefreshing = false;
                        this.IsEnabled = true;
                        await App.Navigator.PopAsync();
                        return;
                    }


                    // The fetched list replaces the whole collection rather than adding to it.
                    ColInhumado = await App.ManagerCrm.GetTasksObtenerListaInhumadoAsync(vNombreInhumado.ToUpper(), Ciudad, 0);
                    this.IsRefreshing = false;

                }
            }

            else
            {
                // An empty name takes priority, so its message shows even when no city is selected
                // either.
                if (string.IsNullOrEmpty(NombreInhumado))
                    await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe escribir el nombre de la persona que desea buscar", "Aceptar");
                else
                    await Application.Current.MainPage.DisplayAlert("Advertencia", "Debe seleccionar una ciudad", "Aceptar");
            }

            // Reached after any warning and after a completed search.
            IsEnabled = true;
        }
        #endregion Commands
    }
}
