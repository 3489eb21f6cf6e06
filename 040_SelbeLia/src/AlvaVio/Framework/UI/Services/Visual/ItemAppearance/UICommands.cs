/*
 * Defines fixed string names for commands that set an icon, set a video, or delete an icon.
 */
namespace AlvaVio.Framework.UI.Services.Visual.ItemAppearance
{
    public class UICommands
    {
         public const string SetIconCommmand = "SetIcon";
         public const string SetVideoCommmand = "SetVideo";
         public const string DeleteIconCommmand = "DeleteIcon";

    }
} //End of Namespace
