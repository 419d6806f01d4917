/*
 * Wraps any item with a Selected flag; both setters use SetProperty, so PropertyChanged fires only
 * when a value really changes.
 */
using WebService2.Comun;

namespace WebService2.Model.Comun
{
    public class SelectableData<T> : KViewModelBase
    {
        private T _data;
        private bool _selected;

        public T Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value); }
        }

        public bool Selected
        {
            get { return _selected; }
            set { SetProperty(ref _selected, value); }
        }
    }
}
