/*
 * Decodes the CRM's base64 PNG once and reuses the bytes everywhere: the ImageSource opens a new
 * MemoryStream over them on each read, and both commands write them to a file named after the
 * payment reference.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.IO;
using System.Windows.Input;
using WebService2.Comun;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>
    /// Muestra el QR de Pago Simple que entrega el CRM (PNG en base64) y permite compartirlo o
    /// guardarlo en el telefono.
    /// </summary>
    public class ImagenQrViewModel : KViewModelBase
    {
        #region Atributos
        private readonly byte[] _imagen;
        private readonly string _nombreArchivo;
        private ImageSource _imagen64;
        #endregion

        #region Constructores
        public ImagenQrViewModel(string pImagen64, string pReferencia)
        {
            // Convert.FromBase64String throws FormatException for text that isn't valid base64, so
            // a bad string stops construction.
            _imagen = Convert.FromBase64String(pImagen64);
            // A reference "123" gives QR_123.png, the same name for sharing and for saving.
            _nombreArchivo = $"QR_{pReferencia}.png";
            Imagen64 = ImageSource.FromStream(() => new MemoryStream(_imagen));
        }
        #endregion

        #region Propiedades
        public ImageSource Imagen64
        {
            get { return _imagen64; }
            set { SetProperty(ref _imagen64, value); }
        }
        #endregion

        #region Comandos
        public ICommand CompartirCommand { get { return new RelayCommand(Compartir); } }
        private async void Compartir()
        {
            string vRuta = Path.Combine(FileSystem.CacheDirectory, _nombreArchivo);
            // Written to the cache folder each time, replacing any earlier file of the same name,
            // so the share sheet gets a real file path.
            File.WriteAllBytes(vRuta, _imagen);
            await Share.RequestAsync(new ShareFileRequest
            {
                Title = "Pago Simple QR",
                File = new ShareFile(vRuta)
            });
        }

        public ICommand DescargarCommand { get { return new RelayCommand(Descargar); } }
        private async void Descargar()
        {
            string vRuta = Path.Combine(FileSystem.AppDataDirectory, _nombreArchivo);
            // Saved in the app's own data folder, not the photo gallery. The alert shows that full
            // path.
            File.WriteAllBytes(vRuta, _imagen);
            await Application.Current.MainPage.DisplayAlert("Información", $"Se guardó el código QR en {vRuta}", "Aceptar");
        }
        #endregion
    }
}
