namespace CrmServer
{
    public static class RutasContratos
    {
        public static void Mapear(WebApplication pApp, Datos pDatos)
        {
        }
    }
}
