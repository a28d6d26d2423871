using System;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls.Activation
{
	/// <summary>One choice of the licence dialog: its kind, its text and whether it is offered.</summary>
	public class ActivationTypeVM
	{
		public ActivationType.ActivationTypeEnum Type { get; set; }
		public string Text { get; set; }
		public bool Enabled { get; set; } = true;
		public System.Windows.Visibility Visibility { get; set; } = System.Windows.Visibility.Visible;
		public bool Checked { get; set; }
	}

	/// <summary>
	/// The licence dialog's list of activation kinds, one radio button per visible entry of
	/// ActivationTypes.
	/// </summary>
	public class ActivationType : UserControl
	{
		public enum ActivationTypeEnum
		{
			License,
			Trial,
			SwitchTrialEdition,
			Free
		}

		private readonly FlowLayoutPanel m_buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };

		public ActivationType()
		{
			Controls.Add(m_buttons);
		}

		public ActivationTypeCollectionVM ActivationTypes { get; } = new ActivationTypeCollectionVM();

		public event EventHandler SelectedTypeChanged;

		public ActivationTypeVM Selected
		{
			get
			{
				foreach (var item in ActivationTypes)
					if (item.Checked) return item;
				return null;
			}
		}

		/// <summary>Checks the entry of the kind and rebuilds the buttons.</summary>
		public void Select(ActivationTypeEnum type)
		{
			foreach (var item in ActivationTypes)
				item.Checked = item.Type == type;
			RefreshButtons();
		}

		public void RefreshButtons()
		{
			m_buttons.Controls.Clear();
			foreach (var item in ActivationTypes)
			{
				if (item.Visibility != System.Windows.Visibility.Visible) continue;
				var entry = item;
				var button = new RadioButton { Text = item.Text, Enabled = item.Enabled, Checked = item.Checked, AutoSize = true };
				button.CheckedChanged += (s, e) =>
				{
					if (!((RadioButton)s).Checked) return;
					foreach (var other in ActivationTypes) other.Checked = other == entry;
					SelectedTypeChanged?.Invoke(this, EventArgs.Empty);
				};
				m_buttons.Controls.Add(button);
			}
		}
	}
}
