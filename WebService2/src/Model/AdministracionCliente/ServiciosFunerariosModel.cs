/*
 * Holds one funeral service record, mostly as strings, and derives display values from them:
 * nullable dates parsed from yyyyMMdd strings and a full name joined from three name parts. A
 * bindable command first asks the user to confirm through the main page's alert. If the user
 * accepts, it opens a condolence page in the device browser, choosing the site by IdDepartamento
 * and passing IdDocumento in the query.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace WebService2.Model.AdministracionCliente
{
    public class ServiciosFunerariosModel
    {
        public string CausaMuerte { get; set; }
        public string CertificadoMedico { get; set; }
        public string Ciudad { get; set; }
        public string DiasServicio { get; set; }
        public string DireccionRecojo { get; set; }
        public string DireccionReferencia { get; set; }
        public string DireccionVelacion { get; set; }
        public string EdadFallecido { get; set; }
        public string FechaFallecimiento { get; set; }
        public string FechaHora { get; set; }
        public DateTime? FechaServicio
        {
            // Parses FechaHora with the exact format yyyyMMdd, so an eight-digit year-month-day
            // string gives midnight of that day. Null or empty gives null, and any other layout
            // throws FormatException. The setter discards assigned values.
            get { if (!string.IsNullOrEmpty(FechaHora)) return DateTime.ParseExact(FechaHora, "yyyyMMdd", null); return null; }
            set { }
        }
        public string FechaNacimiento { get; set; }
        public string HoraRecojo { get; set; }
        public string HoraServicio { get; set; }
        public string IdAsesor { get; set; }
        public long IdDepartamento { get; set; }
        public long IdDocumento { get; set; }
        public string IdPersona { get; set; }
        public string IdPersonaFallecido { get; set; }
        public string IdPersonaSolicita { get; set; }
        public string IdProducto { get; set; }
        public string LugarCremacion { get; set; }
        public string LugarFallecimiento { get; set; }
        public string LugarVelacion { get; set; }
        public string NombreAsesor { get; set; }
        public string NombreFallecido { get; set; }
        public string NombreSolicita { get; set; }
        public string Observaciones { get; set; }
        public string PrimerApellidoF { get; set; }
        public string RelacionTitular { get; set; }
        public string Sacerdote { get; set; }
        public string SalaVelacion { get; set; }
        public string SegundoApellidoF { get; set; }
        public string Sexo { get; set; }
        public string Solicitante { get; set; }
        public string SoporteCo { get; set; }
        public string Telefono { get; set; }
        public string TipoDocumento { get; set; }
        public string TipoDocumentoSol { get; set; }
        public string TipoTraslado { get; set; }

        /** Campos para Relacionar un Exequial con una ofrenda floral */

        //Hora de Sepelio
        public string HoraInhumacion { get; set; }
        //Fecha Sepelio
        public string FechaInhumacion { get; set; }

        public DateTime? FechaEntierro
        {
            // Same parsing and null rule as FechaServicio, applied to FechaInhumacion.
            get { if (!string.IsNullOrEmpty(FechaInhumacion)) return DateTime.ParseExact(FechaInhumacion, "yyyyMMdd", null); return null; }
            set { }
        }

        public string Cementerio { get; set; }

        //Para el Binding del lista de Ofrenda Floral y Exequiales
        public string NombreCompleto
        {
            // Null parts concatenate as empty strings, so a missing surname leaves extra spaces
            // instead of throwing.
            get { return NombreFallecido + " " + PrimerApellidoF + " " + SegundoApellidoF; }
        }

        public ICommand CondolenciaCommand
        {
            get
            {
                // Each read creates a new RelayCommand bound to this instance's Condolencia.
                return new RelayCommand(Condolencia);
            }
        }

        private async void Condolencia()
        {
            bool answer = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
            "Envio condolencias",
            "Desea mandar Condolencias a la Familia de " + NombreCompleto,
            "Aceptar",
            "Cancelar");

            if (answer == true)
            {
                // Starts from the default site. A department of 3 or 7 replaces it with that
                // department's site, and any other value, 2 included, keeps the default.
                // IdDocumento is appended as the Seleccion value.
                Uri vUri = new Uri("https://www.obituarios-norte.example/obituario_proc.php?Seleccion=" + IdDocumento.ToString());
                if (IdDepartamento == 2) vUri = new Uri("https://www.obituarios-norte.example/obituario_proc.php?Seleccion=" + IdDocumento.ToString());
                if (IdDepartamento == 3) vUri = new Uri("http://www.obituarios-centro.example/obituario_proc.php?Seleccion=" + IdDocumento.ToString());
                if (IdDepartamento == 7) vUri = new Uri("http://www.obituarios-sur.example/obituario_proc.php?Seleccion=" + IdDocumento.ToString());
                // Hands the chosen address to the platform, which opens it outside the app.
                Xamarin.Forms.Device.OpenUri(vUri);
            }
        }

    }
}
