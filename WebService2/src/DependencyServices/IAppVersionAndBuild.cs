namespace WebService2.DependencyServices
{
    /// <summary>
    /// Lo implementa cada plataforma: devuelve la version de la aplicacion.
    /// </summary>
    public interface IAppVersionAndBuild
    {
        string GetVersionNumber();
    }
}
