using System.Windows;
using LorvaTia.Properties;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>Edits one address-book contact (a copy); OK with an Id ends with DialogResult true.</summary>
	public class EditAddressBookControlVM : DialogWindowVM
	{
		private GalroLio.Common.RaClientAddressBookItem m_item;

		public EditAddressBookControlVM()
		{
			Title = Resources.strAddressBookTitle;
			OkButtonText = Resources.btnOk_NoShortcut_Text;
			CancelButtonText = Resources.btnCancel_NoShortcut_Text;
			OkButtonVisibility = Visibility.Visible;
			CancelButtonVisibility = Visibility.Visible;
			OkButtonIsDefault = true;
			OkButtonCommand = new CustomCommand(new CustomCommandParameters { ExecuteMethod = p => Close(true), CanExecuteMethod = p => Item != null && !string.IsNullOrWhiteSpace(Item.Id) });
			CancelButtonCommand = new CustomCommand(p => Close(false));
		}

		public GalroLio.Common.RaClientAddressBookItem Item
		{
			get { return m_item; }
			set { m_item = value; OnPropertyChanged("Item"); }
		}

		public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }

		public void SetModalDialogMode()
		{
			DialogMargin = new Thickness(0);
		}

		private void Close(bool result)
		{
			if (result)
				Item.Id = Item.Id.Trim();
			DialogResult = result;
			OnClosed();
		}
	}

	/// <summary>Shows a text (the EULA) in a dialog with a Close button.</summary>
	public class ViewTextControlVM : DialogWindowVM
	{
		private string m_text;

		public ViewTextControlVM()
		{
			CancelButtonText = Resources.btnClose_Text;
			CancelButtonVisibility = Visibility.Visible;
			CancelButtonCommand = new CustomCommand(p => OnClosed());
		}

		public string Text
		{
			get { return m_text; }
			set { m_text = value; OnPropertyChanged("Text"); }
		}

		public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }
		public override ResizeMode ResizeMode { get { return ResizeMode.CanResize; } }
		public override int DefaultWidth { get { return 640; } }
		public override int DefaultHeight { get { return 520; } }
	}
}
