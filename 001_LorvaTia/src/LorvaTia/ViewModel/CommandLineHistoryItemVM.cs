/*
 * Wraps one previously sent command so the history list can show its text and send it again.
 * ApplyCommand ignores its parameter and passes only the stored Command text to the owning
 * OutgoingCommandLineVM, which sends it to the peer and moves the entry to the front of its
 * history.
 */
using System.ComponentModel;
using System.Windows.Input;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	[System.Reflection.Obfuscation(Exclude = false, Feature = WpfObfuscations.ObfuscationFeatures)]
	public class CommandLineHistoryItemVM : INotifyPropertyChanged
	{
		public string Command { get; set; }

		public ICommand ApplyCommand { get; private set; }

		public CommandLineHistoryItemVM(OutgoingCommandLineVM commandLineVm, string command)
		{
			_commandLineVm = commandLineVm;
			Command = command;
			ApplyCommand = new CustomCommand(Apply);
		}

		private void Apply(object emptyObject)
		{
			_commandLineVm.ApplyCommand(Command);
		}

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion INotifyPropertyChanged

		private readonly OutgoingCommandLineVM _commandLineVm;
	}
}
