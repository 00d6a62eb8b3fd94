// Stand-in for the IDE's Borland.Studio.ToolsAPI: only the types and members that the add-in calls.
// The stand-in host program (stubs/Host) registers the services behind them.
using System;
using System.CodeDom;
using System.Collections;
using System.ComponentModel.Design;

namespace Borland.Studio.ToolsAPI
{
	/// <summary>The IDE's service registry; the host adds its services before the add-in registers.</summary>
	public class BorlandIDE
	{
		private static Hashtable services = new Hashtable();

		public static void AddService(Type serviceType, object service)
		{
			services[serviceType] = service;
		}

		public static object GetService(Type serviceType)
		{
			return services[serviceType];
		}

		public static IOTASplashScreenService SplashScreenService
		{
			get { return (IOTASplashScreenService)GetService(typeof(IOTASplashScreenService)); }
		}
	}

	public interface IOTASplashScreenService
	{
		void AddPluginBitmap(string caption, IntPtr bitmap, bool isUnregistered, string licenseStatus, string skuName);
	}

	public interface IOTAAboutBoxService
	{
		int AddPluginInfo(string title, string description, IntPtr image, bool isUnregistered, string licenseStatus, string skuName);
	}

	public enum OTAMenuItemLocation { otamlAfter }

	public interface IOTAMenuItem
	{
		event EventHandler Executed;
		/// <summary>Key code | 0x2000 shift | 0x4000 ctrl | 0x8000 alt.</summary>
		int Shortcut { get; set; }
	}

	public interface IOTAMainMenuService
	{
		IOTAMenuItem AddMenuItem(string referenceName, OTAMenuItemLocation location, string name, string text, IntPtr bitmap);
	}

	public enum OTAFileNotification { ofnFileOpened, ofnActiveProjectChanged, ofnFileOpenedEx }

	public class FileNotificationEventArgs : EventArgs
	{
		private OTAFileNotification notifyCode;
		public FileNotificationEventArgs(OTAFileNotification notifyCode) { this.notifyCode = notifyCode; }
		public OTAFileNotification NotifyCode { get { return notifyCode; } }
	}

	public delegate void FileNotificationHandler(object sender, FileNotificationEventArgs args);

	public interface IOTAService
	{
		event FileNotificationHandler FileNotification;
	}

	public struct OTAEditPos
	{
		public short Col;
		public int Line;
	}

	public enum OTABlockType { Inclusive }

	public interface IOTAEditBlock
	{
		OTABlockType Style { get; set; }
		void BeginBlock();
		void EndBlock();
	}

	public interface IOTAEditView
	{
		OTAEditPos CursorPos { get; set; }
		IOTAEditBlock Block { get; }
		void MoveViewToCursor();
		void Paint();
	}

	public interface IOTAElideActions
	{
		void ElideNearestBlock();
		void UnElideNearestBlock();
		void UnElideAllBlocks();
	}

	public interface IOTAFileReader
	{
		/// <summary>The next count bytes from position on past what was read; an empty array at the end.</summary>
		byte[] Read(int count, int position);
	}

	public interface IOTAEditor
	{
		string FileName { get; }
		void Show();
	}

	public interface IOTASourceEditor : IOTAEditor
	{
		int EditViewCount { get; }
		IOTAEditView GetEditView(int index);
		IOTAFileReader CreateReader();
	}

	public interface IOTAServiceProvider
	{
		object GetService(Type serviceType);
	}

	public interface IOTAModule : IOTAServiceProvider
	{
		string FileName { get; }
		IOTAEditor CurrentEditor { get; }
		int ModuleFileCount { get; }
		IOTAEditor ModuleFileEditors(int index);
	}

	public interface IOTAModuleServices
	{
		IOTAModule CurrentModule { get; }
	}

	public interface IOTADotNetModule
	{
		IDesignerHost DesignerHost { get; }
	}

	public interface IOTACodeDomFile
	{
		CodeObject GetDom();
	}

	public interface IOTACodeDomProvider
	{
		IOTACodeDomFile CodeDomFile { get; }
	}
}
