using System;
using System.Runtime.InteropServices;
using System.Diagnostics;



namespace Selnodor.TangoDropBox
{
	/// <summary>
	/// Win32 window activation helpers. Each public method restores a minimized window to its
	/// remembered state, and otherwise brings the window to the front.
	/// </summary>
	public sealed class WindowsHelper
	{
		const Int32 WM_ACTIVATE				= 0x0006;
		const Int32 WA_CLICKACTIVE			= 0x0002;
		const Int32 SW_SHOWNORMAL			= 1;
		const Int32 SW_SHOWMINIMIZED		= 2;
		const Int32 SW_SHOWMAXIMIZED		= 3;
		const Int32 WPF_RESTORETOMAXIMIZED  = 2;
		//make function not visible outside of this class
		[DllImport("USER32.DLL", EntryPoint = "ShowWindow", SetLastError = true)]
		private static extern uint ShowWindow(uint hwnd, int showCommand);
		[DllImport("USER32.DLL", EntryPoint = "SetForegroundWindow", SetLastError = true)]
		private static extern uint SetForegroundWindow(uint hwnd);
		[DllImport("USER32.DLL", EntryPoint = "GetWindowPlacement", SetLastError = true)]
		private static extern uint GetWindowPlacement(uint hwnd, [In, Out] ManagedWindowPlacement lpwndpl);
		[DllImport("USER32.DLL", EntryPoint = "FindWindow", SetLastError = true)]
		private static extern uint FindWindow(string lpClassName, string lpWindowName);

		private static uint FindWindow(string windowName)
		{
			// A null class name matches windows of any class, so only the title is compared. If no
			// window has this title, wnd is 0.
			uint wnd = FindWindow( null, windowName);
			return wnd;
		}

		public static void ActivateWindow (string windowName)
		{

			uint window			= FindWindow (windowName);
			// The constructor fills in length. GetWindowPlacement then writes back into this
			// object through the [In, Out] marshalling.
			ManagedWindowPlacement managedWndp	= new ManagedWindowPlacement();
			GetWindowPlacement(window, managedWndp);

			// window is minimized
			if (managedWndp.showCmd == SW_SHOWMINIMIZED)
			{
				// check to see if you want to restore to maximize as per MSDN documentation
				Int32 showCmd = (managedWndp.flags & WPF_RESTORETOMAXIMIZED) != 0 ? SW_SHOWMAXIMIZED : SW_SHOWNORMAL;

				ShowWindow (window, showCmd);
			}
			else
				// just activate window normally in this scenario
				SetForegroundWindow(window);
		}
		public static void ActivateWindowByProcID (int processID)
		{
			
			// This throws ArgumentException if no process has this id. MainWindowHandle is zero
			// when the process has no main window.
			Process proc = Process.GetProcessById( processID);
			
			
			uint window			= (uint) (int) proc.MainWindowHandle;
			ManagedWindowPlacement managedWndp	= new ManagedWindowPlacement();
			GetWindowPlacement(window, managedWndp);

			// window is minimized
			if (managedWndp.showCmd == SW_SHOWMINIMIZED)
			{
				// check to see if you want to restore to maximize as per MSDN documentation
				Int32 showCmd = (managedWndp.flags & WPF_RESTORETOMAXIMIZED) != 0 ? SW_SHOWMAXIMIZED : SW_SHOWNORMAL;

				ShowWindow (window, showCmd);
			}
			else
				// just activate window normally in this scenario
				SetForegroundWindow(window);
		}
		
		public static void ActivateWindowByHandle(uint hwndInstance)
		{
			ManagedWindowPlacement managedWndp	= new ManagedWindowPlacement();
			GetWindowPlacement(hwndInstance, managedWndp);

			// window is minimized
			if (managedWndp.showCmd == SW_SHOWMINIMIZED)
			{
				// check to see if you want to restore to maximize as per MSDN documentation
				Int32 showCmd = (managedWndp.flags & WPF_RESTORETOMAXIMIZED) != 0 ? SW_SHOWMAXIMIZED : SW_SHOWNORMAL;

				ShowWindow (hwndInstance, showCmd);
			}
			else
				// just activate window normally in this scenario
				SetForegroundWindow(hwndInstance);
		}

		// leverage off of a point struct
		[StructLayout(LayoutKind.Sequential)]
		class ManagedPt
		{
			public int x;
			public int y;

			public ManagedPt(){}

			public ManagedPt (int x, int y)
			{
				this.x = x;
				this.y = y;
			}
		}

		// leverage off of a rect struct
		[StructLayout(LayoutKind.Sequential)]
		class ManagedRect
		{
			public int x;
			public int y;
			public int right;
			public int bottom;

			public ManagedRect(){}

			public ManagedRect (int x ,int y, int right, int bottom)
			{
				this.x = x;
				this.y = y;
				this.right = right;
				this.bottom = bottom;
			}
		}

		// leverage off of windowplacement struct
		[StructLayout(LayoutKind.Sequential)]
		class ManagedWindowPlacement
		{
			/// <summary>
			/// The field order and types must match the Win32 WINDOWPLACEMENT layout, because the
			/// native call writes by offset.
			/// </summary>
			public uint length;
			public uint flags;
			public uint showCmd;
			public ManagedPt minPosition;
			public ManagedPt maxPosition;
			public ManagedRect normalPosition;

			public ManagedWindowPlacement()
			{
				// GetWindowPlacement requires length to hold the structure size before the call.
				this.length = (uint) Marshal.SizeOf(this);
			}
		}
	}
}
