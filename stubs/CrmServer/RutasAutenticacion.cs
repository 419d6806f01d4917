namespace CrmServer
{
    public static class RutasAutenticacion
    {
        public static void Mapear(WebApplication pApp, Datos pDatos)
        {
        }
    }
}
