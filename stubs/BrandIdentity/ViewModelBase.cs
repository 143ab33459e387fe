// Stand-in for the brand UI library's view model base, which is not part of this source.
using System.ComponentModel;

namespace JaldeMex.BrandIdentity.Common
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
