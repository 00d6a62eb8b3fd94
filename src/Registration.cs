/*
 * Registers the add-in with the IDE. IDERegister loads resources and options, then adds
 * splash-screen and about-box entries inside a try block whose exceptions are swallowed, and
 * finally registers two navigator wizards. The designer navigator adds a main-menu entry after an
 * existing IDE item. Choosing that entry shows one shared form, which is recreated once it has
 * been disposed.
 */
using System;
using Borland.Studio.ToolsAPI;
using System.Windows.Forms;

namespace ElreDor
{
	public class Wizard_DesignerNavigator
	{
		/// <summary>
		/// The new menu entry is inserted after the existing IDE menu item with this name.
		/// </summary>
		public static readonly string IDE_MENU_ITEM_NAME = "ViewObjInspItem";
		private static readonly string MenuItemName = "ElreDorMenuItem_DesignerNavigator";
		private static IOTAMenuItem menuItem = null;
		private static WinForm_DesignerNavigator wDesignerNavigator = null;

		protected static void AddMainMenuItem()
		{
			IOTAMainMenuService mainMenuService = OTAUtils.MainMenuService;
			System.Drawing.Icon resAsIcon = (System.Drawing.Icon)(Common.MyRes.GetObject("DesignerNavigator16x16.ico"));		
			menuItem = mainMenuService.AddMenuItem( IDE_MENU_ITEM_NAME, OTAMenuItemLocation.otamlAfter, MenuItemName, "ElreDor Designer Navigator", resAsIcon.ToBitmap( ).GetHbitmap( ) );
			menuItem.Executed += new EventHandler( MenuItemExecuted );
		}

		private static void MenuItemExecuted(object sender, EventArgs e)
		{
			// A closed modeless form is disposed, so a new instance is built instead of calling
			// Show on a disposed one.
			if( wDesignerNavigator == null || wDesignerNavigator.IsDisposed )
				wDesignerNavigator = new WinForm_DesignerNavigator( );
			wDesignerNavigator.Show( );
		}
		public static void Register( )
		{
			// The form is created up front, and MenuItemExecuted reuses it until it is disposed.
			wDesignerNavigator = new WinForm_DesignerNavigator( );
			AddMainMenuItem( );
		}
	}

	public class Registration
	{
		public static void IDERegister( )
		{
			// Runs before any resource lookup below and before the lookup in AddMainMenuItem.
			Common.InitResourceManager();
			Common.InitOptions();
			try
			{
				System.Drawing.Bitmap elreDor = (System.Drawing.Bitmap)(Common.MyRes.GetObject("ElreDor24x24.bmp"));
				// White pixels become transparent before the bitmap handle is passed to the splash
				// screen.
				elreDor.MakeTransparent( System.Drawing.Color.White );


				IOTASplashScreenService splashScreenService = BorlandIDE.SplashScreenService;
				splashScreenService.AddPluginBitmap
					( "ElreDor 2.01", elreDor.GetHbitmap(), false, "", "");



				System.Drawing.Bitmap artCSBbig = (System.Drawing.Bitmap)(Common.MyRes.GetObject("ElreDor36x36.bmp"));
				artCSBbig.MakeTransparent( System.Drawing.Color.White );

				IOTAAboutBoxService aboutBoxService = OTAUtils.AboutBoxService;
				aboutBoxService.AddPluginInfo
					( "ElreDor 2.01", 
					  " ElreDor Version 2.01 (2004.Feb.23) - \r\n add-in for Borland C#Builder\r\n from John Sample (Springfield)\r\n :)", 
					  artCSBbig.GetHbitmap() , false, "", "");

			}
			catch (Exception) {}
			// Reached even if the splash or about-box setup threw, because that catch ignores the
			// exception.
			Wizard_DesignerNavigator.Register();
			Wizard_SourceNavigator.Register();
		}
	}
}
