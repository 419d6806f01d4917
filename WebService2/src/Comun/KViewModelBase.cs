using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WebService2.Comun
{
    /// <summary>
    /// Base de los view models y modelos enlazados: avisa a la vista cuando cambia una propiedad.
    /// </summary>
    public class KViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T pCampo, T pValor, [CallerMemberName] string pPropiedad = null)
        {
            if (EqualityComparer<T>.Default.Equals(pCampo, pValor))
                return false;
            pCampo = pValor;
            OnPropertyChanged(pPropiedad);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string pPropiedad = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropiedad));
        }
    }
}
