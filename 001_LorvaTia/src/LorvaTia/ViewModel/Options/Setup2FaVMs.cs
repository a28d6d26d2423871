using System;
using System.Security.Cryptography;
using System.Windows;
using GalroLio.Common;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel.Options
{
	/// <summary>
	/// Two-factor set-up dialog: makes a new secret for the user's authenticator app; OK hands it to
	/// the caller (Parameters, DialogResult true), Cancel leaves 2FA as it was.
	/// </summary>
	public class Setup2FaControlVM : DialogWindowVM
	{
		public Setup2FaControlVM()
		{
			var bytes = new byte[32];
			using (var rng = RandomNumberGenerator.Create())
				rng.GetBytes(bytes);
			const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
			var secret = new char[32];
			for (int i = 0; i < 32; i++)
				secret[i] = alphabet[bytes[i] & 31];
			Parameters = new RaTwoFaParameters { Secret = new string(secret) };
			OkButtonCommand = new CustomCommand(p => End(true));
			CancelButtonCommand = new CustomCommand(p => End(false));
		}

		public RaTwoFaParameters Parameters { get; private set; }
		public string Secret { get { return Parameters.Secret; } }
		public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }
		public override Visibility OkButtonVisibility { get { return Visibility.Visible; } }
		public override Visibility CancelButtonVisibility { get { return Visibility.Visible; } }

		private void End(bool result)
		{
			DialogResult = result;
			OnClosed();
		}
	}

	/// <summary>2FA backup codes dialog: shows the codes and makes new ones on request (CodesChanged: the caller saves).</summary>
	public class Setup2FaAltCodesControlVM : DialogWindowVM
	{
		public Setup2FaAltCodesControlVM()
		{
			var codes = RaConfig.Instance.ServerConfig.TwoFa.AlternativeCodes;
			if (codes.IsEmpty())
				Regenerate();
			RegenerateCommand = new CustomCommand(p => Regenerate());
			OkButtonCommand = new CustomCommand(p => OnClosed());
		}

		public CustomCommand RegenerateCommand { get; private set; }
		public bool CodesChanged { get; private set; }
		public string Codes { get { return string.Join(Environment.NewLine, RaConfig.Instance.ServerConfig.TwoFa.AlternativeCodes.Codes); } }
		public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }
		public override Visibility OkButtonVisibility { get { return Visibility.Visible; } }

		private void Regenerate()
		{
			RaConfig.Instance.ServerConfig.TwoFa.AlternativeCodes.Generate();
			CodesChanged = true;
			OnPropertyChanged("Codes");
		}
	}
}
