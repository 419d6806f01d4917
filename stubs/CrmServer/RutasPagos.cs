namespace CrmServer
{
    public static class RutasPagos
    {
        public static void Mapear(WebApplication pApp, Datos pDatos)
        {
        }
    }
}
