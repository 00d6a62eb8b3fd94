using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using System.Text;
using Borland.Studio.ToolsAPI;

namespace ElreDor
{
	/// <summary>
	/// Exception class for ElreDor OTAUtils
	/// </summary>
	public class ElreDor_OTAException : Exception
	{
		public ElreDor_OTAException(string message) : base(message) { }
	}

	/// <summary>
	/// Handy collection of utilities for working with the OTA
	/// </summary>
	public class OTAUtils
	{
		#region private fields

		// Bits for shift, control, and alt in short keyname for menu
		public static readonly int keyShift = 0x2000;
		public static readonly int keyControl = 0x4000;
		public static readonly int keyAlt = 0x8000;

		// For updating menu shortcuts
		static private ArrayList MenuItemsToUpdate = new ArrayList(10);
		static private ArrayList MenuItemShortcuts = new ArrayList(10);

		// for working with the OTA
		static private FileNotificationHandler fileNotification
			= new FileNotificationHandler(UpdateMenuItemShortcuts);

		#endregion

		#region private methods

		/// <summary>
		/// Replaces the field's handler with a new one and attaches it to the file notifications of
		/// the service.
		/// </summary>
		static private void StartFileNotification()
		{
			IOTAService oTAService = OTAService; // for speed
			fileNotification = new FileNotificationHandler(
				OTAUtils.UpdateMenuItemShortcuts);
			oTAService.FileNotification += fileNotification;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Alt bit in a short keyname for menu
		/// </summary>
		static public int KeyAlt
		{
			get { return keyAlt; }
		} // KeyAlt

		static public IOTAService OTAService
		{
			get
			{
				// Fetched afresh on every access and never cached, so a missing service throws
				// each time.
				IOTAService service = (IOTAService)BorlandIDE.GetService(
					typeof(IOTAService));
				if(service == null)
					throw new ElreDor_OTAException(
						"OTAUtils can't obtain OTA service");
				return service;
			}
		} // OTAService

		// Handler for FileNotification events
		static private void UpdateMenuItemShortcuts(object sender,
			FileNotificationEventArgs args)
		{
			// Shortcuts are set again only on a project switch or a file open. Every registered
			// item gets back the shortcut it was registered with, in the order it was registered.
			if(args.NotifyCode == OTAFileNotification.ofnActiveProjectChanged
				|| args.NotifyCode == OTAFileNotification.ofnFileOpenedEx
				|| args.NotifyCode == OTAFileNotification.ofnFileOpened)
			{
				// Both lists grow together in StartUpdatingMenuShortcut, so index i in one always
				// pairs with index i in the other.
				Debug.Assert(MenuItemsToUpdate.Count
					== MenuItemShortcuts.Count);
				for(int i=0; i<MenuItemsToUpdate.Count; i++)
				{
					// for speed
					IOTAMenuItem currentItem
						= (IOTAMenuItem) MenuItemsToUpdate[i];

					currentItem.Shortcut = (int) MenuItemShortcuts[i];
				}
			} // if something interesting happened
		} // UpdateMenuItemShortcuts

		static public void StartUpdatingMenuShortcut(
			IOTAMenuItem item, int shortcut)
		{
			Debug.Assert(MenuItemsToUpdate.Count== MenuItemShortcuts.Count);
			// A null item is dropped without being stored, so both lists stay the same length.
			if(item == null) return;
			MenuItemsToUpdate.Add(item);
			MenuItemShortcuts.Add(shortcut);
			// The handler is attached only once, on the first registration. Items added later are
			// picked up by the same handler because it reads the lists each time it runs.
			if(MenuItemsToUpdate.Count == 1) // first time
				StartFileNotification();
		} // StartUpdatingMenuShortcut

		static public IOTAAboutBoxService AboutBoxService
		{
			get
			{
				IOTAAboutBoxService service
					= (IOTAAboutBoxService) BorlandIDE.GetService(
					typeof(IOTAAboutBoxService));
				if(service == null)
					throw new ElreDor_OTAException(
						"OTAUtils can't obtain about service");
				return service;
			}
		} // AboutBoxService

		static public IOTAMainMenuService MainMenuService
		{
			get
			{
				IOTAMainMenuService service
					= (IOTAMainMenuService) BorlandIDE.GetService(
					typeof (IOTAMainMenuService));
				if(service == null)
					throw new ElreDor_OTAException(
						"OTAUtils can't obtain main menu service");

				return service;
			}
		} // MainMenuService

		/// <summary>
		/// The top edit view in the first editor
		/// </summary>
		static public IOTAEditView CurrentEditView
		{
			get
			{
				IOTASourceEditor sourceEditor = CurrentSourceEditor;
				// Null when there is no source editor or it has no views; view 0 is the top one.
				if(sourceEditor != null && sourceEditor.EditViewCount>0)
					return sourceEditor.GetEditView(0);
				return null;
			} // CurrentEditView
		} // CurrentEditView

		/// <summary>
		/// Returns an object representing actions on the current edit view 
		/// from which program elements can be elided. May be null if no edit 
		/// view is available.
		/// </summary>
		static public IOTAElideActions CurrentElideActions
		{
			get
			{
				IOTAEditView editView = CurrentEditView;
				// Null either when there is no view or when the view does not support elide
				// actions.
				return editView as IOTAElideActions;
			}
		} // CurrentElideActions

		/// <summary>
		/// The whole text of the current source editor
		/// </summary>
		static public string CurrentSourceEditorText
		{
			get
			{
				IOTASourceEditor sourceEditor = CurrentSourceEditor;
				// An empty string means there is no source editor; an empty file gives the same
				// result.
				if(sourceEditor == null) return ""; // no source editor
				else
				{
					IOTAFileReader fileReader = sourceEditor.CreateReader();
					if(fileReader == null)
						throw new Exception("No file reader");

					// Character encodings
					ASCIIEncoding asciiEncoding = new ASCIIEncoding();

					StringBuilder sb = new StringBuilder();
					// Reads 1024-byte blocks until the reader returns an empty one; each block is
					// decoded on its own as ASCII, so a non-ASCII byte does not survive. With a
					// 2500-byte file the reads return 1024, 1024, 452 and then 0 bytes.
					for(byte[] buffer = fileReader.Read(1024, 0);
						buffer.Length > 0; buffer = fileReader.Read(1024, 0))
						sb.Append(asciiEncoding.GetString(buffer));

					return sb.ToString();
				} // else there is a source editor
			} // CurrentSourceEditorText
		} // CurrentSourceEditorText

		/// <summary>
		/// Returns the source editor in given module 
		/// if there is any
		/// </summary>
		/// <param name="module">module</param>
		/// <returns>source editor; null if no source editor in 
		/// given module</returns>
		static private IOTASourceEditor GetSourceEditor(IOTAModule module)
		{
			if(module == null) return null;

			// First tries the editor the module reports as current, but only if that same file is
			// a source editor in this module. Otherwise the first source editor among the module's
			// files is used.
			if(CurrentEditor != null &&
				GetSourceEditorFromEditor(module, CurrentEditor) != null)
				return GetSourceEditorFromEditor(module, CurrentEditor);
			else 
			{
				// There were problems using IOTAModule.CurrentEditor,
				// such as HTML pages producing an InvalidCastException.

				// Look through the module's editors, and return the first
				// source editor
				for(int i=0; i<module.ModuleFileCount; i++)
				{
					IOTAEditor editor = module.ModuleFileEditors(i);
					if(editor is IOTASourceEditor)
						return editor as IOTASourceEditor;
				} // for each editor

				return null;
			} // else no active source editor
		} // GetSourceEditor

		static public IOTASourceEditor GetSourceEditorFromEditor(
			IOTAModule aModule, IOTAEditor aEditor)
		{
			if(aModule == null || aEditor == null) 
				return null;

			for(int i=0; i<aModule.ModuleFileCount; i++)
			{
				IOTAEditor editor = aModule.ModuleFileEditors(i);
				// Editors are matched by file name, not by reference. If the first file with that
				// name is not a source editor, null is returned and the search stops.
				if(editor.FileName == aEditor.FileName)
				{ // found the file
					if(editor is IOTASourceEditor)
						return editor as IOTASourceEditor;
					else 
						return null;
				} // if found the file
			} // for each editor

			return null;
		} // GetSourceEditorFromEditor

		/// <summary>
		/// Goes to the line and column in the source editor, if given a 
		/// source editor that has an edit view
		/// </summary>
		static public void GoToPosition(
			IOTASourceEditor sourceEditor, int Line, short Col)
		{
			if(sourceEditor != null && sourceEditor.EditViewCount>0)
			{
				// The cursor is moved in the top view of the editor passed in.
				IOTAEditView editView = sourceEditor.GetEditView(0);
				OTAEditPos pos = new OTAEditPos();
				pos.Col = Col;
				pos.Line = Line;
				editView.CursorPos = pos;
			} // if got a source editor
		} // GoToPosition

		/// <summary>
		/// Throws for a null service; the message names the service in ServiceName.
		/// </summary>
		static internal void CheckNull(object obj, string ServiceName)
		{
			if(obj == null)
				throw new ElreDor_OTAException(
					"OTAUtils can't obtain " + ServiceName);
		} // CheckNull

		static public IOTASourceEditor CurrentSourceEditor
		{
			get
			{
				IOTAModule module = CurrentModule;
				return GetSourceEditor(module);
			} // CurrentSourceEditor
		} // CurrentSourceEditor

		static public IOTAModuleServices ModuleServices
		{
			get
			{
				IOTAModuleServices services
					= (IOTAModuleServices) BorlandIDE.GetService(
					typeof(IOTAModuleServices));
				CheckNull(services, "ModuleServices");
				return services;
			}
		} // ModuleServices

		/// <summary>
		/// DotNet module of current module
		/// </summary>
		static public IOTADotNetModule CurrentDotNetModule
		{
			get
			{
				// Casts the current module to a service provider and asks it for its .NET module.
				// A null module here ends in an exception, not a null result.
				IOTADotNetModule dotNetModule = (IOTADotNetModule)
					((IOTAServiceProvider) ModuleServices.CurrentModule).
					GetService(typeof(IOTADotNetModule));
				CheckNull(dotNetModule, "DotNetModule");
				return dotNetModule;
			}
		} // CurrentDotNetModule

		/// <summary>
		/// Service used to manage the current selection state in the 
		/// current module
		/// </summary>
		static public ISelectionService SelectionService
		{
			get
			{
				// The selection service is taken from the site of the designer's root component in
				// the current .NET module.
				ISelectionService selectionService
					= (ISelectionService) 
					CurrentDotNetModule.DesignerHost.
					RootComponent.Site.GetService(
					typeof(ISelectionService));
				CheckNull(selectionService, "SelectionService");
				return selectionService;
			}
		} // SelectionService

		static public IToolboxService ToolboxService
		{
			get
			{
				IToolboxService toolboxService
					= (IToolboxService) BorlandIDE.GetService(
					typeof(IToolboxService));
				CheckNull(toolboxService, "ToolboxService");
				return toolboxService;
			}
		} // ToolboxService

		/// <summary>
		/// The text editor of the current module; null if none
		/// </summary>
		static public IOTAEditor CurrentEditor
		{
			get
			{
				IOTAModule module = CurrentModule;
				// The module's own CurrentEditor is never asked for a module named default.htm, in
				// any letter case; this property returns null for it.
				if(module == null || module.FileName.ToLower()
					== "default.htm") // bandaid to avoid exception
					return null;

				return module.CurrentEditor;
			}
		} // CurrentEditor

		/// <summary>
		/// The current module in the module services; null if none
		/// </summary>
		static public IOTAModule CurrentModule
		{
			get
			{
				IOTAModuleServices services = ModuleServices;
				return services.CurrentModule;
			} // CurrentModule
		} // CurrentModule

		/// <summary>
		/// The file name of the current module; null if none
		/// </summary>
		static public string CurrentModuleFileName
		{
			get
			{
				IOTAModule module = CurrentModule;
				if(module == null)
					return null;
				else
					return module.FileName;
			} // CurrentModuleFileName
		} // CurrentModuleFileName

		/// <summary>
		/// The file name of the current editor; null if none
		/// </summary>
		static public string CurrentEditorFileName
		{
			get
			{
				IOTAModule module = CurrentModule;
				if(module == null)
					return null;
				else
				{
					IOTAEditor editor = CurrentEditor;
					if(editor == null)
						return null;

					// If the editor has an empty or null file name, the module's file name is used
					// in its place.
					if(editor.FileName == null || editor.FileName == "")
						return module.FileName;
					else
						return editor.FileName;
				} // else there is an editor
			} // CurrentEditorFileName
		} // CurrentEditorFileName

		#endregion
	} // OTAUtils
} // ElreDor
