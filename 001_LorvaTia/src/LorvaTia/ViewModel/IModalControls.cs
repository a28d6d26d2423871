using System.ComponentModel;
using System.Windows;

namespace LorvaTia.ViewModel
{
	/// <summary>A window view model that shows dialogs inside itself, as modal controls over its content.</summary>
	public interface IModalControls
	{
		ModalControls ModalControls { get; }
	}

	/// <summary>
	/// The modal controls of one window (drawn over its content by the window template): a shown
	/// control's view model gets the window's view model as owner; its Closed event removes it.
	/// While any is shown the window's own content is disabled.
	/// </summary>
	public class ModalControls : INotifyPropertyChanged
	{
		private readonly DialogWindowVM m_owner;
		private bool m_isMainControlEnabled = true;

		public ModalControls(DialogWindowVM owner)
		{
			m_owner = owner;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public ModalControlsCollection Items { get; } = new ModalControlsCollection();

		/// <summary>Whether the home panel's own part takes input: not under a modal control, nor while its tile menu is open.</summary>
		public bool IsMainControlEnabled
		{
			get { return m_isMainControlEnabled; }
			set { m_isMainControlEnabled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsMainControlEnabled")); }
		}

		/// <summary>Whether the window's content takes input: not while a modal control lies over it.</summary>
		public bool IsContentEnabled
		{
			get { return Items.Count == 0; }
		}

		public void Show(ModalControlItem item)
		{
			var vm = item.UserControl.DataContext as DialogWindowVM;
			if (vm != null)
			{
				vm.Closed += (s, e) => Close(item);
				vm.OnLoaded(m_owner, new RoutedEventArgs());
			}
			Items.Add(item);
			IsMainControlEnabled = false;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsContentEnabled"));
		}

		public void Close(ModalControlItem item)
		{
			Items.Remove(item);
			IsMainControlEnabled = Items.Count == 0;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsContentEnabled"));
		}
	}

	/// <summary>A settings page that saves its edited settings.</summary>
	public interface IProxySettings
	{
		void Save();
	}
}
