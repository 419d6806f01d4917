/*
 * Plain container for a user's login data: password, person id, email, login type and user id.
 * Each is a string field behind a pass-through property with no checks.
 */
namespace WebService2.Model.AdministracionCliente
{
    public class UsuarioModel
    {

        /// <summary>
        /// Each value is kept exactly as assigned, and this class changes none of them.
        /// </summary>
        string contrasena;

        public string Contrasena
        {
            get { return contrasena; }
            set { contrasena = value; }
        }
        string idPersona;

        public string IdPersona
        {
            get { return idPersona; }
            set { idPersona = value; }
        }
        string email;
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        string tipoLogin;
        public string TipoLogin
        {
            get { return tipoLogin; }
            set { tipoLogin = value; }
        }

        string idUsuario;
        public string IdUsuario
        {
            get { return idUsuario; }
            set { idUsuario = value; }
        }
    }
}
