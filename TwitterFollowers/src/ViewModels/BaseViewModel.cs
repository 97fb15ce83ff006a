/*
 * Base for view models that supplies a single PropertyChanged event and a shared IsBusy flag,
 * which pages bind to in order to show activity.
 */
using System.ComponentModel;

namespace TwitterFollowers.ViewModels
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Impl

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Returns silently when nothing is subscribed or when the name is null or empty.
        /// </summary>
        protected void PropertyHasChanged(string propertyName)
        {
            if (PropertyChanged == null || string.IsNullOrEmpty(propertyName))
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                // Assigning the current value raises no notification.
                if (_isBusy == value)
                    return;

                _isBusy = value;
                OnPropertyChanged("IsBusy");
                PropertyHasChanged("IsBusy");         
            }
        }

        protected BaseViewModel()
        {
            
        }

        /// <summary>
        /// Virtual so subclasses can hook changes; the handler is copied first so the null check
        /// and the call see the same delegate.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
