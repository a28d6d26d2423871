using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GalroLio.Common;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	/// <summary>
	/// The video player window: plays a recorded session file (WPF MediaPlayer drawn into the
	/// window's image), play/pause, seek by slider or arrow keys, volume, open another file, full
	/// screen with a toolbox that hides itself.
	/// </summary>
	public class VideoPlayerWindowVM : DialogWindowVM
	{
		private const string ClsName = "VideoPlayerWindowVM";
		private static readonly TimeSpan MoveStep = TimeSpan.FromSeconds(5);

		private readonly MediaPlayer m_player = new MediaPlayer();
		private readonly DispatcherTimer m_positionTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
		private readonly DispatcherTimer m_hideToolBoxTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
		private string m_fileName;
		private bool m_isPlaying;
		private bool m_sliderDragInProgress;
		private double m_position;
		private bool m_fullScreenMode;
		private WindowState m_stateBeforeFullScreen;
		private Visibility m_toolBoxVisibility = Visibility.Visible;
		private Visibility m_volumeControlVisibility = Visibility.Collapsed;

		public VideoPlayerWindowVM()
		{
			Images = new ObservableCollection<ImageSource> { new DrawingImage(new VideoDrawing { Player = m_player, Rect = new Rect(0, 0, 800, 600) }) };
			m_player.MediaOpened += (s, e) =>
			{
				var drawing = (VideoDrawing)((DrawingImage)Images[0]).Drawing;
				drawing.Rect = new Rect(0, 0, Math.Max(1, m_player.NaturalVideoWidth), Math.Max(1, m_player.NaturalVideoHeight));
				OnPropertyChanged("Duration");
			};
			m_player.MediaEnded += (s, e) => IsPlaying = false;
			m_player.MediaFailed += (s, e) => ShowMessageBox(new MessageBoxParameters { MessageText = e.ErrorException.Message, MessageBoxImage = MessageBoxImage.Error });
			m_positionTimer.Tick += (s, e) => { if (!m_sliderDragInProgress) { m_position = m_player.Position.TotalSeconds; OnPropertyChanged("Position"); } };
			m_hideToolBoxTimer.Tick += (s, e) => { m_hideToolBoxTimer.Stop(); if (FullScreenMode) ToolBoxVisibility = Visibility.Collapsed; };
			PlayPauseCommand = new CustomCommand(parameter => TogglePlayPause());
			OpenCommand = new CustomCommand(SelectFile);
			VolumeCommand = new CustomCommand(parameter => ShowVolumeControl(parameter as Button));
		}

		public override string Title { get { return string.IsNullOrEmpty(m_fileName) ? RaConfigStatic.ProductDisplayName : Path.GetFileName(m_fileName) + " - " + RaConfigStatic.ProductDisplayName; } }
		public override ResizeMode ResizeMode { get { return ResizeMode.CanResize; } }
		public override SizeToContent SizeToContent { get { return SizeToContent.Manual; } }

		/// <summary>The file the window opens when it loads.</summary>
		public string PredefinedVideoFileName { get; set; }

		public ObservableCollection<ImageSource> Images { get; private set; }
		public ICommand PlayPauseCommand { get; private set; }
		public ICommand OpenCommand { get; private set; }
		public ICommand VolumeCommand { get; private set; }

		public bool IsPlaying { get { return m_isPlaying; } private set { m_isPlaying = value; OnPropertyChanged("IsPlaying"); OnPropertyChanged("PlayPauseText"); } }
		public string PlayPauseText { get { return m_isPlaying ? "Pause" : "Play"; } }

		public double Duration { get { return m_player.NaturalDuration.HasTimeSpan ? m_player.NaturalDuration.TimeSpan.TotalSeconds : 0; } }

		/// <summary>Seconds played; setting it (the slider) seeks unless a drag is under way.</summary>
		public double Position
		{
			get { return m_position; }
			set { m_position = value; if (!m_sliderDragInProgress) m_player.Position = TimeSpan.FromSeconds(value); OnPropertyChanged("Position"); }
		}

		/// <summary>While the slider is dragged the position is not followed; the drop seeks.</summary>
		public bool SliderDragInProgress
		{
			get { return m_sliderDragInProgress; }
			set { m_sliderDragInProgress = value; if (!value) Position = m_position; }
		}

		public double Volume { get { return m_player.Volume; } set { m_player.Volume = value; OnPropertyChanged("Volume"); } }
		public bool IsMuted { get { return m_player.IsMuted; } set { m_player.IsMuted = value; OnPropertyChanged("IsMuted"); } }

		public bool FullScreenMode { get { return m_fullScreenMode; } private set { m_fullScreenMode = value; OnPropertyChanged("FullScreenMode"); } }
		public Visibility ToolBoxVisibility { get { return m_toolBoxVisibility; } private set { m_toolBoxVisibility = value; OnPropertyChanged("ToolBoxVisibility"); } }
		public Visibility VolumeControlVisibility { get { return m_volumeControlVisibility; } private set { m_volumeControlVisibility = value; OnPropertyChanged("VolumeControlVisibility"); } }

		public override void OnLoaded(object sender, RoutedEventArgs e)
		{
			base.OnLoaded(sender, e);
			if (!string.IsNullOrEmpty(PredefinedVideoFileName))
				Open(PredefinedVideoFileName);
		}

		private void Open(string fileName)
		{
			try
			{
				m_fileName = fileName;
				m_player.Open(new Uri(Path.GetFullPath(fileName)));
				m_player.Play();
				IsPlaying = true;
				m_positionTimer.Start();
				OnPropertyChanged("Title");
			}
			catch (Exception ex)
			{
				LogHelper.LogInfo(string.Format("{0}.Open", ClsName), ex);
				ShowMessageBox(new MessageBoxParameters { MessageText = ex.Message, MessageBoxImage = MessageBoxImage.Error });
			}
		}

		public void SelectFile(object parameter)
		{
			var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Video files|*.wmv;*.mp4;*.avi|All files|*.*" };
			if (dialog.ShowDialog(OwnerWindow) == true)
				Open(dialog.FileName);
		}

		public void TogglePlayPause()
		{
			if (string.IsNullOrEmpty(m_fileName))
				return;
			if (IsPlaying)
				m_player.Pause();
			else
				m_player.Play();
			IsPlaying = !IsPlaying;
		}

		public void Move(bool forward)
		{
			var position = m_player.Position + (forward ? MoveStep : -MoveStep);
			Position = Math.Max(0, Math.Min(Duration, position.TotalSeconds));
		}

		public void ShowVolumeControl(Button button)
		{
			VolumeControlVisibility = VolumeControlVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
		}

		public void SetFullScreenMode(bool fullScreen)
		{
			if (OwnerWindow == null || fullScreen == FullScreenMode)
				return;
			FullScreenMode = fullScreen;
			if (fullScreen)
			{
				m_stateBeforeFullScreen = OwnerWindow.WindowState;
				OwnerWindow.WindowStyle = WindowStyle.None;
				OwnerWindow.WindowState = WindowState.Normal;
				OwnerWindow.WindowState = WindowState.Maximized;
			}
			else
			{
				OwnerWindow.WindowStyle = WindowStyle.SingleBorderWindow;
				OwnerWindow.WindowState = m_stateBeforeFullScreen;
				ToolBoxVisibility = Visibility.Visible;
			}
		}

		/// <summary>Leaves full screen when the window lost the keyboard to another window.</summary>
		public bool ResetFullScreenModeRequired()
		{
			return FullScreenMode && OwnerWindow != null && !OwnerWindow.IsActive;
		}

		public void SetFullScreenModeVideo(bool fullScreen)
		{
			SetFullScreenMode(fullScreen);
		}

		/// <summary>Shows (show) or hides the toolbox; in full screen a shown toolbox hides itself again.</summary>
		public void BeginAnimationToolBox(bool show, bool immediately)
		{
			m_hideToolBoxTimer.Stop();
			ToolBoxVisibility = show || !FullScreenMode ? Visibility.Visible : Visibility.Collapsed;
		}

		public void BeginAfterCloseAnimationToolBox()
		{
			m_hideToolBoxTimer.Stop();
			m_hideToolBoxTimer.Start();
		}

		/// <summary>In full screen the mouse brings the toolbox back for a moment.</summary>
		public void AnimationToolBox(MouseEventArgs e)
		{
			if (!FullScreenMode)
				return;
			BeginAnimationToolBox(true, false);
			BeginAfterCloseAnimationToolBox();
		}

		public void OnLocationChanged()
		{
			VolumeControlVisibility = Visibility.Collapsed;
		}

		/// <summary>The window closed: the player and its timers stop.</summary>
		public new void Closed(object sender, EventArgs e)
		{
			m_positionTimer.Stop();
			m_hideToolBoxTimer.Stop();
			m_player.Close();
			OnClosed();
		}
	}
}
