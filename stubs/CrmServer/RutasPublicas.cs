namespace CrmServer
{
    public static class RutasPublicas
    {
        public static void Mapear(WebApplication pApp, Datos pDatos)
        {
        }
    }
}
