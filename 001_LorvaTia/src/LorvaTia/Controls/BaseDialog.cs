using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LorvaTia.ViewModel;

namespace LorvaTia.Controls
{
	/// <summary>
	/// The window that hosts a user control whose data context is a DialogWindowVM: title, icon,
	/// size and buttons come from the view model, the frame from its WindowControlTemplate, and the
	/// window's events go to the view model.
	/// </summary>
	public class BaseDialog : Window
	{
		public static readonly ResourceDictionary ResourceDictionary = Load("Templates/Resources.xaml");
		public static readonly ResourceDictionary ButtonTemplatesDictionary = Load("Templates/ButtonTemplates.xaml");
		public static readonly ResourceDictionary WindowTemplatesDictionary = Load("Templates/WindowTemplates.xaml");

		private UserControl m_userControl;

		public BaseDialog()
		{
			Loaded += (s, e) => DialogWindowVM?.OnLoaded(this, e);
			ContentRendered += (s, e) => DialogWindowVM?.OnContentRendered(this, e);
			Closing += (s, e) => DialogWindowVM?.Closing(this, e);
			Closed += (s, e) =>
			{
				m_closed = true;
				if (!m_closedByViewModel)
					DialogWindowVM?.OnClosed();
			};
		}

		private bool m_closed;
		private bool m_closedByViewModel;

		/// <summary>Shown or about to be, and not closed (a closed window cannot be shown again).</summary>
		public bool IsWindowLoaded { get { return !m_closed; } }

		/// <summary>The view model ended the dialog (its Closed event): close the window.</summary>
		private void ViewModelClosed(object sender, EventArgs e)
		{
			if (m_closed) return;
			m_closedByViewModel = true;
			Close();
		}

		private static ResourceDictionary Load(string path)
		{
			return (ResourceDictionary)Application.LoadComponent(new Uri("/LorvaTia;component/" + path, UriKind.Relative));
		}

		public DialogWindowVM DialogWindowVM { get { return DataContext as DialogWindowVM; } }

		public UserControl UserControl
		{
			get { return m_userControl; }
			set
			{
				m_userControl = value;
				DataContext = value.DataContext;
				Content = value;
				var vm = DialogWindowVM;
				if (vm == null) return;
				vm.Closed += ViewModelClosed;
				Template = vm.WindowControlTemplate as ControlTemplate;
				Bind(TitleProperty, "Title");
				Bind(IconProperty, "Icon");
				Bind(ResizeModeProperty, "ResizeMode");
				Bind(SizeToContentProperty, "SizeToContent");
				Bind(TopmostProperty, "Topmost");
				Bind(WindowStyleProperty, "WindowStyle");
				Bind(MinWidthProperty, "MinWidth");
				Bind(MinHeightProperty, "MinHeight");
				if (vm.DefaultWidth > 0) Width = vm.DefaultWidth;
				if (vm.DefaultHeight > 0) Height = vm.DefaultHeight;
			}
		}

		private void Bind(DependencyProperty property, string path)
		{
			SetBinding(property, new Binding(path) { Mode = property == TopmostProperty ? BindingMode.TwoWay : BindingMode.OneWay });
		}

		/// <summary>The dialog is being shown modally (ShowDialog); its shadow (Helper.CreateShadow) then follows the owner's topmost state.</summary>
		public bool IsDialog { get; private set; }

		public new bool? ShowDialog()
		{
			IsDialog = true;
			try { return base.ShowDialog(); }
			finally { IsDialog = false; }
		}
	}
}
