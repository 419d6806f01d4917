/*
 * Holds in Ruta the card payment address that the CRM hands over, and raises a change notification
 * when it is set.
 */
using WebService2.Comun;

namespace WebService2.ViewModel.AdministracionCliente
{
    /// <summary>La pagina de pago con tarjeta cuya direccion entrega el CRM.</summary>
    public class WebPagoViewModel : KViewModelBase
    {
        #region Atributos
        private string _ruta;
        #endregion

        #region Constructores
        public WebPagoViewModel(string pRuta)
        {
            Ruta = pRuta;
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// Filled by the constructor, so it already holds the address when a binding first reads
        /// it.
        /// </summary>
        public string Ruta
        {
            get { return _ruta; }
            set { SetProperty(ref _ruta, value); }
        }
        #endregion
    }
}
