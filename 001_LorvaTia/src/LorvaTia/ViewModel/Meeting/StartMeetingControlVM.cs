using System.Windows;
using System.Windows.Controls;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel.Meeting
{
	public class StartMeetingControlVM : DialogWindowVM
	{
		#region UC properties

		/// <summary>
		/// Gets or sets the CurrentUserControl property
		/// </summary>
		/// <value>
		/// A <see cref="UserControl"/> representing the current UserControl to be displayed
		/// </value>
		public UserControl CurrentUserControl
		{
			get
			{
				return m_currentUserControl;
			}
			set
			{
				m_currentUserControl = value;
				OnPropertyChanged(nameof(CurrentUserControl));
			}
		}
		private UserControl m_currentUserControl;

		/// <summary>
		/// Gets or sets the SelectApplicationControl property
		/// </summary>
		/// <value>
		/// A <see cref="SelectApplicationControl"/> representing the selection applications control
		/// </value>
		public Controls.SelectApplicationControl SelectApplicationControl
		{
			get
			{
				return selectApplicationControl;
			}
			set
			{
				selectApplicationControl = value;
				OnPropertyChanged(nameof(SelectApplicationControl));
			}
		}
		private Controls.SelectApplicationControl selectApplicationControl;

		#endregion UC properties

		#region DialogWindowVM member

		/// <summary>
		/// Determines whether window is full screen
		/// </summary>
		/// <value>
		/// <c>true</c> if window is full screen; otherwise, <c>false</c>
		/// </value>
		public override bool IsFullScreen
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the title bar visibility.
		/// </summary>
		/// <value>
		/// The title bar visibility.
		/// </value>
		public override Visibility TitleBarVisibility
		{
			get
			{
				return Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Gets the bottom panel visibility.
		/// </summary>
		/// <value>
		/// The bottom panel visibility.
		/// </value>
		public override Visibility BottomPanelVisibility
		{
			get
			{
				return Visibility.Visible;
			}
		}

		/// <summary>
		/// Gets the Ok button visibility.
		/// </summary>
		/// <value>
		/// The Ok button visibility.
		/// </value>
		public override Visibility OkButtonVisibility
		{
			get
			{
				return Visibility.Visible;
			}
		}

		/// <summary>
		/// Determines whether Ok button is default
		/// </summary>
		/// <value>
		/// <c>true</c> if Ok button is default; otherwise, <c>false</c>
		/// </value>
		public override bool OkButtonIsDefault
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the Cancel button visibility.
		/// </summary>
		/// <value>
		/// The Cancel button visibility.
		/// </value>
		public override Visibility CancelButtonVisibility
		{
			get
			{
				return Visibility.Visible;
			}
		}

		#endregion DialogWindowVM member

		/// <summary>
		/// Initializes a new instance of the <see cref="StartMeetingControlVM"/> class
		/// </summary>
		public StartMeetingControlVM()
		{
			// Zero margin lets the content fill the full-screen window to its edges.
			ControlMargin = new Thickness(0);

			// Cancel and Ok share CloseControl and differ only in the result they report, false or
			// true.
			CancelButtonCommand = new CustomCommand(parameter =>
			{
				CloseControl(result: false);
			});

			OkButtonCommand = new CustomCommand(OKButtonClick);
		}

		/// <summary>
		/// Initializes this instance
		/// </summary>
		public void Init()
		{
			// SelectApplicationControl must already be assigned before Init is called; otherwise
			// the dialog shows no content, since only the reference is copied.
			CurrentUserControl = SelectApplicationControl;
		}

		/// <summary>
		/// Handles the button's click event
		/// </summary>
		/// <param name="parameter">The event parameter</param>
		private void OKButtonClick(object parameter)
		{
			CloseControl(result: true);
		}

		/// <summary>
		/// Closes control
		/// </summary>
		/// <param name="result">The dialog box's Result value</param>
		private void CloseControl(bool? result)
		{
			// DialogResult is set before closing so the owner sees the result when the close is
			// handled.
			DialogResult = result;
			// When hosted by an owner view model, closing goes through OnClosed; the window is
			// closed directly only when there is no owner view model, and if neither is set
			// nothing is closed.
			if (OwnerWindowVM != null)
			{
				OnClosed();
			}
			else if (OwnerWindow != null)
			{
				OwnerWindow.Close();
			}
		}
	}
}
