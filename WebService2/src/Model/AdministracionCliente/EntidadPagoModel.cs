using System.Collections.Generic;

namespace WebService2.Model.AdministracionCliente
{
    /// <summary>
    /// Un lugar de pago como lo entrega el CRM: el grupo (banco o agencia) y su descripcion.
    /// </summary>
    public class EntidadPagoModel
    {
        public string Grupo { get; set; }
        public string Valor { get; set; }
    }

    /// <summary>
    /// Un grupo de la lista agrupada de EntidadPagoView: su titulo y sus lugares de pago.
    /// </summary>
    public class GrupoEntidadPagoModel : List<EntidadPagoModel>
    {
        public string Heading { get; set; }

        public GrupoEntidadPagoModel(string pHeading, IEnumerable<EntidadPagoModel> pEntidades) : base(pEntidades)
        {
            Heading = pHeading;
        }
    }
}
