/*
 * Maps social icon names to integer character codes. Every value lies between 0xF300 and 0xF357,
 * so each fits in a single C# char.
 */
namespace Melnovio.Controls.FontIcon
{
    public enum EntypoSocialIconName
    {

        github = 0xF300,

        /// <summary>
        /// Each c_ member is its plain counterpart plus one, as with github 0xF300 and c_github
        /// 0xF301. From qq onward, the plain members step by three.
        /// </summary>
        c_github = 0xF301,

        flickr = 0xF303,

        c_flickr = 0xF304,

        vimeo = 0xF306,

        c_vimeo = 0xF307,

        twitter = 0xF309,

        c_twitter = 0xF30A,

        facebook = 0xF30C,

        c_facebook = 0xF30D,

        s_facebook = 0xF30E,

        googlePlus = 0xF30F,
        c_googlePlus = 0xF310,

        pinterest = 0xF312,

        c_pinterest = 0xF313,

        tumblr = 0xF315,

        c_tumblr = 0xF316,

        linkedin = 0xF318,

        c_linkedin = 0xF319,

        dribbble = 0xF31B,

        c_dribbble = 0xF31C,

        stumbleupon = 0xF31E,

        c_stumbleupon = 0xF31F,

        lastfm = 0xF321,

        c_lastfm = 0xF322,

        rdio = 0xF324,

        c_rdio = 0xF325,

        spotify = 0xF327,

        c_spotify = 0xF328,

        qq = 0xF32A,

        instagram = 0xF32D,

        dropbox = 0xF330,

        evernote = 0xF333,

        flattr = 0xF336,

        skype = 0xF339,

        c_skype = 0xF33A,

        renren = 0xF33C,

        sina_weibo = 0xF33F,

        paypal = 0xF342,

        picasa = 0xF345,

        soundcloud = 0xF348,

        mixi = 0xF34B,

        behance = 0xF34E,

        google_circles = 0xF351,

        vk = 0xF354,

        smashing = 0xF357,
    }
}
