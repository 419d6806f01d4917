/*
 * Acts as the app's shared root view model. Whichever MainViewModel was constructed last is stored
 * in a static field, and GetInstance hands that object out. It holds the signed-in user name, a
 * few contract and contact fields, and one property per screen view model. It also builds the
 * side-menu entries. The constructor fills in only Inicio; every other screen property stays null
 * until something assigns it. Menu content depends on Usuario, so LoadMenu must be called again
 * after Usuario changes for the profile and logout entries to appear or disappear.
 */
using System;
using System.Collections.ObjectModel;
using WebService2.Helpers;
using WebService2.ViewModel.AdministracionCliente;
using WebService2.ViewModel.Autorizacion;
using WebService2.Views.Autorizacion;

namespace WebService2.ViewModel
{
    public class MainViewModel
    {
        #region Properties


        public String Usuario { set; get; }
        /// <summary>
        /// The stored name in Settings takes priority over the Usuario property. For example, with
        /// Settings.Usuario "x" the result is "Usuario: x" whatever Usuario holds. With
        /// Settings.Usuario empty and Usuario "y" it gives "Usuario: y". When both are null or
        /// empty it gives an empty string.
        /// </summary>
        public String UsuarioMenu
        {
            // Assigned values are discarded; the text is always computed by the getter.
            set
            {

            }

            get
            {
                if (String.IsNullOrEmpty(Settings.Usuario))
                {
                    if (String.IsNullOrEmpty(Usuario))
                        return String.Empty;
                    else
                        return "Usuario: " + Usuario;
                }
                else
                    return "Usuario: " + Settings.Usuario;
            }

        }

        public Int64 IdDocumentoCO { set; get; }
        public String NumeroPlan { set; get; }
        public String Producto { set; get; }
        public String CorreoElectronico { set; get; }
        public String NombreTitular { set; get; }

        public ObservableCollection<MenuItemViewModel> Menus { get; set; }

        //  Administracion Cliente
        public ImagenQrViewModel ImagenQr { get; set; }
        public ReenvioFacturaViewModel ReenvioFactura { get; set; }

        // Autorizacion
        public InicioContratoViewModel InicioContrato { get; set; }
        public LoginUsuarioViewModel LoginUsuario { get; set; }


        //  Administracion Cliente
        public InicioViewModel Inicio { get; set; }

        // Autorizacion
        public ConfirmarSmsViewModel ConfirmarSms { get; set; }
        public RegistroViewModel Registro { get; set; }
        public PerfilViewModel Perfil { get; set; }
        public CambiarPasswordViewModel CambiarPassword { get; set; }

        //  Administracion Cliente
        public EntidadPagoViewModel EntidadPago { get; set; }
        public CiudadObituarioViewModel CiudadObituario { get; set; }
        public ObituarioViewModel Obituario { get; set; }
        public ObituarioEntierroViewModel ObituarioEntierro { get; set; }
        public ContratosPagosViewModel ContratosPagos { get; set; }
        public ContratoViewModel Contrato { get; set; }
        public LoginViewModel Login { get; set; }
        public OlvidePasswordViewModel OlvidePassword { get; set; }

        public ListaContratosViewModel ListaContratos { get; set; }
        public DetalleContratoViewModel DetalleContrato { get; set; }
        public DetalleDeudaContratoViewModel DetalleDeudaContrato { get; set; }
        public DetalleDeudaContratoPromocionViewModel DetalleDeudaContratoPromocion { get; set; }
        public InhumadosViewModel Inhumados { get; set; }
        public CiudadEntidadPagoViewModel CiudadEntidadPago { get; set; }
        public DetallePagosContratoViewModel DetallePagosContrato { get; set; }
        public DetallePagosMantenimientoContratoViewModel DetallePagosMantenimientoContrato { get; set; }
        public WebPagoViewModel WebPago { get; set; }
        public ListaPromocionViewModel ListaPromocion { get; set; }
        public ConfirmacionPagoViewModel ConfirmacionPago { get; set; }

        #endregion     

        #region Singleton

        /// <summary>
        /// Set by every constructor call, so a second `new MainViewModel()` replaces the instance
        /// that GetInstance returns.
        /// </summary>
        static MainViewModel instance;

        #endregion

        #region Constructors

        /// <summary>
        /// The static instance is assigned first, so code run later in this constructor that calls
        /// GetInstance gets this object rather than building another.
        /// </summary>
        public MainViewModel()
        {

            instance = this;

            // Administracion Cliente
            Inicio = new InicioViewModel();

            // Usuario is still null at this point, so the first menu built here has six items and
            // no profile or logout entry.
            LoadMenu();
        }

        /// <summary>
        /// Lazily creates the shared view model on first use and returns the stored one afterwards.
        /// </summary>
        public static MainViewModel GetInstance()
        {

            if (instance == null)
            {
                // The constructor stores itself in instance, so later calls return this same
                // object.
                return new MainViewModel();
            }

            return instance;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Each call builds a new collection and replaces Menus instead of clearing the existing
        /// one. Anything holding the old collection keeps the old items.
        /// </summary>
        public void LoadMenu()
        {
            Menus = new ObservableCollection<MenuItemViewModel>();
           
            // Only the Usuario property decides this; a name held only in Settings.Usuario does
            // not add the profile entry. With a user, the menu has eight items: profile first,
            // then the six fixed entries, then logout.
            if (!string.IsNullOrEmpty(Usuario))
            {
                Menus.Add(
                new MenuItemViewModel
                {
                    Icon = "icono_perfil.png",
                    PageName = "PERFIL",
                    Title = "MI PERFIL",
                }
                );
            }

            // These six entries are added in the same order whether or not a user is set; PageName
            // is the key that tells menu targets apart.
            Menus.Add(
                new MenuItemViewModel
                {
                    Icon = "Pagar_v.png",
                    PageName = "PAGOS",
                    Title = "PAGOS ON-LINE",

                }
            );

            Menus.Add(
                new MenuItemViewModel
                {
                    Icon = "ic_localizacion_green.png",
                    PageName = "DONDE_PAGAR",
                    Title = "CANALES DE PAGO",

                }
            );

            Menus.Add(
                new MenuItemViewModel
                {
                    Icon = "Obituarios_v.png",
                    PageName = "OBITUARIOS",
                    Title = "OBITUARIOS",
                }
            );

            Menus.Add(
                new MenuItemViewModel
                {
                    Icon = "Inhumados_v.png",
                    PageName = "INHUMADOS",
                    Title = "INHUMADOS",
                }
            );
            Menus.Add(
                new MenuItemViewModel
                {
                    Icon = "Promociones_v.png",
                    PageName = "PROMOCIONES",
                    Title = "CAMPAÑAS",
                }
            );
            Menus.Add(
                new MenuItemViewModel
                {
                    Icon = "ic_chat_green.png",
                    PageName = "CONSULTA",
                    Title = "REALIZAR CONSULTA",
                }
            );

            // Logout is appended last so it sits at the bottom of the menu, and it appears only
            // under the same Usuario condition as the profile entry.
            if (!string.IsNullOrEmpty(Usuario))
            {
                Menus.Add(
                    new MenuItemViewModel
                    {
                        Icon = "exit.png",
                        PageName = "LOGOUT",
                        Title = "CERRAR SESION",
                    }
                );
            }


        }
        #endregion

    }
}
