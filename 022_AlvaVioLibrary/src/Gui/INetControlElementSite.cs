/*
 * Site contract that reloads control settings and returns an ambient property by its dispatch id.
 */
namespace AlvaVio.Library.Gui
{
    public interface INetControlElementSite
    {
        void ReloadControlSettings();
        object GetAmbientProperty(int dispid);
    }
}
