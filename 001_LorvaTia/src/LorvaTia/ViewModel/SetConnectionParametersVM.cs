using System.ComponentModel;

namespace LorvaTia.ViewModel
{
	/// <summary>The contact that SetConnectionParametersControl edits (id, name, comment).</summary>
	public class SetConnectionParametersVM : INotifyPropertyChanged
	{
		private ContactNode m_contactNode;

		public event PropertyChangedEventHandler PropertyChanged;

		public ContactNode ContactNode
		{
			get { return m_contactNode; }
			set
			{
				m_contactNode = value;
				var handler = PropertyChanged;
				if (handler != null)
					handler(this, new PropertyChangedEventArgs("ContactNode"));
			}
		}
	}
}
