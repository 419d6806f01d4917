/*
 * A month as its numeric IdMes and its NombreMes text.
 */
namespace WebService2.Model.Comun
{
    public class MesModel
    {
        public int IdMes { get; set; }
        public string NombreMes { get; set; }
    }
}
