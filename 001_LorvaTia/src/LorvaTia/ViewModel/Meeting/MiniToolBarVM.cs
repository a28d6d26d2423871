using System;
using System.ComponentModel;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel.Meeting
{
	public class MiniToolBarVM : INotifyPropertyChanged
	{
		#region INotifyPropertyChanged member

		/// <summary>
		/// PropertyChanged event handler member
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Notifies about property value changed
		/// </summary>
		/// <param name="propertyName">Name of changed property</param>
		protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
		{
			// Copying the handler to a local first means a subscriber leaving between the null
			// check and the call cannot cause a null reference.
			var propertyChanged = PropertyChanged;
			if (propertyChanged != null)
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		public CustomCommand ToggleSoundMuteCommand { get; protected set; }
		public CustomCommand ShowVolumeControlCommand { get; protected set; }

		/// <summary>
		/// Gets or sets the ConnectionControlVM property
		/// </summary>
		/// <value>
		/// A <see cref="ConnectionControlVM"/> representing control view model
		/// </value>
		public ConnectionControlVM ConnectionControlVM
		{
			get
			{
				return m_connectionControlVM;
			}
			set
			{
				m_connectionControlVM = value;
				OnPropertyChanged(nameof(ConnectionControlVM));
			}
		}
		private ConnectionControlVM m_connectionControlVM;

		public MiniToolBarVM()
		{
			// The mute command only flips the shared RaAudio flag, so every toolbar instance
			// toggles the same state rather than keeping its own.
			ToggleSoundMuteCommand = new CustomCommand(owner =>
			{
				GalroLio.Common.RaAudio.Instance.RecordedSoundOutEnabled = !GalroLio.Common.RaAudio.Instance.RecordedSoundOutEnabled;
			});

			// The command parameter is passed through unchanged to MainMenuVM together with the
			// shared audio instance.
			ShowVolumeControlCommand = new CustomCommand(parameter =>
			{
				(MainMenuVM.Instance).ShowVolumeControl(parameter, GalroLio.Common.RaAudio.Instance);
			});
		}
	}
}
