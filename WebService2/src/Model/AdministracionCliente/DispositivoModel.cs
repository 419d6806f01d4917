/*
 * Device registration that RegistrarDispositivoApp posts unchanged; each property name becomes its
 * JSON key in the body.
 */
namespace WebService2.Model.AdministracionCliente
{
    public class DispositivoModel
    {
        public string IdUsuario { get; set; }
        public string Estado { get; set; }
        public string IdDispositivo { get; set; }
        public string Llave { get; set; }
        public string Descripcion { get; set; }
    }
}
