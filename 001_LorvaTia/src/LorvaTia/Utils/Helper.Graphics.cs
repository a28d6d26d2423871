/*
 * Draws a soft drop shadow behind a WPF window by placing a second borderless, transparent
 * ShadowWindow behind it and keeping that window in step with the real one. CreateShadow makes the
 * shadow ShadowSize wider on each side and taller at the bottom, and links the two windows by
 * ownership. It hooks the window's move, resize, state, visibility and close events, plus
 * ResizingWP from IResizeWindowWP windows, so the shadow follows it and closes with it. NativeWin
 * wraps the user32 calls that add extended window styles once a handle exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using LorvaTia.ViewModel;
using LorvaTia.Controls;
using LorvaTia.Shared.WPF.Controls;

namespace LorvaTia.Utils
{
    partial class Helper
	{

		#region Nested type: NativeWin
        
		public static class NativeWin
		{
			#region Nested type: ExtendedWindowStyles

			[Flags]
			public enum ExtendedWindowStyles
			{
				WS_EX_TOOLWINDOW = 0x00000080,
				WS_EX_RTLREADING = 0x00002000,
				WS_EX_RIGHT = 0x00001000,
			}
			#endregion

			#region Nested type: GetWindowLongFields

			public enum GetWindowLongFields
			{
				GWL_EXSTYLE = (-20)
				
			}
			#endregion

			[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowLong")]
			public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

			[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
			private static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

			[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
			private static extern int IntSetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
			
			[System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetLastError")]
			public static extern void SetLastError(int dwErrorCode);

			/// <summary>
			/// Calls SetWindowLong in a 32-bit process and SetWindowLongPtr in a 64-bit one, and
			/// returns the previous value of the field.
			/// </summary>
			public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
			{
				var err = 0;
				var result = IntPtr.Zero;
				// Win32 SetWindowLong doesn't clear error on success
				SetLastError(0);

				// IntPtr.Size is 4 only in a 32-bit process, where the new value is narrowed to
				// int before the call.
				if (IntPtr.Size == 4)
				{
					// use SetWindowLong
					var tempResult = IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
					err = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
					result = new IntPtr(tempResult);
				}
				else
				{
					// use SetWindowLongPtr
					result = IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);
					err = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
				}

				// A zero result can also be a valid previous value, which is why the last error is
				// cleared first and an exception is thrown only when zero comes with a nonzero
				// error code.
				if ((result == IntPtr.Zero) && (err != 0))
				{
					throw new System.ComponentModel.Win32Exception(err);
				}

				return result;
			}
			/// <summary>
			/// Casting the 64-bit value to int keeps only its low 32 bits in the default unchecked
			/// context.
			/// </summary>
			private static int IntPtrToInt32(IntPtr intPtr)
			{
				return (int)intPtr.ToInt64();
			}
		}
		#endregion

		/// <summary>
		/// Shadow thickness, used by CreateShadow as the left, right and bottom margin of the white
		/// panel and as the offset between window and shadow.
		/// </summary>
		public static int ShadowSize
		{
			get
			{
				return 25;
			}
		}

		/// <summary>
		/// Opens a 400 by 400 test window with right-to-left text; the RTL reading and
		/// right-aligned extended styles are added in Loaded because the window handle exists only
		/// from then on.
		/// </summary>
		public static void CreateArabWin()
		{
			var wnd = new Window();
			
			wnd.Width = 400;
			wnd.Height = 400;

			var txt = new TextBlock();
			txt.HorizontalAlignment = HorizontalAlignment.Stretch;
			txt.VerticalAlignment = VerticalAlignment.Stretch;
				
			txt.Text = "If the shell language is Hebrew, Arabic, or another language that supports reading-order alignment, the window text is displayed using right-to-left reading-order properties. For other languages, the style is ignored.";
			txt.FlowDirection = FlowDirection.RightToLeft;
			txt.TextWrapping = TextWrapping.Wrap;

			wnd.Content = txt;

			wnd.Loaded += (sender, e) =>
								 {
										var w = sender as Window;
									 	var wih = new WindowInteropHelper(w);
									 	var exStyle = (int)NativeWin.GetWindowLong(wih.Handle, (int)NativeWin.GetWindowLongFields.GWL_EXSTYLE) | (int)(NativeWin.ExtendedWindowStyles.WS_EX_RTLREADING | NativeWin.ExtendedWindowStyles.WS_EX_RIGHT);
									 	NativeWin.SetWindowLong(wih.Handle, (int)NativeWin.GetWindowLongFields.GWL_EXSTYLE, (IntPtr)exStyle);
								 };
			
			wnd.Show();
		}

		/// <summary>
		/// Returns the shadow window, or null when wnd's owner is a ShadowWindow with a non-null
		/// Tag, when wnd cannot take the shadow as its owner, or when any step throws.
		/// </summary>
		public static Window CreateShadow(Window wnd)
		{
			try
			{
				if (wnd.Owner != null && wnd.Owner.Tag != null && (wnd.Owner as ShadowWindow) != null)
				{
					// wnd owner is ShadowWindow
					return null;
				}

				int shadowSize = ShadowSize;
				var margin = shadowSize;
				var pan = new Grid();
				// The white panel fills the shadow window except for ShadowSize on the left, right
				// and bottom, so it sits behind wnd and its drop shadow shows in that border.
				pan.Margin = new Thickness(margin, 0, margin, margin);
				pan.Background = new SolidColorBrush(Colors.White);
				var dse = new DropShadowBitmapEffect();
				dse.Color = Colors.Black;

				dse.ShadowDepth = 3;
				pan.BitmapEffect = dse;

				var wndShadow = new ShadowWindow(wnd, shadowSize);
				
				// Kept off screen until its real size and position are set just before Show.
				wndShadow.Left = -2000;
				wndShadow.Top = -2000;
				wndShadow.ResizeMode = ResizeMode.CanResize;
				wndShadow.AllowsTransparency = true;
				wndShadow.ShowInTaskbar = false;
				wndShadow.WindowStyle = WindowStyle.None;
				wndShadow.Content = pan;
				wndShadow.Background = null;
				wndShadow.Focusable = false;
				wndShadow.Topmost = wnd.Topmost;
				
				wndShadow.ParentShadow = wnd;

				var txt = new TextBlock();
				txt.Foreground = new SolidColorBrush(Colors.Black);
				txt.HorizontalAlignment = HorizontalAlignment.Stretch;
				txt.VerticalAlignment = VerticalAlignment.Stretch;
				txt.TextWrapping = TextWrapping.Wrap;
				pan.Children.Add(txt);

				var isModalWindow = false;


				// The view model comes from wnd's DataContext or, for a BaseDialog, from its
				// UserControl; only a BaseDialog can mark the window as modal.
				var vmWnd = wnd.DataContext as DialogWindowVM;
				if (vmWnd == null)
				{
					var basedlg = wnd as BaseDialog;
					if(basedlg != null)
					{
						vmWnd = basedlg.UserControl.DataContext as DialogWindowVM;
						isModalWindow = basedlg.IsDialog;
					}
				}
				
				//Set Topmost
				var owner = wnd.Owner;
				// For a modal window with a topmost owner both windows become topmost; otherwise
				// the shadow copies the view model's Topmost now and on each later Topmost change,
				// re-activating itself after each change.
				if (isModalWindow && owner != null && owner.Topmost)
				{
					//To fix topmost bug in VMware "OrderOrIntended" (http://www.vmware.com/support/workstation/doc/releasenotes_ws650.html)
					wnd.Topmost = wndShadow.Topmost = true;
				}
				else if (vmWnd != null)
				{
					wndShadow.Topmost = vmWnd.Topmost;
					Logger.Debug("#Shadow Set Topmost= " + vmWnd.Topmost);
					vmWnd.PropertyChanged += (s, e) =>
					{
						if (e.PropertyName == Window.TopmostProperty.Name)
						{
							var vm = s as DialogWindowVM;
							if (vm != null)
							{
								wndShadow.Topmost = vm.Topmost;
								Logger.Debug("#Shadow PropertyChanged update Topmost= " + vm.Topmost);
								wndShadow.Activate();
							}
						}
					};
				}

				// On each activation of the shadow, if either window is topmost both become
				// topmost; then wnd is activated in turn.
				wndShadow.Activated += (sender, e) =>
				{
					try
					{
						var info = " Visibility= " + wnd.Visibility + " Left= " + wnd.Left + " Top= " + wnd.Top + " Width= " + wnd.Width + " Height= " + wnd.Height + " ActualWidth= " + wnd.ActualWidth + " ActualHeight= " + wnd.ActualHeight + " WindowState= " + wnd.WindowState + " TopmostWin= " + wnd.Topmost + " TopmostShadow= " + wndShadow.Topmost;
						if (wnd.Topmost != wndShadow.Topmost)
						{
							if (wndShadow.Topmost)
							{
								Logger.Debug("#Shadow Activated update win Topmost= " + wndShadow.Topmost);
								wnd.Topmost = wndShadow.Topmost;
							}
							else
							{
								Logger.Debug("#Shadow Activated update shadow Topmost= " + wnd.Topmost);
								wndShadow.Topmost = wnd.Topmost;
							}
						}
						Logger.Info(info);
						wnd.Activate();
					}
					catch (Exception ex)
					{
						Logger.Error("Error wndShadow.Activated ", ex);
					}
				};

				// WS_EX_TOOLWINDOW keeps the shadow out of the taskbar and the Alt+Tab list; the
				// style needs the window handle, hence Loaded.
				wndShadow.Loaded += (sender, e) =>
				{
					var w = sender as Window;
					var wih = new WindowInteropHelper(w);
					var exStyle = (int)NativeWin.GetWindowLong(wih.Handle, (int)NativeWin.GetWindowLongFields.GWL_EXSTYLE);
					exStyle |= (int)NativeWin.ExtendedWindowStyles.WS_EX_TOOLWINDOW;
					exStyle |= (int)NativeWin.ExtendedWindowStyles.WS_EX_RTLREADING;
					NativeWin.SetWindowLong(wih.Handle, (int)NativeWin.GetWindowLongFields.GWL_EXSTYLE, (IntPtr)exStyle);
				};

				// A width or height that is unset (NaN) or zero falls back to the rendered size;
				// windows implementing IWindowOrientation always use the rendered size.
				var winWid = wnd.Width == 0 || double.IsNaN(wnd.Width) ? wnd.ActualWidth : wnd.Width;
				var winHeight = wnd.Height == 0 || double.IsNaN(wnd.Height) ? wnd.ActualHeight : wnd.Height;
				if (wnd is IWindowOrientation)
				{
					winWid = wnd.ActualWidth;
					winHeight = wnd.ActualHeight;
				}

				// Example with ShadowSize 25: a 400 by 300 window at (100, 50) gets a 450 by 325
				// shadow at (75, 50), with the same top.
				wndShadow.Width = winWid + shadowSize * 2;
				wndShadow.Height = winHeight + shadowSize;

				wndShadow.Left = wnd.Left - shadowSize;
				wndShadow.Top = wnd.Top;

				wndShadow.Show();

				

				// An unowned window is made owned by its shadow, which keeps it in front of the
				// shadow; if that assignment throws, the shadow is closed and null returned. An
				// owned window instead shares its owner with the shadow.
				if (wnd.Owner == null)
				{
					try
					{
						wnd.Owner = wndShadow;
					}
					catch (Exception ex)
					{
						Logger.Error("Can't create shadow when window is ShowDialog", ex);
						wndShadow.Close();
						return null;
					}
				}
				else
				{
					wndShadow.Owner = wnd.Owner;
				}


				// For a modal window the owner is activated, then the shadow, whose Activated
				// handler in turn activates wnd.
				if(isModalWindow)
				{
					var parn = wndShadow.Owner;
					if(parn!=null)
					{
						parn.Activate();
						wndShadow.Activate();
					}
				}

				wnd.Focus();
				
				IResizeWindowWP wndWP = wnd as IResizeWindowWP;
				if (wndWP != null)
				{
					// ResizingWP reports the size or position about to be applied. An all-zero
					// report is ignored; a size change only shrinks the shadow, clamped to the
					// window's minimum size, and sets IsBeforeResize; a pure move repositions it
					// and sets IsBeforeLocation.
					wndWP.ResizingWP += (sender, winpos) =>
					                    {
					                    	var window = sender as Window;
					                    	if (winpos.x == 0 & winpos.y == 0 & winpos.cx == 0 & winpos.cy == 0)
					                    	{
					                    		return;
					                    	}

					                    	if (winpos.cx != 0 || winpos.cy != 0)
					                    	{
					                    		wndShadow.IsBeforeResize = true;
					                    		// Example: cx 300 with MinWidth 350 gives 350 + 50 =
					                    		// 400, applied only if the shadow is currently wider
					                    		// than 400.
					                    		var newWidth = winpos.cx >= window.MinWidth ? winpos.cx : (int) window.MinWidth;
					                    		newWidth += shadowSize * 2;
					                    		if (wndShadow.Width > newWidth)
					                    		{
					                    			wndShadow.Width = newWidth;
					                    		}

					                    		var newHeight = winpos.cy >= window.MinHeight ? winpos.cy : (int) window.MinHeight;
					                    		newHeight += shadowSize;
					                    		if (wndShadow.Height > newHeight)
					                    		{
					                    			wndShadow.Height = newHeight;
												}
					                    	}
					                    	else if (winpos.x != 0 || winpos.y != 0)
					                    	{
					                    		wndShadow.IsBeforeLocation = true;
					                    		if (wndShadow.Left != winpos.x - shadowSize)
					                    		{
					                    			wndShadow.Left = winpos.x - shadowSize;
					                    		}
					                    		if (wndShadow.Top != winpos.y)
					                    		{
					                    			wndShadow.Top = winpos.y;
					                    		}
					                    	}

				};
				}

				// Follows each move; the size is also copied here only for windows without
				// ResizingWP, whose sizing comes from that event.
				wnd.LocationChanged += (sender, e) =>
				{
					try
					{
						var window = sender as Window;

						wndShadow.Left = window.Left - shadowSize;
						wndShadow.Top = window.Top;
						if (wndWP == null)
						{
							wndShadow.Width = window.ActualWidth + shadowSize * 2;
							wndShadow.Height = window.ActualHeight + shadowSize;
						}
					}
					catch(Exception ex)
					{
						Logger.Error("Error on CreateShadow.LocationChanged", ex);
					}
				};

				wnd.SizeChanged += (sender, e) =>
				{
					try
					{
						var window = sender as Window;
						
						var newWidth = window.ActualWidth + shadowSize * 2;
						var newHeight = window.ActualHeight + shadowSize;

						// After a ResizingWP size report the shadow may only grow here, since
						// shrinking already happened ahead of the window; otherwise it matches wnd
						// exactly. The flag is cleared either way.
						if (wndShadow.IsBeforeResize)
						{
							if (wndShadow.Width < newWidth)
							{
								wndShadow.Width = newWidth;
							}
							if (wndShadow.Height < newHeight)
							{
								wndShadow.Height = newHeight;
							}
						}
						else
						{
							if (wndShadow.Width != newWidth)
							{
								wndShadow.Width = newWidth;
							}
							if (wndShadow.Height != newHeight)
							{
								wndShadow.Height = newHeight;
							}
						}

						wndShadow.IsBeforeResize = false;
					}
					catch(Exception ex)
					{
						Logger.Error("Error on CreateShadow.SizeChanged", ex);
					}
				};

				// Ignored before wnd is loaded; minimizing hides the shadow, and maximized or
				// normal copies wnd's visibility.
				wnd.StateChanged += (sender, e) =>
				{
					try
					{
						var window = sender as Window;
						if (window == null)
						{
							return;
						}
						if (!window.IsLoaded)
						{
							return;
						}

						switch (window.WindowState)
						{
							case WindowState.Maximized:
								wndShadow.Visibility = window.Visibility;
								break;
							case WindowState.Minimized:
								wndShadow.Visibility = Visibility.Hidden;
								break;
							case WindowState.Normal:
								wndShadow.Visibility = window.Visibility;
								break;
							default:

								break;
						}
					}
					catch(Exception ex)
					{
						Logger.Error("Error on CreateShadow.StateChanged", ex);
					}
				};

				wnd.IsVisibleChanged += (sender, e) =>
				{
					try
					{
						var window = sender as Window;
						// Skipped until the shadow is loaded and after wnd's close has closed the
						// shadow; a minimized window keeps the shadow hidden.
						if (!wndShadow.IsLoaded)
						{
							return;
						}
						if (wndShadow.IsClosed)
						{
							return;
						}
						if (window.WindowState == WindowState.Minimized)
						{
							wndShadow.Visibility = Visibility.Hidden;
						}
						else
						{
							wndShadow.Visibility = window.Visibility;
						}
					}
					catch(Exception ex)
					{
						Logger.Error("Error on CreateShadow.IsVisibleChanged", ex);
					}
				};

				wnd.Closed += (sender, e) =>
											{
												// IsClosed stops IsVisibleChanged from touching the
												// closed shadow.
												wndShadow.Close();
												wndShadow.IsClosed = true;
											};

				return wndShadow;
			}
			catch(Exception ex)
			{
				Logger.Error("Error on CreateShadow", ex);
				return null;
			}
		}

		/// <summary>
		/// True when wnd raises ResizingWP, the case in which CreateShadow resizes the shadow from
		/// that event instead of from LocationChanged.
		/// </summary>
		public static bool IsResizeWindowWP(Window wnd)
		{
			return wnd is IResizeWindowWP;
		}
	}
}
