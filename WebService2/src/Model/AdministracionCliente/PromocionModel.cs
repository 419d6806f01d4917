/*
 * A campaign row from GetObtenerListaPromocionesAsyn. Its one command opens UrlPagina through
 * Launcher and does nothing when the address is null or empty.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Xamarin.Essentials;

namespace WebService2.Model.AdministracionCliente
{
    /// <summary>Una campaña vigente de una empresa y unidad de negocio; fila de ListaPromocionView.</summary>
    public class PromocionModel
    {
        public long IdPromocion { get; set; }
        public long IdEmpresa { get; set; }
        public long IdUnidadNegocio { get; set; }
        public string Departamento { get; set; }
        public string NombreCampana { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }
        public string Descripcion { get; set; }
        public string UrlPagina { get; set; }
        /// <summary>
        /// Starts true, so a reply that has no IsEnabled leaves the row enabled.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        //abre la pagina de la campaña
        public ICommand webClienteCommand => new RelayCommand(WebCliente);
        private async void WebCliente()
        {
            if (!string.IsNullOrEmpty(UrlPagina))
                await Launcher.OpenAsync(UrlPagina);
        }
    }
}
