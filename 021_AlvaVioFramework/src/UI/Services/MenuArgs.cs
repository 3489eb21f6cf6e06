/*
 * Carries a menu collection together with general and editor menu sources.
 */
namespace AlvaVio.Framework.UI.Services
{
    public class MenuArgs
    {
        public ControlsCollection Menus;
        public MenuSource MenuSource;
        public MenuSource EditorMenuSource;
    }
}
