/*
 * Shows a web page in a window that draws its own frame. The address given to the constructor is
 * kept until the window loads, then passed to a browser hosted in the bdrWebBrowser border. Edge
 * and corner thumbs resize the window through four shared helpers. The title grid drags the window
 * or toggles maximize on double click, and two buttons minimize or toggle maximize.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using Meltazo;



namespace Meltazo
{
	public partial class WebPageDialog : Window
	{
		/// <summary>
		/// Used only in Window_Loaded, where new Uri throws if the string is null or not an
		/// absolute address.
		/// </summary>
		private string WebSite;

		public WebPageDialog( string AStrWeb )
		{
			InitializeComponent();
			WebSite = AStrWeb;

			// Binds ApplicationCommands.Close to this window, so any element issuing that command
			// closes it.
			this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, args) => this.Close()));
		}

		private void thbLeft_DragDelta( object sender, DragDeltaEventArgs e )
		{
			DragDeltLeft(e.HorizontalChange);
		}

		private void thbTop_DragDelta( object sender, DragDeltaEventArgs e )
		{
			DragDeltTop(e.VerticalChange);
		}

		private void thbRight_DragDelta( object sender, DragDeltaEventArgs e )
		{
			DragDeltRight(e.HorizontalChange);
		}

		private void thbBottom_DragDelta( object sender, DragDeltaEventArgs e )
		{
			DragDeltBottom(e.VerticalChange);
		}

		private void thbLeftTop_DragDelta( object sender, DragDeltaEventArgs e )
		{
			DragDeltLeft(e.HorizontalChange);
			DragDeltTop(e.VerticalChange);
		}

		private void thbRightTop_DragDelta( object sender, DragDeltaEventArgs e )
		{
			DragDeltRight(e.HorizontalChange);
			DragDeltTop(e.VerticalChange);
		}

		private void thbRightBottom_DragDelta( object sender, DragDeltaEventArgs e )
		{
			DragDeltRight(e.HorizontalChange);
			DragDeltBottom(e.VerticalChange);
		}

		private void thbLeftBottom_DragDelta( object sender, DragDeltaEventArgs e )
		{
			DragDeltLeft(e.HorizontalChange);
			DragDeltBottom(e.VerticalChange);
		}

		/// <summary>
		/// A left-edge drag of +10 moves Left right by 10 and shrinks Width by 10, keeping the
		/// right edge still; the whole step is skipped unless the new width stays above MinWidth.
		/// </summary>
		private void DragDeltLeft( double AHorizontalChange )
		{
			if (this.ActualWidth - AHorizontalChange > this.MinWidth)
			{
				this.Left += AHorizontalChange;
				this.Width = this.ActualWidth - AHorizontalChange;
			}
		}

		/// <summary>
		/// Only Width changes, so the left edge stays put; a drag that would reach MinWidth or
		/// below is ignored.
		/// </summary>
		private void DragDeltRight( double AHorizontalChange )
		{
			if (this.ActualWidth + AHorizontalChange > this.MinWidth)
			{
				this.Width = this.ActualWidth + AHorizontalChange;
			}
		}

		/// <summary>
		/// Works like the left edge on the vertical axis: Top moves by the change and Height
		/// shrinks by the same amount.
		/// </summary>
		private void DragDeltTop( double AVerticalChange )
		{
			if (this.ActualHeight - AVerticalChange > this.MinHeight)
			{
				this.Top += AVerticalChange;
				this.Height = this.ActualHeight - AVerticalChange;
			}
		}

		private void DragDeltBottom( double AVerticalChange )
		{
			if (this.ActualHeight + AVerticalChange > this.MinHeight)
			{
				this.Height = this.ActualHeight + AVerticalChange;
			}
		}

		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
			this.MaxWidth = SystemParameters.MaximizedPrimaryScreenWidth;

			WebBrowserWnd wbWnd = new WebBrowserWnd( bdrWebBrowser );
			WebBrowser wbSite = wbWnd.WebBrowser;

			wbSite.Navigate(new Uri(WebSite));
		}

		private void btnMinimize_Click(object sender, RoutedEventArgs e)
		{
			this.WindowState = WindowState.Minimized;
		}

		private void btnMixmize_Click(object sender, RoutedEventArgs e)
		{
			this.RestoreWindow();
		}

		private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Matches a normal title bar: a single press starts dragging, and a double click
			// (ClickCount of 2 or more) toggles maximize.
			if(e.ClickCount <= 1)
			{
				this.DragMove();
			}
			else
			{
				this.RestoreWindow();
			}
		}

		private void RestoreWindow()
		{
			// Any state other than Maximized, including Minimized, becomes Maximized.
			if(this.WindowState == System.Windows.WindowState.Maximized)
				this.WindowState = System.Windows.WindowState.Normal;
			else
			{
				this.WindowState = System.Windows.WindowState.Maximized;
			}
		}
	}
}
