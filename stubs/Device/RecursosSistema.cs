// Stand-in for the phone (the Android head): the system resources Forms asks the platform for
// (the Device.Styles label styles), registered in DependencyService by DispositivoTexto.Iniciar.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace WebService2.Dispositivo
{
    public sealed class RecursosSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var recursos = new ResourceDictionary();
            foreach (var clave in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey,
                Device.Styles.BodyStyleKey, Device.Styles.CaptionStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
            {
                recursos[clave] = new Style(typeof(Label));
            }
            return recursos;
        }
    }
}
