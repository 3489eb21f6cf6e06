/*
 * Looks up security settings by post ID or for the current post.
 */
namespace SelbeLia.Interfaces
{
    public interface IPostsSecuritySettings
    {
        IPostSecuritySettings GetPostSettings(int postID);

        IPostSecuritySettings GetCurrentPostSettings();

    }
}
