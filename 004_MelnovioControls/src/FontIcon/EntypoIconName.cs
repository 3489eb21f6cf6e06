/*
 * Maps icon names to integer character codes, one enum member per icon, with each value written in
 * hex. Nothing here turns a member into text, so a caller that needs the character must convert
 * the value itself. Values above 0xFFFF, such as phone at 0x1F4DE, do not fit in one C# char and
 * need a surrogate pair. No member is zero, so default(EntypoIconName) and an unset field hold 0,
 * which matches no name and prints as "0" from ToString.
 */
namespace Melnovio.Controls.FontIcon
{
    public enum EntypoIconName
    {


        /// <summary>
        /// Members are not listed in numeric order (mobile 0x1F4F1 comes before mouse 0xE789), so
        /// code that needs sorted values must sort them itself.
        /// </summary>
        phone = 0x1F4DE,

        mobile = 0x1F4F1,

        mouse = 0xE789,

        address = 0xE723,

        mail = 0x2709,

        /// <summary>
        /// Enum.ToString and Enum.Parse use the member name as written, so this one reads as
        /// paper_plane, with the underscore.
        /// </summary>
        paper_plane = 0x1F53F,

        pencil = 0x270E,

        feather = 0x2712,

        attach = 0x1F4CE,

        inbox = 0xE777,

        reply = 0xE712,

        reply_all = 0xE713,

        forward = 0x27A6,

        user = 0x1F464,

        users = 0x1F465,

        add_user = 0xE700,

        vcard = 0xE722,

        export = 0xE715,

        location = 0xE724,

        map = 0xE727,

        compass = 0xE728,

        direction = 0x27A2,

        hair_cross = 0x1F3AF,

        share = 0xE73C,

        shareable = 0xE73E,

        heart = 0x2665,

        heart_empty = 0x2661,

        star = 0x2605,

        star_empty = 0x2606,

        thumbs_up = 0x1F44D,

        thumbs_down = 0x1F44E,

        chat = 0xE720,

        comment = 0xE718,

        quote = 0x275E,

        home = 0x2302,

        popup = 0xE74C,

        search = 0x1F50D,

        flashlight = 0x1F526,

        print = 0xE716,

        bell = 0x1F514,

        link = 0x1F517,

        flag = 0x2691,

        cog = 0x2699,

        tools = 0x2692,

        trophy = 0x1F3C6,

        tag = 0xE70C,

        camera = 0x1F4F7,

        megaphone = 0x1F4E3,

        moon = 0x263D,

        palette = 0x1F3A8,

        leaf = 0x1F342,

        note = 0x266A,

        beamed_note = 0x266B,

        /// <summary>
        /// Capitalised because new is a C# keyword; a lowercase member would need the @ prefix.
        /// Enum.Parse is case-sensitive by default, so the text "new" finds it only when ignoreCase
        /// is set.
        /// </summary>
        New = 0x1F4A5,

        graduation_cap = 0x1F393,

        book = 0x1F4D5,

        newspaper = 0x1F4F0,

        bag = 0x1F45C,

        airplane = 0x2708,

        lifebuoy = 0xE788,

        eye = 0xE70A,

        clock = 0x1F554,

        mic = 0x1F3A4,

        calendar = 0x1F4C5,

        flash = 0x26A1,

        thunder_cloud = 0x26C8,

        droplet = 0x1F4A7,

        cd = 0x1F4BF,

        briefcase = 0x1F4BC,

        air = 0x1F4A8,

        hourglass = 0x23F3,

        gauge = 0x1F6C7,

        language = 0x1F394,

        network = 0xE776,

        key = 0x1F511,

        battery = 0x1F50B,

        bucket = 0x1F4FE,

        magnet = 0xE7A1,

        drive = 0x1F4FD,

        cup = 0x2615,

        rocket = 0x1F680,

        brush = 0xE79A,

        suitcase = 0x1F6C6,

        traffic_cone = 0x1F6C8,

        globe = 0x1F30E,

        keyboard = 0x2328,

        browser = 0xE74E,

        publish = 0xE74D,

        /// <summary>
        /// The four progress members are listed from 3 down to 0, but their values run the other
        /// way: progress_n is 0xE768 + n, so progress_2 is 0xE768 + 2 = 0xE76A.
        /// </summary>
        progress_3 = 0xE76B,

        progress_2 = 0xE76A,

        progress_1 = 0xE769,

        progress_0 = 0xE768,

        light_down = 0x1F505,

        light_up = 0x1F506,

        adjust = 0x25D1,

        code = 0xE714,

        monitor = 0x1F4BB,

        infinity = 0x221E,

        light_bulb = 0x1F4A1,

        credit_card = 0x1F4B3,

        database = 0x1F4F8,

        voicemail = 0x2707,

        clipboard = 0x1F4CB,

        cart = 0xE73D,

        box = 0x1F4E6,

        ticket = 0x1F3AB,

        rss = 0xE73A,

        signal = 0x1F4F6,

        thermometer = 0x1F4FF,

        water = 0x1F4A6,

        sweden = 0xF601,

        line_graph = 0x1F4C8,

        pie_chart = 0x25F4,

        bar_graph = 0x1F4CA,

        area_graph = 0x1F53E,

        /// <summary>
        /// Lock is capitalised for the same keyword reason as New, while lock_open is not, so names
        /// in this enum follow no single casing rule.
        /// </summary>
        Lock = 0x1F512,

        lock_open = 0x1F513,

        logout = 0xE741,

        login = 0xE740,

        check = 0x2713,

        cross = 0x274C,

        squared_minus = 0x229F,

        squared_plus = 0x229E,

        squared_cross = 0x274E,

        circled_minus = 0x2296,

        circled_plus = 0x2295,

        circled_cross = 0x2716,

        minus = 0x2796,

        plus = 0x2795,

        erase = 0x232B,

        block = 0x1F6AB,

        info = 0x2139,

        circled_info = 0xE705,

        help = 0x2753,

        circled_help = 0xE704,

        warning = 0x26A0,

        cycle = 0x1F504,

        cw = 0x27F3,

        ccw = 0x27F2,

        shuffle = 0x1F500,

        back = 0x1F519,

        level_down = 0x21B3,

        retweet = 0xE717,

        loop = 0x1F501,

        back_in_time = 0xE771,

        level_up = 0x21B0,

        /// <summary>
        /// Switch is capitalised for the same keyword reason as New and Lock.
        /// </summary>
        Switch = 0x21C6,

        numbered_list = 0xE005,

        add_to_list = 0xE003,

        layout = 0x268F,

        list = 0x2630,

        text_doc = 0x1F4C4,

        text_doc_inverted = 0xE731,

        doc = 0xE730,

        docs = 0xE736,

        landscape_doc = 0xE737,

        picture = 0x1F304,

        video = 0x1F3AC,

        music = 0x1F3B5,

        folder = 0x1F4C1,

        archive = 0xE800,

        trash = 0xE729,

        upload = 0x1F4E4,

        download = 0x1F4E5,

        save = 0x1F4BE,

        install = 0xE778,

        cloud = 0x2601,

        upload_cloud = 0xE711,

        bookmark = 0x1F516,

        bookmarks = 0x1F4D1,

        open_book = 0x1F4D6,

        play = 0x25B6,

        paus = 0x2016,

        record = 0x25CF,

        stop = 0x25A0,

        ff = 0x23E9,

        fb = 0x23EA,

        to_start = 0x23EE,

        to_end = 0x23ED,

        resize_full = 0xE744,

        resize_small = 0xE746,

        volume = 0x23F7,

        sound = 0x1F50A,

        mute = 0x1F507,

        /// <summary>
        /// The five flow members take consecutive values from 0x1F568 to 0x1F56C in declaration
        /// order.
        /// </summary>
        flow_cascade = 0x1F568,

        flow_branch = 0x1F569,

        flow_tree = 0x1F56A,

        flow_line = 0x1F56B,

        flow_parallel = 0x1F56C,

        left_bold = 0xE4AD,

        down_bold = 0xE4B0,

        up_bold = 0xE4AF,

        right_bold = 0xE4AE,

        left = 0x2B05,

        down = 0x2B07,

        up = 0x2B06,

        right = 0x27A1,

        /// <summary>
        /// The circled, chevron, chevron_small and chevron_thin groups are each listed left, down,
        /// up, right. Within each group the values step by one in the order down, left, right, up,
        /// so circled_down is 0xE758 and circled_up is 0xE75B.
        /// </summary>
        circled_left = 0xE759,

        circled_down = 0xE758,

        circled_up = 0xE75B,

        circled_right = 0xE75A,

        triangle_left = 0x25C2,

        triangle_down = 0x25BE,

        triangle_up = 0x25B4,

        triangle_right = 0x25B8,

        chevron_left = 0xE75D,

        chevron_down = 0xE75C,

        chevron_up = 0xE75F,

        chevron_right = 0xE75E,

        chevron_small_left = 0xE761,

        chevron_small_down = 0xE760,

        chevron_small_up = 0xE763,

        chevron_small_right = 0xE762,

        chevron_thin_left = 0xE765,

        chevron_thin_down = 0xE764,

        chevron_thin_up = 0xE767,

        chevron_thin_right = 0xE766,

        left_thin = 0x2190,

        down_thin = 0x2193,

        up_thin = 0x2191,

        right_thin = 0x2192,

        arrow_combo = 0xE74F,

        three_dots = 0x23F6,

        two_dots = 0x23F5,

        dot = 0x23F4,

        /// <summary>
        /// The cc members take consecutive values in declaration order, from 0x1F545 for cc to
        /// 0x1F54F for cc_remix.
        /// </summary>
        cc = 0x1F545,

        cc_by = 0x1F546,

        cc_nc = 0x1F547,

        cc_nc_eu = 0x1F548,

        cc_nc_jp = 0x1F549,

        cc_sa = 0x1F54A,

        cc_nd = 0x1F54B,

        cc_pd = 0x1F54C,

        cc_zero = 0x1F54D,

        cc_share = 0x1F54E,

        cc_remix = 0x1F54F,

        db_logo = 0x1F5F9,

        db_shape = 0x1F5FA,


    }

}
