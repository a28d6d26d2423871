using System.ComponentModel;
using System.Reflection;

namespace LorvaTia.ViewModel.Invitations
{
    /// <summary>The message sent to the maker of a reverted invitation when it is refused.</summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class EnterRefusalMessageVM : INotifyPropertyChanged
    {
        private string m_message;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Message
        {
            get { return m_message; }
            set
            {
                m_message = value;
                var handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("Message"));
            }
        }
    }
}
