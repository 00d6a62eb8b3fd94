/*
 * Adds a Source Navigator entry to the IDE main menu after the item named by IDE_MENU_ITEM_NAME
 * and shows one reusable navigator window when it is chosen. Register builds the window, then the
 * menu item, whose icon requires Common.MyRes to be initialised first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Borland.Studio.ToolsAPI;

namespace ElreDor
{
    public class Wizard_SourceNavigator
    {
        private static WinForm_SourceNavigator wSourceNavigator = null;
        private static IOTAMenuItem menuItem = null;

        public static readonly String IDE_MENU_ITEM_NAME = "ViewObjInspItem";
        private static readonly String MenuItemName = "ElreDorMenuItem_SourceNavigator";

        protected static void AddMainMenuItem()
        {
            IOTAMainMenuService oTAMainMenuService = OTAUtils.MainMenuService;

            Icon iconTemp = (Icon)ElreDor.Common.MyRes.GetObject("SourceNavigator16x16.ico");
            menuItem = oTAMainMenuService.AddMenuItem(IDE_MENU_ITEM_NAME, OTAMenuItemLocation.otamlAfter, MenuItemName, "ElreDor Source Navigator",
                   iconTemp.ToBitmap().GetHbitmap());
            menuItem.Executed += new EventHandler(MenuItemExecuted);

            // The shortcut is the F12 key code combined by bitwise OR with the keyControl and
            // keyAlt flags.
            int menuShortcut = Convert.ToInt32(Keys.F12) | OTAUtils.keyControl | OTAUtils.keyAlt;
            menuItem.Shortcut = menuShortcut;
            OTAUtils.StartUpdatingMenuShortcut(menuItem, menuShortcut);
        }

        /* LISTENER: MENUITEM CLICK EVENT */
        private static void MenuItemExecuted(object sender, EventArgs e)
        {
            // A form closed after Show is disposed and cannot be shown again, so a fresh one is
            // built in that case; otherwise the open instance is reused.
            if (wSourceNavigator == null || wSourceNavigator.IsDisposed)
                wSourceNavigator = new WinForm_SourceNavigator();
            wSourceNavigator.Show();

        }

        public static void Register()
        {
            wSourceNavigator = new WinForm_SourceNavigator();
            AddMainMenuItem();
        }
    }
}
