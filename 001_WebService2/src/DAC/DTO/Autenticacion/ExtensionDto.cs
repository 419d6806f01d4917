namespace WebService2.DAC.DTO.Autenticacion
{
    public class ExtensionDto
    {
        public string CodExtension { get; set; }
        public string Descripcion { get; set; }
    }
}
