namespace WebService2.DAC.DTO.Autenticacion
{
    /// <summary>Extension (departamento) de la cedula de identidad, como la entrega el CRM.</summary>
    public class ExtensionDto
    {
        public int CodExtension { get; set; }
        public string Sigla { get; set; }
        public string Descripcion { get; set; }
    }
}
