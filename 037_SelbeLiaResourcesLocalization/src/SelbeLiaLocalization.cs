/*
 * Supplies the user-interface text for a trend, pen, filter and message-journal interface in
 * English or Russian. Every string property reads the calling thread's CurrentUICulture on each
 * get and returns the English text only when the culture name is exactly "en-US"; any other name
 * gets the Russian text. Nothing is cached, so the same property can return different languages on
 * two threads, or before and after a culture switch on one thread. The two lookup methods map
 * fixed key strings to English instead. GetEnumLocalization returns null when it has no match,
 * while GetSkinName returns its input unchanged. The lazily created instance holds no state that
 * any of these members read.
 */
using System;
using System.Linq;
using System.Threading;

namespace SelbeLia.Resources.Localization
{
    /// <summary>
    /// The class has only static text members plus a self-typed singleton accessor. The object
    /// returned by Instance has no instance members to call, so every label is reached through the
    /// type name, as in SelbeLiaLocalization.Save.
    /// </summary>
    public class SelbeLiaLocalization
    {
        /// <summary>
        /// Backing store for Instance. It stays null until Instance is first read. Because the
        /// field is public and writable, whatever a caller stores here is what Instance returns
        /// next. Storing null makes the next read of Instance construct a fresh object.
        /// </summary>
        public static SelbeLiaLocalization _instance;

        /// <summary>
        /// Lazy accessor. The first read finds the field null, constructs the object and stores it,
        /// and later reads return that same reference for as long as the field is left alone.
        /// </summary>
        public static SelbeLiaLocalization Instance
        {
            get
            {
                // This null test decides whether the current read creates the object. After the
                // first creation it is false on every later read, unless a caller has reset the
                // public field.
                if (_instance == null)
                {
                    _instance = new SelbeLiaLocalization();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Translates a fixed set of eight key strings into English. It compares the key by exact,
        /// case-sensitive equality from top to bottom, and the first match wins. There is no
        /// Russian branch: any culture other than en-US, and any unlisted key, yields null, so
        /// callers need their own fallback. For example, under en-US "FBEvent" returns "Events from
        /// Functional blocks" and "fbevent" returns null; under ru-RU even "FBEvent" returns null.
        /// A null argument matches no key and returns null without throwing.
        /// </summary>
        public static string GetEnumLocalization(string s)
        {
            // The culture name is compared as an exact string, so "en-GB", "en" or "EN-US" do not
            // match. For those cultures the method skips every key comparison and falls through to
            // return null.
            if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
            {
                // The first five keys are Latin identifiers ending in Event, and the last three
                // are Cyrillic words. One method therefore translates both identifier-style keys
                // and text that is already Russian.
                if (s == "PoutEvent")
                {
                    // The English text for this key describes wrong values or a bound violation.
                    // It is not derived from the key's spelling, so searching for the key text
                    // will not find the label.
                    return "Wrong variable values or bound violation";
                }
                else if (s == "FBEvent")
                {
                    // FBEvent, ObjectEvent, SystemEvent and PassportEvent all return phrases that
                    // begin with "Events from", which keeps these four labels grouped when sorted
                    // alphabetically.
                    return "Events from Functional blocks";
                }
                else if (s == "ObjectEvent")
                {
                    return "Events from object events";
                }
                else if (s == "SystemEvent")
                {
                    // The returned text for SystemEvent ends with a space, unlike its three
                    // "Events from" siblings. Exact string comparisons, or layout that depends on
                    // text length, will see that extra character.
                    return "Events from system ";
                }
                else if (s == "PassportEvent")
                {
                    return "Events from passport";
                }
                else if (s == "Локальный")
                {
                    // The English words returned for the three Cyrillic keys are the first words
                    // of the English texts of LocalFilters, GlobalFilters and ChangedFilters
                    // further down. Those properties are independent, however, and this method
                    // does not read them.
                    return "Local";
                }
                else if (s == "Глобальный")
                {
                    return "Global";
                }
                else if (s == "Измененный")
                {
                    return "Changed";
                }
            }
            // Reached for every non-en-US culture and for any unmatched key under en-US. The
            // fallback here is null, not the key itself; GetSkinName at the end of the class
            // returns its input instead.
            return null;
        }
        /// <summary>
        /// The property pattern starts here and repeats for every property below. Each get reads
        /// the culture name afresh, so a label fetched before a culture switch keeps the old
        /// language while the next get follows the new one.
        /// </summary>
        public static string MiniLegend
        {
            get
            {
                // For properties, a culture mismatch selects the Russian text rather than null. A
                // thread running under de-DE or en-GB therefore shows the Cyrillic label, and only
                // the exact name en-US gives English.
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Minilegend";
                }
                else
                {
                    return "Минилегенда";
                }
            }
        }

        /// <summary>
        /// Further down, Ack, AckToolTip, AckSelected, AckVisible and AckAll return other complete
        /// wordings of the same acknowledge action. Each of them is a finished phrase, not a
        /// fragment meant to be joined with another member.
        /// </summary>
        public static string AckMessagesFull
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Acknowledge message";
                }
                else
                {
                    return "Квитировать сообщение";
                }
            }
        }

        /// <summary>
        /// The English text equals the property name itself. A text search for the word in the code
        /// therefore finds both the member and its English value.
        /// </summary>
        public static string New
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "New";
                }
                else
                {
                    return "Новый";
                }
            }
        }

        /// <summary>
        /// The English tooltip says strict filter, while the Russian text speaks of a strict match.
        /// The two branches carry the same idea in different words, so they are not literal
        /// translations of each other.
        /// </summary>
        public static string StrictFilterToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Strict filter";
                }
                else
                {
                    return "Строгое соответствие";
                }
            }
        }

        /// <summary>
        /// This is a plain verb label. Sorting itself happens elsewhere, since this member returns
        /// only text.
        /// </summary>
        public static string Sort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Sort";
                }
                else
                {
                    return "Сортировать";
                }
            }
        }


        /// <summary>
        /// This is a two-word label in both languages, with only the first word capitalised in
        /// English.
        /// </summary>
        public static string AllData
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "All data";
                }
                else
                {
                    return "Все данные";
                }
            }
        }

        /// <summary>
        /// A general delete label. DeleteFilter, DeletePensToolTip and DeleteAllBookmarks further
        /// down return longer phrases that name the object being deleted.
        /// </summary>
        public static string Delete
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Delete";
                }
                else
                {
                    return "Удалить";
                }
            }
        }

        /// <summary>
        /// Full unit names and their abbreviations come in pairs from here to MilliSecondShort:
        /// Minute and MinuteShort, Hour and HourShort, Day and DayShort, Year and YearShort, Month
        /// and MonthShort, Second and SecondShort, MilliSecond and MilliSecondShort. Week has no
        /// short partner.
        /// </summary>
        public static string Minute
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Minute";
                }
                else
                {
                    return "Минута";
                }
            }
        }

        /// <summary>
        /// This is a lower-case abbreviation with no trailing period or space, so a caller building
        /// a duration adds its own separator. For example, 15 + " " + MinuteShort gives "15 min"
        /// under en-US and the Russian abbreviation after "15 " otherwise.
        /// </summary>
        public static string MinuteShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "min";
                }
                else
                {
                    return "мин";
                }
            }
        }

        /// <summary>
        /// The full unit name is capitalised in both languages, unlike HourShort, which is lower
        /// case.
        /// </summary>
        public static string Hour
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hour";
                }
                else
                {
                    return "Час";
                }
            }
        }

        /// <summary>
        /// Both branches return a single character. Joined as 2 + HourShort + " " + 30 +
        /// MinuteShort, the English result is "2h 30min".
        /// </summary>
        public static string HourShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "h";
                }
                else
                {
                    return "ч";
                }
            }
        }

        /// <summary>
        /// Day is a full, capitalised word in both languages; DayShort below is its one-letter
        /// form.
        /// </summary>
        public static string Day
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Day";
                }
                else
                {
                    return "День";
                }
            }
        }

        /// <summary>
        /// Both branches return exactly one character, so a text that combines a number with this
        /// abbreviation has the same length in either language.
        /// </summary>
        public static string DayShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "d";
                }
                else
                {
                    return "д";
                }
            }
        }

        /// <summary>
        /// This full name pairs with YearShort below.
        /// </summary>
        public static string Year
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Year";
                }
                else
                {
                    return "Год";
                }
            }
        }

        /// <summary>
        /// Both branches return one character, like DayShort and HourShort.
        /// </summary>
        public static string YearShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "y";
                }
                else
                {
                    return "г";
                }
            }
        }

        /// <summary>
        /// Week has a full name only. No abbreviated week property exists in this class, so a
        /// compact duration that needs weeks must use this full word.
        /// </summary>
        public static string Week
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Week";
                }
                else
                {
                    return "Неделя";
                }
            }
        }

        /// <summary>
        /// This full name pairs with MonthShort below.
        /// </summary>
        public static string Month
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Month";
                }
                else
                {
                    return "Месяц";
                }
            }
        }

        /// <summary>
        /// Under en-US the month abbreviation is the single letter m, while the minute abbreviation
        /// is min, so the two are told apart only by their full text. The Russian month
        /// abbreviation has three letters.
        /// </summary>
        public static string MonthShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "m";
                }
                else
                {
                    return "мес";
                }
            }
        }


        /// <summary>
        /// This full name pairs with SecondShort below.
        /// </summary>
        public static string Second
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Second";
                }
                else
                {
                    return "Секунда";
                }
            }
        }

        /// <summary>
        /// The abbreviation is one letter under en-US and three letters in the Russian branch. A
        /// fixed-width column sized for the English text is therefore narrower than the Russian
        /// value needs.
        /// </summary>
        public static string SecondShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "s";
                }
                else
                {
                    return "сек";
                }
            }
        }

        /// <summary>
        /// The English spelling is a single word, although the property name splits it into
        /// MilliSecond.
        /// </summary>
        public static string MilliSecond
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Millisecond";
                }
                else
                {
                    return "Миллисекунда";
                }
            }
        }

        /// <summary>
        /// The abbreviation is two letters in English and four in Russian. For example, 250 + " " +
        /// MilliSecondShort yields "250 ms" under en-US.
        /// </summary>
        public static string MilliSecondShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "ms";
                }
                else
                {
                    return "мсек";
                }
            }
        }


        /// <summary>
        /// The Russian text adds that the selection is of a time interval, while the English names
        /// only a fast time select. The two languages do not carry exactly the same detail.
        /// </summary>
        public static string FastTimeSelectToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Fast time select";
                }
                else
                {
                    return "Быстрый выбор интервала времени";
                }
            }
        }


        /// <summary>
        /// The Russian branch adds that visibility is controlled for an object; the English text is
        /// the bare phrase.
        /// </summary>
        public static string VisibilityControlToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Visibility control";
                }
                else
                {
                    return "Управление видимостью объекта";
                }
            }
        }

        /// <summary>
        /// Both branches say that the name is edited by a click. The English puts this in a second
        /// sentence after a period, so the tooltip text contains internal punctuation.
        /// </summary>
        public static string PenNameToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Pen name. Click to edit";
                }
                else
                {
                    return "Название. Редактирование по клику мыши";
                }
            }
        }

        /// <summary>
        /// The English text spells Datasource as one word. It is identical to the English value of
        /// the Datasource property further down, but the Russian texts of the two members differ.
        /// </summary>
        public static string DataSourceToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Datasource";
                }
                else
                {
                    return "Источник данных";
                }
            }
        }

        /// <summary>
        /// Only the Russian branch mentions that the value is edited with a mouse click; the
        /// English text just names the low scale bound. LowBoundShort further down gives an
        /// abbreviated label for the same bound.
        /// </summary>
        public static string LowBoundToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Low scale bound";
                }
                else
                {
                    return "Нижняя граница шкалы значений пера. Редактирование по клику мыши";
                }
            }
        }

        /// <summary>
        /// This mirrors LowBoundToolTip for the upper bound. The English texts differ only in Hi
        /// versus Low, and the Russian texts differ only in their first word.
        /// </summary>
        public static string HiBoundToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hi scale bound";
                }
                else
                {
                    return "Верхняя граница шкалы значений пера. Редактирование по клику мыши";
                }
            }
        }

        /// <summary>
        /// Returns exactly the same text as the Dimension property in both languages.
        /// DimensionShort is the abbreviated form, with a trailing period in each branch.
        /// </summary>
        public static string DimensionToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Dimension";
                }
                else
                {
                    return "Размерность";
                }
            }
        }

        /// <summary>
        /// Pairs with CursorCutShort. The apostrophe in the English text sits inside an ordinary
        /// double-quoted literal and needs no escaping.
        /// </summary>
        public static string CursorCutToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Cursor's cut";
                }
                else
                {
                    return "Значение пера в срезе вертикального курсора";
                }
            }
        }

        /// <summary>
        /// Pairs with BookmarkCutShort. The Russian text explains that this is the pen value at the
        /// selected bookmark, which the short English phrase leaves out.
        /// </summary>
        public static string BookmarkCutToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Bookmark cut";
                }
                else
                {
                    return "Значение пера в срезе выделенной закладки";
                }
            }
        }

        /// <summary>
        /// The English tooltip names the pen color, while the Russian speaks of color settings. The
        /// plain Color label further down is a separate member with one-word texts.
        /// </summary>
        public static string PenColorToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Pen color";
                }
                else
                {
                    return "Настройка цвета";
                }
            }
        }

        /// <summary>
        /// The English text is the same as the LastValue property further down. The Russian texts
        /// differ: this one names the pen and the other does not.
        /// </summary>
        public static string LastValueToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Last value";
                }
                else
                {
                    return "Последнее значение пера";
                }
            }
        }

        /// <summary>
        /// First of four setpoint tooltips for high and low avary and high and low warning, all
        /// with the same structure. The matching abbreviated labels are HiAvaryShort,
        /// LowAvaryShort, HiWarningShort and LowWarningShort.
        /// </summary>
        public static string HiBoundAvaryControlToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hi bound avary setpoint control";
                }
                else
                {
                    return "Управление верхней аварийной уставкой пера";
                }
            }
        }

        /// <summary>
        /// This lower-bound twin of the previous tooltip differs in English only by Low replacing
        /// Hi.
        /// </summary>
        public static string LowBoundAvaryControlToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Low bound avary setpoint control";
                }
                else
                {
                    return "Управление нижней аварийной уставкой пера";
                }
            }
        }

        /// <summary>
        /// The word warning here matches the English of HiWarningShort. The Boundaries group
        /// further down uses caution for the same kind of setpoint in HiCautionBound and
        /// LowCautionBound, while the Russian adjective stays the same across both groups.
        /// </summary>
        public static string HiBoundWarningControlToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hi bound warning setpoint control";
                }
                else
                {
                    return "Управление верхней предупредительной уставкой пера";
                }
            }
        }

        /// <summary>
        /// This completes the four setpoint tooltips. The Russian branches of all four are full
        /// sentences naming the pen, and the English ones are noun phrases ending in control.
        /// </summary>
        public static string LowBoundWarningControlToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Low bound warning setpoint control";
                }
                else
                {
                    return "Управление нижней предупредительной уставкой пера";
                }
            }
        }

        /// <summary>
        /// The HideInMinilegend property further down returns the same English text. Only the
        /// Russian wording differs: this one names the pen, the other does not.
        /// </summary>
        public static string HideInMinilegendToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hide in minilegend";
                }
                else
                {
                    return "Скрывать перо в минилегенде";
                }
            }
        }

        /// <summary>
        /// This tooltip and DataSourceCommentToolTip below form a pair whose English texts differ
        /// only in their last word.
        /// </summary>
        public static string DataSourceDescriptionToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Datasource description";
                }
                else
                {
                    return "Описание источника данных";
                }
            }
        }

        /// <summary>
        /// This is the comment counterpart of DataSourceDescriptionToolTip. The plain Comment and
        /// Description labels further down are separate one-word members.
        /// </summary>
        public static string DataSourceCommentToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Datasource comment";
                }
                else
                {
                    return "Комментарий источника данных";
                }
            }
        }

        /// <summary>
        /// Both texts join two actions with a slash. The English refers to the minilegend, while
        /// the Russian speaks of a list of pens, so the two branches describe the same control
        /// differently.
        /// </summary>
        public static string ExpandMiniLegendToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Expand/collapse minilegend";
                }
                else
                {
                    return "Развернуть/свернуть список перьев";
                }
            }
        }

        /// <summary>
        /// Inside this class the simple name Color now refers to this string property. Any code
        /// added here that needs a color type of the same name must qualify it with its namespace.
        /// </summary>
        public static string Color
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Color";
                }
                else
                {
                    return "Цвет";
                }
            }
        }


        /// <summary>
        /// This property does not collide with the culture checks: they reach Name through member
        /// access on CurrentUICulture, not as a simple name.
        /// </summary>
        public static string Name
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Name";
                }
                else
                {
                    return "Название";
                }
            }
        }

        /// <summary>
        /// PriorityFrom and PriorityTill form a labelled range pair with both English words
        /// capitalised. FilterFrom and FilterTill further down give the bare one-word forms of the
        /// same two ends.
        /// </summary>
        public static string PriorityFrom
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Priority From";
                }
                else
                {
                    return "Приоритет С";
                }
            }
        }

        /// <summary>
        /// Upper end of the priority range label pair. Till is used instead of To, matching
        /// FilterTill and the date and time Till tooltips.
        /// </summary>
        public static string PriorityTill
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Priority Till";
                }
                else
                {
                    return "Приоритет По";
                }
            }
        }

        /// <summary>
        /// The property name is plural, but the English text is the single word Active; the Russian
        /// text is plural. OnlyActive further down gives the filter-flag wording.
        /// </summary>
        public static string Actives
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Active";
                }
                else
                {
                    return "Активные";
                }
            }
        }

        /// <summary>
        /// The English keeps the abbreviated form Unacked. OnlyUnacked further down spells out
        /// unacknowledged, so the two members differ in English.
        /// </summary>
        public static string Unacked
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Unacked";
                }
                else
                {
                    return "Неквитированные";
                }
            }
        }

        /// <summary>
        /// The English text matches DataSourceToolTip's English value. The Russian text here is a
        /// single word, shorter than the tooltip's Russian.
        /// </summary>
        public static string Datasource
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Datasource";
                }
                else
                {
                    return "Источник";
                }
            }
        }

        /// <summary>
        /// The Russian branch is an abbreviation of two shortened words, each ending in a period.
        /// The English branch returns two full words.
        /// </summary>
        public static string LowBoundShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Low bound";
                }
                else
                {
                    return "Нижн.гр.";
                }
            }
        }

        /// <summary>
        /// This is the upper twin of LowBoundShort. The Russian value keeps the same
        /// period-separated abbreviation style.
        /// </summary>
        public static string HiBoundShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hi bound";
                }
                else
                {
                    return "Верх.гр.";
                }
            }
        }

        /// <summary>
        /// The English and Russian words here are direct equivalents. ExemplarToolTip below adds
        /// the notion of selection.
        /// </summary>
        public static string Exemplar
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Exemplar";
                }
                else
                {
                    return "Экземпляр";
                }
            }
        }

        /// <summary>
        /// The tooltip partner of Exemplar, describing the selection action in both languages.
        /// </summary>
        public static string ExemplarToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Exemplar selection";
                }
                else
                {
                    return "Выбор экземпляра";
                }
            }
        }

        /// <summary>
        /// Both branches already end with a period marking the abbreviation, so appending another
        /// period produces two.
        /// </summary>
        public static string DimensionShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Dim.";
                }
                else
                {
                    return "Разм.";
                }
            }
        }

        /// <summary>
        /// Identical in both languages to DimensionToolTip above, so these two members are
        /// interchangeable in what they return.
        /// </summary>
        public static string Dimension
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Dimension";
                }
                else
                {
                    return "Размерность";
                }
            }
        }

        /// <summary>
        /// CursorCutShort and BookmarkCutShort give one-word labels for the two cut values. Their
        /// longer partners are CursorCutToolTip and BookmarkCutToolTip.
        /// </summary>
        public static string CursorCutShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Cursor";
                }
                else
                {
                    return "Курсор";
                }
            }
        }

        /// <summary>
        /// The English word Bookmark is also returned by the Bookmark property further down, but
        /// the two Russian values end differently, so the members are not interchangeable under a
        /// Russian culture.
        /// </summary>
        public static string BookmarkCutShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Bookmark";
                }
                else
                {
                    return "Закладка";
                }
            }
        }

        /// <summary>
        /// The English text equals that of the Value property further down. Only the Russian branch
        /// here is abbreviated, with a trailing period.
        /// </summary>
        public static string ValueShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Value";
                }
                else
                {
                    return "Знач.";
                }
            }
        }

        /// <summary>
        /// The English text is the same as LastValueToolTip. The Russian text here omits the pen.
        /// </summary>
        public static string LastValue
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Last value";
                }
                else
                {
                    return "Последнее значение";
                }
            }
        }

        /// <summary>
        /// The four abbreviated setpoint labels start here. Every Russian branch in this group ends
        /// with a period, and no English branch does.
        /// </summary>
        public static string HiAvaryShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hi avary";
                }
                else
                {
                    return "Верх.авар.";
                }
            }
        }

        /// <summary>
        /// This lower avary label follows the same two-word English pattern as HiAvaryShort.
        /// </summary>
        public static string LowAvaryShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Low avary";
                }
                else
                {
                    return "Нижн.авар.";
                }
            }
        }

        /// <summary>
        /// Warning in this label corresponds to the caution wording of HiCautionBound further down;
        /// the Russian abbreviations share one stem.
        /// </summary>
        public static string HiWarningShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hi warning";
                }
                else
                {
                    return "Верх.предупр.";
                }
            }
        }

        /// <summary>
        /// Last of the four short setpoint labels. Its Russian text is the longest of the group
        /// because of the abbreviated adjective.
        /// </summary>
        public static string LowWarningShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Low warning";
                }
                else
                {
                    return "Нижн.предупр.";
                }
            }
        }

        /// <summary>
        /// Comment and EventRecComment return different words in both languages; the record label
        /// uses Note. CommShort further down is the abbreviated form whose English stem matches
        /// Comment.
        /// </summary>
        public static string Comment
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Comment";
                }
                else
                {
                    return "Комментарий";
                }
            }
        }

        /// <summary>
        /// Returns Note rather than Comment under en-US. Code that expects the same header for both
        /// members gets two different strings.
        /// </summary>
        public static string EventRecComment
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Note";
                }
                else
                {
                    return "Примечание";
                }
            }
        }

        /// <summary>
        /// Same English text as HideInMinilegendToolTip; the Russian here is shorter because it
        /// omits the pen.
        /// </summary>
        public static string HideInMinilegend
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hide in minilegend";
                }
                else
                {
                    return "Скрывать в минилегенде";
                }
            }
        }

        /// <summary>
        /// A one-word label. DataSourceDescriptionToolTip above is the longer tooltip with a
        /// different Russian phrase.
        /// </summary>
        public static string Description
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Description";
                }
                else
                {
                    return "Описание";
                }
            }
        }

        /// <summary>
        /// A short switch-state word. ClearEvent further down returns Off in English, but as an
        /// event label rather than as the opposite of this member.
        /// </summary>
        public static string On
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "On";
                }
                else
                {
                    return "Вкл";
                }
            }
        }


        /// <summary>
        /// Lower case in both languages, for use after a number. For example, 120 + " " + Records
        /// gives "120 records"; RecordsToolTip below is a full, capitalised phrase.
        /// </summary>
        public static string Records
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "records";
                }
                else
                {
                    return "записей";
                }
            }
        }

        /// <summary>
        /// The English says total records count, while the Russian names the total number of
        /// records in the table, tying it to a table view.
        /// </summary>
        public static string RecordsToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Total records count";
                }
                else
                {
                    return "Всего записей в таблице";
                }
            }
        }

        /// <summary>
        /// ShowTrend, ShowTable and ShowJournal form a trio of view actions. Only ShowTable's
        /// English adds a word, values, that is not in its property name.
        /// </summary>
        public static string ShowTrend
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Show trend";
                }
                else
                {
                    return "Показать тренд";
                }
            }
        }

        /// <summary>
        /// The English text is three words, while the Russian text omits the word for values.
        /// </summary>
        public static string ShowTable
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Show values table";
                }
                else
                {
                    return "Показать таблицу";
                }
            }
        }

        /// <summary>
        /// The journal view action of the trio; ShowMessages further down is a separate action with
        /// its own texts.
        /// </summary>
        public static string ShowJournal
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Show journal";
                }
                else
                {
                    return "Показать журнал";
                }
            }
        }

        /// <summary>
        /// Charts, Values, Legend and Settings name four panels. ChartPanelVisibility,
        /// ValuesPanelVisibility, LegendPanelVisibility and SettingsPanelVisibility further down
        /// build full phrases from the same words.
        /// </summary>
        public static string Charts
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Charts";
                }
                else
                {
                    return "Графики";
                }
            }
        }

        /// <summary>
        /// The plural panel name. Value further down is the singular column label.
        /// </summary>
        public static string Values
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Values";
                }
                else
                {
                    return "Значения";
                }
            }
        }

        /// <summary>
        /// A panel name. The minilegend members above refer to a separate compact view.
        /// </summary>
        public static string Legend
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Legend";
                }
                else
                {
                    return "Легенда";
                }
            }
        }

        /// <summary>
        /// A panel name. SettingsMode and CommonSettings further down are separate members with
        /// their own phrases.
        /// </summary>
        public static string Settings
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Settings";
                }
                else
                {
                    return "Настройки";
                }
            }
        }

        /// <summary>
        /// A one-word label. ManualDataLayerToolTip further down describes the manual choice of a
        /// data layer.
        /// </summary>
        public static string Layer
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Layer";
                }
                else
                {
                    return "Слой";
                }
            }
        }

        /// <summary>
        /// The English says variables list, while the Russian describes selecting variables. The
        /// two branches name the same control with different emphasis.
        /// </summary>
        public static string VariablesList
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Variables list";
                }
                else
                {
                    return "Выбор переменных";
                }
            }
        }

        /// <summary>
        /// A plain save label. SaveAndClose below is the combined action.
        /// </summary>
        public static string Save
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Save";
                }
                else
                {
                    return "Сохранить";
                }
            }
        }

        /// <summary>
        /// The English text is written as one word without spaces, exactly like the property name,
        /// while the Russian branch returns three separate words.
        /// </summary>
        public static string SaveAndClose
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "SaveAndClose";
                }
                else
                {
                    return "Сохранить и закрыть";
                }
            }
        }

        /// <summary>
        /// The Russian branch ends with a colon and a space, ready for a number to follow; the
        /// English branch ends with neither. Appending 8 gives "Maximum parameters8" in English,
        /// while the Russian prefix is followed cleanly by 8.
        /// </summary>
        public static string MaxParameters
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Maximum parameters";
                }
                else
                {
                    return "Максимум перьев: ";
                }
            }
        }

        /// <summary>
        /// A plain close label. SaveAndClose combines it with saving.
        /// </summary>
        public static string Close
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Close";
                }
                else
                {
                    return "Закрыть";
                }
            }
        }

        /// <summary>
        /// Inside this class the simple name DateTime binds to this string property rather than to
        /// System.DateTime, which is in scope through the using directive. Code added here that
        /// needs the struct must write System.DateTime.
        /// </summary>
        public static string DateTime
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "DateTime";
                }
                else
                {
                    return "Дата/Время";
                }
            }
        }

        /// <summary>
        /// Date and Time below are the split forms of the combined DateTime label. The Russian
        /// combined label uses a slash between the two words.
        /// </summary>
        public static string Date
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Date";
                }
                else
                {
                    return "Дата";
                }
            }
        }

        /// <summary>
        /// Time label; TimeFromToolTip and TimeTillToolTip further down give the two ends of a time
        /// range.
        /// </summary>
        public static string Time
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Time";
                }
                else
                {
                    return "Время";
                }
            }
        }


        /// <summary>
        /// The singular filter label. Filters further down is the plural header for the filter
        /// list.
        /// </summary>
        public static string Filter
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Filter";
                }
                else
                {
                    return "Фильтр";
                }
            }
        }

        /// <summary>
        /// Lower case in both languages, for use inside a sentence such as a count line.
        /// TotalElements further down is the capitalised, standalone form.
        /// </summary>
        public static string Total
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "total";
                }
                else
                {
                    return "всего";
                }
            }
        }

        /// <summary>
        /// Lower case like Total, so that "3 " + Selected reads "3 selected" under en-US.
        /// SelectedElements further down is the capitalised form.
        /// </summary>
        public static string Selected
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "selected";
                }
                else
                {
                    return "выбрано";
                }
            }
        }

        /// <summary>
        /// The plural pen label. SelectPensToolTip and DeletePensToolTip further down are the
        /// actions on pens.
        /// </summary>
        public static string Pens
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Pens";
                }
                else
                {
                    return "Перья";
                }
            }
        }

        /// <summary>
        /// Layout and LayoutToolTip pair a one-word label with a tooltip that names a table of
        /// layout objects.
        /// </summary>
        public static string Layout
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Layout";
                }
                else
                {
                    return "Разметка";
                }
            }
        }

        /// <summary>
        /// The tooltip partner of Layout. Both languages describe a table of objects.
        /// </summary>
        public static string LayoutToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Layout object table";
                }
                else
                {
                    return "Таблица объектов разметки";
                }
            }
        }

        /// <summary>
        /// Message, MessageToolTip, MessageSelect and MessageSelectToolTip form two
        /// label-and-tooltip pairs.
        /// </summary>
        public static string Message
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Message";
                }
                else
                {
                    return "Сообщение";
                }
            }
        }

        /// <summary>
        /// Tooltip for Message; both languages speak of message properties.
        /// </summary>
        public static string MessageToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Message properties";
                }
                else
                {
                    return "Свойства сообщения";
                }
            }
        }

        /// <summary>
        /// The English says message filters, while the Russian describes selecting messages, so the
        /// two branches use different nouns.
        /// </summary>
        public static string MessageSelect
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Message filters";
                }
                else
                {
                    return "Выбор сообщений";
                }
            }
        }

        /// <summary>
        /// Tooltip for MessageSelect; both languages name a table of filters.
        /// </summary>
        public static string MessageSelectToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Filters table";
                }
                else
                {
                    return "Таблица фильтров";
                }
            }
        }

        /// <summary>
        /// The five panel-visibility labels from here to MessagePanelVisibility share one English
        /// pattern: the panel name followed by "panel visibility".
        /// </summary>
        public static string ChartPanelVisibility
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Chart panel visibility";
                }
                else
                {
                    return "Видимость панели графиков";
                }
            }
        }

        /// <summary>
        /// The values panel visibility label, built on the same English pattern.
        /// </summary>
        public static string ValuesPanelVisibility
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Values panel visibility";
                }
                else
                {
                    return "Видимость панели значений";
                }
            }
        }

        /// <summary>
        /// The legend panel visibility label, built on the same English pattern.
        /// </summary>
        public static string LegendPanelVisibility
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Legend panel visibility";
                }
                else
                {
                    return "Видимость панели легенды";
                }
            }
        }

        /// <summary>
        /// The settings panel visibility label, built on the same English pattern.
        /// </summary>
        public static string SettingsPanelVisibility
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Settings panel visibility";
                }
                else
                {
                    return "Видимость панели настроек";
                }
            }
        }

        /// <summary>
        /// The last of the visibility labels. It matches the Messages panel rather than any of the
        /// four panel names used earlier.
        /// </summary>
        public static string MessagePanelVisibility
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Message panel visibility";
                }
                else
                {
                    return "Видимость панели сообщений";
                }
            }
        }

        /// <summary>
        /// Despite the ToolTip suffix, the English and Russian texts here are single words, like
        /// plain labels.
        /// </summary>
        public static string ViewToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "View";
                }
                else
                {
                    return "Вид";
                }
            }
        }

        /// <summary>
        /// The English text is Group, while the Russian names grouping as an activity.
        /// </summary>
        public static string GroupToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Group";
                }
                else
                {
                    return "Группировка";
                }
            }
        }

        /// <summary>
        /// SelectPensToolTip and DeletePensToolTip are a pair of pen actions with parallel wording
        /// in both languages.
        /// </summary>
        public static string SelectPensToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Select pens";
                }
                else
                {
                    return "Выбор перьев";
                }
            }
        }

        /// <summary>
        /// The delete twin of SelectPensToolTip.
        /// </summary>
        public static string DeletePensToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Delete pens";
                }
                else
                {
                    return "Удаление перьев";
                }
            }
        }

        /// <summary>
        /// The English is the single word Data, while the Russian names source data, so the English
        /// carries less detail.
        /// </summary>
        public static string DataToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Data";
                }
                else
                {
                    return "Исходные данные";
                }
            }
        }

        /// <summary>
        /// A one-word tooltip in both languages. AutoscrollToolTip further down is a different
        /// feature with a similar shape.
        /// </summary>
        public static string AutoscaleToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Autoscale";
                }
                else
                {
                    return "Автомасштаб";
                }
            }
        }

        /// <summary>
        /// The English names the pen scale, while the Russian speaks of the scale of the axis.
        /// </summary>
        public static string PenScaleToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Pen scale";
                }
                else
                {
                    return "Масштаб шкалы";
                }
            }
        }

        /// <summary>
        /// ZoomInToolTip and ZoomOutToolTip are a symmetric pair; ZoomModeToolTip further down
        /// names the zoom mode itself.
        /// </summary>
        public static string ZoomInToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Zoom in";
                }
                else
                {
                    return "Увеличить масштаб";
                }
            }
        }

        /// <summary>
        /// The symmetric partner of ZoomInToolTip.
        /// </summary>
        public static string ZoomOutToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Zoom out";
                }
                else
                {
                    return "Уменьшить масштаб";
                }
            }
        }

        /// <summary>
        /// ShiftUpToolTip and ShiftDownToolTip are a symmetric pair of two-word actions.
        /// </summary>
        public static string ShiftUpToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Shift up";
                }
                else
                {
                    return "Сдвинуть вверх";
                }
            }
        }

        /// <summary>
        /// The symmetric partner of ShiftUpToolTip.
        /// </summary>
        public static string ShiftDownToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Shift down";
                }
                else
                {
                    return "Сдвинуть вниз";
                }
            }
        }

        /// <summary>
        /// The user scale tooltip; UserScale has no plain-label partner in this class.
        /// </summary>
        public static string UserScaleToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "User scale";
                }
                else
                {
                    return "Пользовательский масштаб";
                }
            }
        }

        /// <summary>
        /// The English says zoom mode, while the Russian names a magnifier mode, so the two
        /// branches use different metaphors.
        /// </summary>
        public static string ZoomModeToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Zoom mode";
                }
                else
                {
                    return "Режим лупы";
                }
            }
        }

        /// <summary>
        /// The English text keeps the word definer, while the Russian phrase describes an edit mode
        /// of that element.
        /// </summary>
        public static string EditDefinerToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Edit definer";
                }
                else
                {
                    return "Режим редактирования задатчика";
                }
            }
        }

        /// <summary>
        /// HorizontalCursorModeToolTip and VerticalCursorModeToolTip differ only in their first
        /// word in both languages.
        /// </summary>
        public static string HorizontalCursorModeToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Horizontal cursor mode";
                }
                else
                {
                    return "Режим горизонтального курсора";
                }
            }
        }

        /// <summary>
        /// The vertical partner of HorizontalCursorModeToolTip.
        /// </summary>
        public static string VerticalCursorModeToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Vertical cursor mode";
                }
                else
                {
                    return "Режим вертикального курсора";
                }
            }
        }

        /// <summary>
        /// LowBoundActiveGraphModeToolTip and HiBoundActiveGraphModeToolTip carry Mode in their
        /// names, but neither text mentions a mode.
        /// </summary>
        public static string LowBoundActiveGraphModeToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Low bound active graph";
                }
                else
                {
                    return "Нижняя граница активного графика";
                }
            }
        }

        /// <summary>
        /// The upper partner of LowBoundActiveGraphModeToolTip, with the same structure.
        /// </summary>
        public static string HiBoundActiveGraphModeToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hi bound active graph";
                }
                else
                {
                    return "Верхняя граница активного графика";
                }
            }
        }

        /// <summary>
        /// Four undo and redo tooltips for vertical and horizontal bounds start here, each a full
        /// phrase naming both the action and the direction.
        /// </summary>
        public static string UndoVerticalChangeToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Undo vertical bounds change";
                }
                else
                {
                    return "Отменить изменение вертикальных границ";
                }
            }
        }

        /// <summary>
        /// The redo partner for vertical bounds. In Russian it uses a verb meaning to bring back.
        /// </summary>
        public static string RedoVerticalChangeToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Redo vertical bounds change";
                }
                else
                {
                    return "Вернуть изменение вертикальных границ";
                }
            }
        }

        /// <summary>
        /// The horizontal undo tooltip, with the same structure as its vertical counterpart.
        /// </summary>
        public static string UndoHorizontalChangeToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Undo horizontal bounds change";
                }
                else
                {
                    return "Отменить изменение горизонтальных границ";
                }
            }
        }

        /// <summary>
        /// The last of the four undo and redo tooltips.
        /// </summary>
        public static string RedoHorizontalChangeToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Redo horizontal bounds change";
                }
                else
                {
                    return "Вернуть изменение горизонтальных границ";
                }
            }
        }

        /// <summary>
        /// The Russian text adds that this is a button, while the English names only the manual
        /// selection of a data layer.
        /// </summary>
        public static string ManualDataLayerToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Manual select of data layer";
                }
                else
                {
                    return "Кнопка ручного выбора слоя данных";
                }
            }
        }

        /// <summary>
        /// A single-word tooltip in both languages.
        /// </summary>
        public static string HelpToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Help";
                }
                else
                {
                    return "Помощь";
                }
            }
        }

        /// <summary>
        /// A single-word tooltip in both languages.
        /// </summary>
        public static string UpdateToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Update";
                }
                else
                {
                    return "Обновить";
                }
            }
        }

        /// <summary>
        /// The English is one word, while the Russian is a phrase about sending to print. ToPrint
        /// further down returns the same English word.
        /// </summary>
        public static string PrintToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Print";
                }
                else
                {
                    return "Вывести на печать";
                }
            }
        }

        /// <summary>
        /// A single-word export tooltip. ExportValues and ExportMessages further down name what is
        /// exported.
        /// </summary>
        public static string ExportToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Export";
                }
                else
                {
                    return "Экспорт";
                }
            }
        }

        /// <summary>
        /// A two-word tooltip. Screenshot and ScreenshotToolTip further down are separate members
        /// with different texts.
        /// </summary>
        public static string MakeScreenshotToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Make screenshot";
                }
                else
                {
                    return "Сделать снимок";
                }
            }
        }

        /// <summary>
        /// Autoscroll tooltip; AutoscrollMode further down adds the word mode.
        /// </summary>
        public static string AutoscrollToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Autoscroll";
                }
                else
                {
                    return "Автопрокрутка";
                }
            }
        }

        /// <summary>
        /// LoadDesignSettingsToolTip and LoadRuntimeSettingsToolTip differ in one word in English
        /// and in the mode name in Russian.
        /// </summary>
        public static string LoadDesignSettingsToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Load design settings";
                }
                else
                {
                    return "Загрузить настройки режима разработки";
                }
            }
        }

        /// <summary>
        /// The runtime partner of LoadDesignSettingsToolTip.
        /// </summary>
        public static string LoadRuntimeSettingsToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Load runtime settings";
                }
                else
                {
                    return "Загрузить настройки режима исполнения";
                }
            }
        }

        /// <summary>
        /// FixRightToolTip is declared before FixLeftToolTip. Their texts differ only in the side
        /// named.
        /// </summary>
        public static string FixRightToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Fix right bound";
                }
                else
                {
                    return "Фиксация правой границы";
                }
            }
        }

        /// <summary>
        /// The left partner of FixRightToolTip.
        /// </summary>
        public static string FixLeftToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Fix left bound";
                }
                else
                {
                    return "Фиксация левой границы";
                }
            }
        }

        /// <summary>
        /// The four range tooltips from here to DateFromToolTip wrap the range word in single
        /// quotes in Russian, while the English texts have no quotes.
        /// </summary>
        public static string TimeTillToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Time till";
                }
                else
                {
                    return "Время 'По'";
                }
            }
        }

        /// <summary>
        /// The date end of the range, written as Date till in English.
        /// </summary>
        public static string DateTillToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Date till";
                }
                else
                {
                    return "Дата 'По'";
                }
            }
        }

        /// <summary>
        /// The time start of the range, written as Time from in English.
        /// </summary>
        public static string TimeFromToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Time from";
                }
                else
                {
                    return "Время 'С'";
                }
            }
        }

        /// <summary>
        /// The date start of the range. Together with the previous three members it covers both
        /// ends for date and for time.
        /// </summary>
        public static string DateFromToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Date from";
                }
                else
                {
                    return "Дата 'С'";
                }
            }
        }

        /// <summary>
        /// ShowAll and HideAll are a symmetric pair of two-word actions.
        /// </summary>
        public static string ShowAll
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Show all";
                }
                else
                {
                    return "Показать все";
                }
            }
        }

        /// <summary>
        /// The hide partner of ShowAll.
        /// </summary>
        public static string HideAll
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hide all";
                }
                else
                {
                    return "Скрыть все";
                }
            }
        }

        /// <summary>
        /// The plural column label. RenameColumn and FilterColumn further down act on a single
        /// column.
        /// </summary>
        public static string Columns
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Columns";
                }
                else
                {
                    return "Столбцы";
                }
            }
        }

        /// <summary>
        /// A plain add label. AddFilter and AddLocalFilter further down name the object being
        /// added.
        /// </summary>
        public static string Add
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Add";
                }
                else
                {
                    return "Добавить";
                }
            }
        }

        /// <summary>
        /// Level is a general label. The five members that follow name specific levels.
        /// </summary>
        public static string Level
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Level";
                }
                else
                {
                    return "Уровень";
                }
            }
        }

        /// <summary>
        /// BaseLevel, MinimalLevel, ProfessionalLevel, OnlyTableLevel and OnlyGraphLevel return,
        /// under a non-en-US culture, exactly the Russian strings that GetSkinName accepts as keys.
        /// Under en-US their English differs from what GetSkinName produces: ProfessionalLevel
        /// gives "Professional level", while GetSkinName on its Russian text gives "Advanced".
        /// </summary>
        public static string BaseLevel
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Base level";
                }
                else
                {
                    return "Базовый";
                }
            }
        }

        /// <summary>
        /// The Russian value here equals a GetSkinName key. That key maps to "Minimal", while this
        /// member's English is "Minimal level".
        /// </summary>
        public static string MinimalLevel
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Minimal level";
                }
                else
                {
                    return "Минимальный";
                }
            }
        }

        /// <summary>
        /// The English is "Professional level", while the Russian word maps to "Advanced" in
        /// GetSkinName, so the two English renderings of the same Russian text differ.
        /// </summary>
        public static string ProfessionalLevel
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Professional level";
                }
                else
                {
                    return "Продвинутый";
                }
            }
        }

        /// <summary>
        /// The Russian value equals the GetSkinName key that maps to "Table view". This member's
        /// English is "Table values level".
        /// </summary>
        public static string OnlyTableLevel
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Table values level";
                }
                else
                {
                    return "Таблица значений";
                }
            }
        }

        /// <summary>
        /// The Russian value equals the GetSkinName key that maps to "Graphs only". This member's
        /// English is "Only graph level".
        /// </summary>
        public static string OnlyGraphLevel
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Only graph level";
                }
                else
                {
                    return "Только графики";
                }
            }
        }

        /// <summary>
        /// ShowMessages and Messages pair an action with a plain plural label.
        /// </summary>
        public static string ShowMessages
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Show messages";
                }
                else
                {
                    return "Показать сообщения";
                }
            }
        }

        /// <summary>
        /// The plural header. Message is the singular label above.
        /// </summary>
        public static string Messages
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Messages";
                }
                else
                {
                    return "Сообщения";
                }
            }
        }

        /// <summary>
        /// InJournal and InJournalWithConnections differ by a trailing phrase in both languages.
        /// OnTrend and OnTable further down follow the same pattern for other views.
        /// </summary>
        public static string InJournal
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "In journal";
                }
                else
                {
                    return "В журнале";
                }
            }
        }

        /// <summary>
        /// The "with connections" variant of InJournal, matching OnTrendWithConnections and
        /// OnTableWithConnections.
        /// </summary>
        public static string InJournalWithConnections
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "In journal with connections";
                }
                else
                {
                    return "В журнале со связями";
                }
            }
        }


        /// <summary>
        /// A stand-alone connections action. BreakedConnection further down labels a connection
        /// state instead.
        /// </summary>
        public static string ShowConnections
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Show connections";
                }
                else
                {
                    return "Показать связи";
                }
            }
        }


        /// <summary>
        /// The English word is Boundaries, while the Russian uses the word for setpoints. The
        /// members below name individual bounds.
        /// </summary>
        public static string Boundaries
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Boundaries";
                }
                else
                {
                    return "Уставки";
                }
            }
        }

        /// <summary>
        /// Four bound labels start here. Avary is used for the outer pair and caution for the inner
        /// pair, whereas the earlier tooltips used warning for the inner pair.
        /// </summary>
        public static string HiAvaryBound
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hi avary bound";
                }
                else
                {
                    return "Верхняя аварийная граница";
                }
            }
        }

        /// <summary>
        /// The lower partner of HiAvaryBound, with the same structure.
        /// </summary>
        public static string LowAvaryBound
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Low avary bound";
                }
                else
                {
                    return "Нижняя аварийная граница";
                }
            }
        }

        /// <summary>
        /// Caution in English, with the same Russian adjective as the warning tooltips above.
        /// </summary>
        public static string HiCautionBound
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hi caution bound";
                }
                else
                {
                    return "Верхняя предупредительная граница";
                }
            }
        }

        /// <summary>
        /// The last of the four bound labels.
        /// </summary>
        public static string LowCautionBound
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Low caution bound";
                }
                else
                {
                    return "Нижняя предупредительная граница";
                }
            }
        }

        /// <summary>
        /// Borders, Fonts and Formulas begin a run of single category names used as group headers.
        /// </summary>
        public static string Borders
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Borders";
                }
                else
                {
                    return "Бордюры";
                }
            }
        }

        /// <summary>
        /// A one-word category name.
        /// </summary>
        public static string Fonts
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Fonts";
                }
                else
                {
                    return "Шрифты";
                }
            }
        }

        /// <summary>
        /// A one-word category name, plural in both languages.
        /// </summary>
        public static string Formulas
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Formulas";
                }
                else
                {
                    return "Формулы";
                }
            }
        }


        /// <summary>
        /// A two-word category name in both languages.
        /// </summary>
        public static string RandomFigures
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Random figures";
                }
                else
                {
                    return "Случайные фигуры";
                }
            }
        }

        /// <summary>
        /// The English text has no space and equals the property name, unlike most multi-word
        /// English texts in this class.
        /// </summary>
        public static string StyleObjects
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "StyleObjects";
                }
                else
                {
                    return "Объекты стилей";
                }
            }
        }

        /// <summary>
        /// The English text keeps the property's plural spelling as it stands; Axis further down is
        /// the singular label.
        /// </summary>
        public static string Axises
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Axises";
                }
                else
                {
                    return "Оси";
                }
            }
        }

        /// <summary>
        /// The English text keeps the capital G of the property name, while the Russian is a single
        /// ordinary word.
        /// </summary>
        public static string BackGround
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "BackGround";
                }
                else
                {
                    return "Фон";
                }
            }
        }

        /// <summary>
        /// The English text is written without a space, like StyleObjects.
        /// </summary>
        public static string GraphObjects
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "GraphObjects";
                }
                else
                {
                    return "Графические объекты";
                }
            }
        }

        /// <summary>
        /// From here to WindowObjects the English category names are written with spaces, unlike
        /// StyleObjects and GraphObjects.
        /// </summary>
        public static string BaseLines
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Base lines";
                }
                else
                {
                    return "Базовые линии";
                }
            }
        }

        /// <summary>
        /// The plural header. DeleteAllBookmarks further down acts on all of them.
        /// </summary>
        public static string Bookmarks
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Bookmarks";
                }
                else
                {
                    return "Закладки";
                }
            }
        }

        /// <summary>
        /// The plural grid label. CoordGrid further down is the singular, whose Russian uses an
        /// abbreviated, different word ending.
        /// </summary>
        public static string CoordGrids
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Coord grids";
                }
                else
                {
                    return "Координатные сетки";
                }
            }
        }

        /// <summary>
        /// The English says graph events, while the Russian names graphs of states, so the wording
        /// differs between languages.
        /// </summary>
        public static string GraphEvents
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Graph events";
                }
                else
                {
                    return "Графики состояний";
                }
            }
        }

        /// <summary>
        /// HorizontalLines and VerticalLines are a symmetric pair.
        /// </summary>
        public static string HorizontalLines
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Horizontal lines";
                }
                else
                {
                    return "Горизонтальные линии";
                }
            }
        }

        /// <summary>
        /// A two-word category name in both languages.
        /// </summary>
        public static string SizeObjects
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Size objects";
                }
                else
                {
                    return "Размерные объекты";
                }
            }
        }

        /// <summary>
        /// The vertical partner of HorizontalLines.
        /// </summary>
        public static string VerticalLines
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Vertical lines";
                }
                else
                {
                    return "Вертикальные линии";
                }
            }
        }

        /// <summary>
        /// The last category name in this run.
        /// </summary>
        public static string WindowObjects
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Window objects";
                }
                else
                {
                    return "Оконные объекты";
                }
            }
        }

        /// <summary>
        /// Property and Value below form the two column headers of a property grid.
        /// </summary>
        public static string Property
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Property";
                }
                else
                {
                    return "Свойство";
                }
            }
        }

        /// <summary>
        /// The full value label. ValueShort above returns the same English but an abbreviated
        /// Russian text.
        /// </summary>
        public static string Value
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Value";
                }
                else
                {
                    return "Значение";
                }
            }
        }

        /// <summary>
        /// Both branches end with a period marking the abbreviation. Its English stem matches
        /// Comment, while its Russian stem matches EventRecComment.
        /// </summary>
        public static string CommShort
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Comm.";
                }
                else
                {
                    return "Прим.";
                }
            }
        }

        /// <summary>
        /// The English is the full word Acknowledge, while the property name is abbreviated.
        /// AckEvent further down returns the same English word but a different Russian form.
        /// </summary>
        public static string Ack
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Acknowledge";
                }
                else
                {
                    return "Квитировать";
                }
            }
        }

        /// <summary>
        /// A tooltip that names the selected messages in both languages. AckSelected further down
        /// is the shorter label form.
        /// </summary>
        public static string AckToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Acknowledge selected messages";
                }
                else
                {
                    return "Квитировать выделенные сообщения";
                }
            }
        }

        /// <summary>
        /// InterpolationMode, InterpolationStep and InterpolationMultiply share the prefix
        /// Interpolation in English.
        /// </summary>
        public static string InterpolationMode
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Interpolation mode";
                }
                else
                {
                    return "Режим интерполяции";
                }
            }
        }

        /// <summary>
        /// The step label of the interpolation group.
        /// </summary>
        public static string InterpolationStep
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Interpolation step";
                }
                else
                {
                    return "Шаг интерполяции";
                }
            }
        }

        /// <summary>
        /// The English says period multiply, while the Russian adds that the period is one of data
        /// interpolation.
        /// </summary>
        public static string InterpolationMultiply
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Interpolation period multiply";
                }
                else
                {
                    return "Множитель периода интерполяции данных";
                }
            }
        }

        /// <summary>
        /// A two-word label for the text of a message.
        /// </summary>
        public static string MessageText
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Message text";
                }
                else
                {
                    return "Текст сообщения";
                }
            }
        }

        /// <summary>
        /// Three resize labels start here, one per panel. Each English text begins with "Change"
        /// and ends with "panel size" or similar.
        /// </summary>
        public static string ChangeSettingsPanelSize
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Change settings panel size";
                }
                else
                {
                    return "Изменить размер панели настроек";
                }
            }
        }

        /// <summary>
        /// The legend panel resize label, with the same English pattern.
        /// </summary>
        public static string ChangeLegendPanelSize
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Change legend panel size";
                }
                else
                {
                    return "Изменить размер панели легенды";
                }
            }
        }

        /// <summary>
        /// The English says additional graph panel, while the Russian names an auxiliary graphs
        /// window. The property name uses Second for the same panel.
        /// </summary>
        public static string ChangeSecondGraphPanelSize
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Change additional graph panel size";
                }
                else
                {
                    return "Изменить размер вспомогательного окна графиков";
                }
            }
        }

        /// <summary>
        /// GoTop and GoBottom are vertical navigation labels. GoLeft and GoRight below describe
        /// horizontal moves in English but earliest and latest data in Russian.
        /// </summary>
        public static string GoTop
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Go top";
                }
                else
                {
                    return "Перейти в самый верх";
                }
            }
        }

        /// <summary>
        /// The bottom partner of GoTop.
        /// </summary>
        public static string GoBottom
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Go bottom";
                }
                else
                {
                    return "Перейти в самый низ";
                }
            }
        }

        /// <summary>
        /// The English says go left, while the Russian describes moving to the earliest data.
        /// </summary>
        public static string GoLeft
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Go left";
                }
                else
                {
                    return "Перейти к самым ранним данным";
                }
            }
        }

        /// <summary>
        /// The English says go right, while the Russian describes moving to the latest data.
        /// </summary>
        public static string GoRight
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Go right";
                }
                else
                {
                    return "Перейти к самым поздним данним";
                }
            }
        }

        /// <summary>
        /// The mode label; AutoscrollToolTip above is the shorter one-word tooltip.
        /// </summary>
        public static string AutoscrollMode
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Autoscroll mode";
                }
                else
                {
                    return "Режим автопрокрутки";
                }
            }
        }

        /// <summary>
        /// A mode label with a two-word text in both languages.
        /// </summary>
        public static string SettingsMode
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Settings mode";
                }
                else
                {
                    return "Режим настроек";
                }
            }
        }

        /// <summary>
        /// A two-word action label in both languages.
        /// </summary>
        public static string StopRequest
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Stop request";
                }
                else
                {
                    return "Остановить запрос";
                }
            }
        }

        /// <summary>
        /// LocalFilters, GlobalFilters and ChangedFilters begin with the same English words that
        /// GetEnumLocalization returns for its three Cyrillic keys, although neither part reads the
        /// other.
        /// </summary>
        public static string LocalFilters
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Local filters";
                }
                else
                {
                    return "Локальные фильтры";
                }
            }
        }

        /// <summary>
        /// The global partner of LocalFilters.
        /// </summary>
        public static string GlobalFilters
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Global filters";
                }
                else
                {
                    return "Глобальные фильтры";
                }
            }
        }

        /// <summary>
        /// The changed-filters label, third in the group.
        /// </summary>
        public static string ChangedFilters
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Changed filters";
                }
                else
                {
                    return "Измененные фильтры";
                }
            }
        }

        /// <summary>
        /// The plural header for the filter list; Filter above is the singular label.
        /// </summary>
        public static string Filters
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Filters";
                }
                else
                {
                    return "Фильтры";
                }
            }
        }

        /// <summary>
        /// The English is a short command, while the Russian names the act of adding a local
        /// filter. AddFilter below is the general form.
        /// </summary>
        public static string AddLocalFilter
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Add local filter";
                }
                else
                {
                    return "Добавление локального фильтра";
                }
            }
        }

        /// <summary>
        /// Deletes the selected filter; DeleteFilter below omits the word selected.
        /// </summary>
        public static string DeleteSelectedFilter
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Delete selected filter";
                }
                else
                {
                    return "Удаление выбранного фильтра";
                }
            }
        }

        /// <summary>
        /// The general add action, without the local qualifier of AddLocalFilter.
        /// </summary>
        public static string AddFilter
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Add filter";
                }
                else
                {
                    return "Добавить фильтр";
                }
            }
        }

        /// <summary>
        /// The general delete action, without the selected qualifier of DeleteSelectedFilter.
        /// </summary>
        public static string DeleteFilter
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Delete filter";
                }
                else
                {
                    return "Удалить фильтр";
                }
            }
        }

        /// <summary>
        /// The English says copy filter, while the Russian describes creating a copy of the filter.
        /// </summary>
        public static string CopyFilter
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Copy filter";
                }
                else
                {
                    return "Создать копию фильтра";
                }
            }
        }

        /// <summary>
        /// The English puts global after filter, as in "Make filter global", matching the word
        /// order of the Russian.
        /// </summary>
        public static string MakeGlobalFilter
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Make filter global";
                }
                else
                {
                    return "Сделать фильтр глобальным";
                }
            }
        }

        /// <summary>
        /// UndoFilterChange and SaveFilterChange are a pair of actions on pending filter edits.
        /// </summary>
        public static string UndoFilterChange
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Undo filter change";
                }
                else
                {
                    return "Отменить изменения фильтра";
                }
            }
        }

        /// <summary>
        /// The save partner of UndoFilterChange.
        /// </summary>
        public static string SaveFilterChange
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Save filter change";
                }
                else
                {
                    return "Сохранить изменения фильтра";
                }
            }
        }

        /// <summary>
        /// EnableAllFilters and DisableAllFilters are a symmetric pair.
        /// </summary>
        public static string EnableAllFilters
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Enable all filters";
                }
                else
                {
                    return "Включить все фильтры";
                }
            }
        }

        /// <summary>
        /// The disable partner of EnableAllFilters.
        /// </summary>
        public static string DisableAllFilters
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Disable all filters";
                }
                else
                {
                    return "Отключить все фильтры";
                }
            }
        }


        /// <summary>
        /// A column action; EnterNewName further down is the matching prompt text.
        /// </summary>
        public static string RenameColumn
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Rename column";
                }
                else
                {
                    return "Переименовать столбец";
                }
            }
        }

        /// <summary>
        /// The property name mentions a filter column, but both texts mean control, so the returned
        /// word does not match the member name.
        /// </summary>
        public static string FilterColumn
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Control";
                }
                else
                {
                    return "Управление";
                }
            }
        }

        /// <summary>
        /// The English says view editor, while the Russian names an editor of difficulty levels,
        /// which ties it to the Level members above.
        /// </summary>
        public static string ViewEditor
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "View editor";
                }
                else
                {
                    return "Редактор уровней сложности";
                }
            }
        }

        /// <summary>
        /// HiUserBound and LowUserBound extend the bound family with user setpoints, using the same
        /// Hi and Low wording.
        /// </summary>
        public static string HiUserBound
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Hi user bound";
                }
                else
                {
                    return "Верхняя пользовательская уставка";
                }
            }
        }

        /// <summary>
        /// The lower partner of HiUserBound.
        /// </summary>
        public static string LowUserBound
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Low user bound";
                }
                else
                {
                    return "Нижняя пользовательская уставка";
                }
            }
        }


        /// <summary>
        /// A two-word label. MessageFilterToolTip further down describes the message filter in
        /// detail.
        /// </summary>
        public static string EventFilter
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Event filter";
                }
                else
                {
                    return "Фильтр событий";
                }
            }
        }

        /// <summary>
        /// The English condenses the rule into a short phrase with a dash, while the Russian spells
        /// out that when no source type is selected, no messages are dropped by type.
        /// </summary>
        public static string SourcesTypesToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Source type selection. If no source type - no filter apply";
                }
                else
                {
                    return "Выбор типов источников сообщений. Если ни один типа не выбран, то фильтр считается не заданным и сообщения по типу источника не отсеиваются";
                }
            }
        }

        /// <summary>
        /// The English uses a slash for on and off, while the Russian names engaging the filter.
        /// </summary>
        public static string SourcesTypesFilterOn
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Filter on/off";
                }
                else
                {
                    return "Задействование фильтра";
                }
            }
        }

        /// <summary>
        /// Both branches say the editor expects one column name per line.
        /// </summary>
        public static string EditColumnsText
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Edit columns names, one string per column";
                }
                else
                {
                    return "Редактировать имена пользовательских столбцов, один столбец на строку";
                }
            }
        }

        /// <summary>
        /// The title partner of EditColumnsText.
        /// </summary>
        public static string ColumnsEditor
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Columns editor";
                }
                else
                {
                    return "Редактор столбцов";
                }
            }
        }

        /// <summary>
        /// A prompt text, complete in both languages without trailing punctuation.
        /// </summary>
        public static string EnterNewName
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Enter new name";
                }
                else
                {
                    return "Введите новое имя";
                }
            }
        }

        /// <summary>
        /// Cancel and CancelAction further down return the same English word, but different Russian
        /// words.
        /// </summary>
        public static string Cancel
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Cancel";
                }
                else
                {
                    return "Отмена";
                }
            }
        }

        /// <summary>
        /// A one-word section label.
        /// </summary>
        public static string Navigation
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Navigation";
                }
                else
                {
                    return "Навигация";
                }
            }
        }

        /// <summary>
        /// FindStart, FindEnd and FindStartEnd are navigation labels. The Russian uses "show" where
        /// the English uses "find".
        /// </summary>
        public static string FindStart
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Find start";
                }
                else
                {
                    return "Показать начало";
                }
            }
        }

        /// <summary>
        /// The end partner of FindStart.
        /// </summary>
        public static string FindEnd
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Find end";
                }
                else
                {
                    return "Показать конец";
                }
            }
        }

        /// <summary>
        /// The combined form of FindStart and FindEnd.
        /// </summary>
        public static string FindStartEnd
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Find start and end";
                }
                else
                {
                    return "Показать начало и конец";
                }
            }
        }

        /// <summary>
        /// AckSelected, AckVisible and AckAll are three scopes of acknowledgement that differ only
        /// in their last word in both languages.
        /// </summary>
        public static string AckSelected
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Acknowledge selected";
                }
                else
                {
                    return "Квитировать выделенные";
                }
            }
        }

        /// <summary>
        /// The visible-scope member of the acknowledgement trio.
        /// </summary>
        public static string AckVisible
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Acknowledge visible";
                }
                else
                {
                    return "Квитировать видимые";
                }
            }
        }

        /// <summary>
        /// The all-scope member of the acknowledgement trio.
        /// </summary>
        public static string AckAll
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Acknowledge all";
                }
                else
                {
                    return "Квитировать все";
                }
            }
        }

        /// <summary>
        /// The group heading for the math operations from here to AverageSampling.
        /// </summary>
        public static string MathProcess
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Math processing";
                }
                else
                {
                    return "Математическая обработка";
                }
            }
        }

        /// <summary>
        /// NaturalLogarithm and DecimalLogarithm are a pair that differ in one word in both
        /// languages.
        /// </summary>
        public static string NaturalLogarithm
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Natural logarithm";
                }
                else
                {
                    return "Натуральный логарифм";
                }
            }
        }

        /// <summary>
        /// The decimal partner of NaturalLogarithm.
        /// </summary>
        public static string DecimalLogarithm
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Decimal logarithm";
                }
                else
                {
                    return "Десятичный логарифм";
                }
            }
        }

        /// <summary>
        /// Exponent label; Power2 and Power10 below give base-2 and base-10 powers.
        /// </summary>
        public static string Exponent
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Exponent";
                }
                else
                {
                    return "Экспонента";
                }
            }
        }

        /// <summary>
        /// The English spells out "Power of 2" with a digit, while the Russian uses a word for two.
        /// </summary>
        public static string Power2
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Power of 2";
                }
                else
                {
                    return "Степень двойки";
                }
            }
        }

        /// <summary>
        /// The English uses the digits 10, while the Russian uses a word for ten.
        /// </summary>
        public static string Power10
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Power of 10";
                }
                else
                {
                    return "Степень десяти";
                }
            }
        }

        /// <summary>
        /// Integral has the same English text as Integrall further down, but a different Russian
        /// text.
        /// </summary>
        public static string Integral
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Integral";
                }
                else
                {
                    return "Интеграл";
                }
            }
        }

        /// <summary>
        /// A one-word math operation label in both languages.
        /// </summary>
        public static string Derivative
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Derivative";
                }
                else
                {
                    return "Производная";
                }
            }
        }

        /// <summary>
        /// The English text keeps the property's letters followed by "(fourier)" in lower case,
        /// while the Russian capitalises the name in parentheses.
        /// </summary>
        public static string ACH
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Ach (fourier)";
                }
                else
                {
                    return "АЧХ (Фурье)";
                }
            }
        }

        /// <summary>
        /// The twin of ACH, with the same parenthesised suffix pattern in both languages.
        /// </summary>
        public static string FCH
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Fch (fourier)";
                }
                else
                {
                    return "ФЧХ (Фурье)";
                }
            }
        }

        /// <summary>
        /// The plain average. MovingAverage and GraphAverage further down are separate members.
        /// </summary>
        public static string Average
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Average";
                }
                else
                {
                    return "Среднее";
                }
            }
        }

        /// <summary>
        /// A two-word label in both languages.
        /// </summary>
        public static string MovingAverage
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Moving average";
                }
                else
                {
                    return "Скользящее среднее";
                }
            }
        }

        /// <summary>
        /// The English keeps the abbreviation, while the Russian spells out the mean-square
        /// wording.
        /// </summary>
        public static string RMS
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "RMS";
                }
                else
                {
                    return "Среднее квадратичное";
                }
            }
        }

        /// <summary>
        /// A one-word statistic label in both languages.
        /// </summary>
        public static string Variance
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Variance";
                }
                else
                {
                    return "Дисперсия";
                }
            }
        }

        /// <summary>
        /// The English reads "Filter 1 order". Its Russian text also contains the digit 1.
        /// </summary>
        public static string Filter1
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Filter 1 order";
                }
                else
                {
                    return "Фильтр 1 порядка";
                }
            }
        }

        /// <summary>
        /// MaxSampling, MinSampling and AverageSampling differ only in their first word in English.
        /// </summary>
        public static string MaxSampling
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Max sampling";
                }
                else
                {
                    return "Дискретизация по максимуму";
                }
            }
        }

        /// <summary>
        /// The minimum member of the sampling trio.
        /// </summary>
        public static string MinSampling
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Min sampling";
                }
                else
                {
                    return "Дискретизация по минимуму";
                }
            }
        }

        /// <summary>
        /// The last of the sampling trio and of the math group.
        /// </summary>
        public static string AverageSampling
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Average sampling";
                }
                else
                {
                    return "Дискретизация по среднему";
                }
            }
        }

        /// <summary>
        /// The heading for the two-graph operations from GraphSum to GraphCorellation.
        /// </summary>
        public static string Operation
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Operation";
                }
                else
                {
                    return "Операция";
                }
            }
        }

        /// <summary>
        /// Each two-graph label from here on begins with "Graph" in English, while the Russian puts
        /// the operation first.
        /// </summary>
        public static string GraphSum
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Graph sum";
                }
                else
                {
                    return "Сумма графиков";
                }
            }
        }

        /// <summary>
        /// The English says delta, while the Russian names a difference of graphs.
        /// </summary>
        public static string GraphDelta
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Graph delta";
                }
                else
                {
                    return "Разность графиков";
                }
            }
        }

        /// <summary>
        /// The graph average. It is separate from Average above.
        /// </summary>
        public static string GraphAverage
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Graph average";
                }
                else
                {
                    return "Среднее графиков";
                }
            }
        }

        /// <summary>
        /// The English spells out multiply, although the property name is abbreviated.
        /// </summary>
        public static string GraphMul
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Graph multiply";
                }
                else
                {
                    return "Произведение графиков";
                }
            }
        }

        /// <summary>
        /// The English spells out divide, although the property name is abbreviated.
        /// </summary>
        public static string GraphDiv
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Graph divide";
                }
                else
                {
                    return "Частное графиков";
                }
            }
        }

        /// <summary>
        /// Graph remain; the Russian names a remainder of graphs.
        /// </summary>
        public static string GraphRemain
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Graph remain";
                }
                else
                {
                    return "Остаток графиков";
                }
            }
        }

        /// <summary>
        /// A two-word label in both languages.
        /// </summary>
        public static string GraphDependency
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Graph dependency";
                }
                else
                {
                    return "Зависимость графиков";
                }
            }
        }

        /// <summary>
        /// The English text is spelled correlation, while the property name is GraphCorellation as
        /// it stands.
        /// </summary>
        public static string GraphCorellation
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Graph correlation";
                }
                else
                {
                    return "Корреляция графиков";
                }
            }
        }

        /// <summary>
        /// The English is the same as BookmarkCutShort, but the Russian ends differently, so the
        /// two members are not interchangeable under a Russian culture.
        /// </summary>
        public static string Bookmark
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Bookmark";
                }
                else
                {
                    return "Закладку";
                }
            }
        }

        /// <summary>
        /// The singular axis label. Axises above is the plural category name.
        /// </summary>
        public static string Axis
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Axis";
                }
                else
                {
                    return "Ось";
                }
            }
        }

        /// <summary>
        /// The singular grid label. The Russian abbreviates its first word with a period and uses a
        /// different word ending from CoordGrids.
        /// </summary>
        public static string CoordGrid
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Coord grid";
                }
                else
                {
                    return "Коорд. сетку";
                }
            }
        }

        /// <summary>
        /// Three axis labels start here. Their Russian texts share the ending form of Bookmark and
        /// CoordGrid above.
        /// </summary>
        public static string VerticalValueAxis
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Vertical value axis";
                }
                else
                {
                    return "Вертикальную ось значений";
                }
            }
        }

        /// <summary>
        /// The horizontal argument axis label, with a Russian form parallel to the other axis
        /// labels.
        /// </summary>
        public static string HorizontalArgumentAxis
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Horizontal argument axis";
                }
                else
                {
                    return "Горизонтальную ось аргумента";
                }
            }
        }

        /// <summary>
        /// The horizontal value axis label; it differs from the previous member only in the last
        /// noun.
        /// </summary>
        public static string HorizontalValueAxis
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Horizontal value axis";
                }
                else
                {
                    return "Горизонтальную ось значений";
                }
            }
        }

        /// <summary>
        /// SetterGraph, TableSetter and FormulaSetter name three ways of defining a setter.
        /// </summary>
        public static string SetterGraph
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Setter graph";
                }
                else
                {
                    return "Задающий график";
                }
            }
        }

        /// <summary>
        /// The table-based setter; the Russian describes defining by a table.
        /// </summary>
        public static string TableSetter
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Table setter";
                }
                else
                {
                    return "Задание таблицей";
                }
            }
        }

        /// <summary>
        /// The formula-based setter; the Russian describes defining by a formula.
        /// </summary>
        public static string FormulaSetter
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Formula setter";
                }
                else
                {
                    return "Задание формулой";
                }
            }
        }

        /// <summary>
        /// The English is one word, while the Russian names dynamic links. The members below are
        /// individual link types.
        /// </summary>
        public static string Dynamic
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Dynamic";
                }
                else
                {
                    return "Динамические звенья";
                }
            }
        }

        /// <summary>
        /// Each link-type label below is a single English word, while every Russian text in this
        /// group ends with the same noun for a link.
        /// </summary>
        public static string Aperiodic
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Aperiodic";
                }
                else
                {
                    return "Апериодическое звено";
                }
            }
        }

        /// <summary>
        /// The doubled form of Aperiodic.
        /// </summary>
        public static string DoubleAperiodic
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Double aperiodic";
                }
                else
                {
                    return "Двойное апериодическое звено";
                }
            }
        }

        /// <summary>
        /// The English says linear, while the Russian calls it a proportional link.
        /// </summary>
        public static string Linear
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Linear";
                }
                else
                {
                    return "Пропорциональное звено";
                }
            }
        }

        /// <summary>
        /// Returns the same English text as Integral above, but a Russian text naming an
        /// integrating link.
        /// </summary>
        public static string Integrall
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Integral";
                }
                else
                {
                    return "Интегрирующее звено";
                }
            }
        }

        /// <summary>
        /// The English text repeats the property's spelling as it stands.
        /// </summary>
        public static string Diffirential
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Diffirential";
                }
                else
                {
                    return "Диффиренцирующее звено";
                }
            }
        }

        /// <summary>
        /// A single-word link type in English.
        /// </summary>
        public static string Oscillatory
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Oscillatory";
                }
                else
                {
                    return "Колебательное звено";
                }
            }
        }

        /// <summary>
        /// The last of the link types.
        /// </summary>
        public static string Conservative
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Conservative";
                }
                else
                {
                    return "Консервативное звено";
                }
            }
        }


        /// <summary>
        /// ShowSource opens a source view. OnTrend, OnTable and OnMnemo further down name the other
        /// targets.
        /// </summary>
        public static string ShowSource
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Show source";
                }
                else
                {
                    return "Показать источник";
                }
            }
        }

        /// <summary>
        /// The property name says On, but the English says "In trend". OnTrendWithConnections below
        /// keeps the same wording.
        /// </summary>
        public static string OnTrend
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "In trend";
                }
                else
                {
                    return "На тренде";
                }
            }
        }

        /// <summary>
        /// The "with connections" variant of OnTrend, matching InJournalWithConnections.
        /// </summary>
        public static string OnTrendWithConnections
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "In trend with connections";
                }
                else
                {
                    return "На тренде со связями";
                }
            }
        }

        /// <summary>
        /// EditCustomColumns and its tooltip form a label pair. EditColumnsText above gives the
        /// editor instruction.
        /// </summary>
        public static string EditCustomColumns
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Edit custom columns";
                }
                else
                {
                    return "Редактировать пользовательские столбцы";
                }
            }
        }

        /// <summary>
        /// The English names FB or scripts as the source of user fields. The Russian adds that this
        /// filling happens in the project and ends with a period.
        /// </summary>
        public static string EditCustomColumnsToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "User fields are filled from FB or scripts";
                }
                else
                {
                    return "Заполнение пользовательских столбцов сообщений реализуется в проекте на уровне ФБ или скриптов.";
                }
            }
        }

        /// <summary>
        /// The English is the single word Apply. ApplyFilter further down is a separate member with
        /// a different Russian verb form.
        /// </summary>
        public static string ApplyAction
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Apply";
                }
                else
                {
                    return "Применить";
                }
            }
        }

        /// <summary>
        /// A complete English phrase; the Russian uses a verb meaning to allow.
        /// </summary>
        public static string EnableUserMessageFields
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Enable user message fields";
                }
                else
                {
                    return "Разрешить пользовательские столбцы";
                }
            }
        }

        /// <summary>
        /// The same English text as Cancel, but its own Russian verb.
        /// </summary>
        public static string CancelAction
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Cancel";
                }
                else
                {
                    return "Отменить";
                }
            }
        }

        /// <summary>
        /// The English says "Show window", while the Russian says "open window". The property name
        /// does not appear in either text.
        /// </summary>
        public static string OnMnemo
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Show window";
                }
                else
                {
                    return "Открыть окно";
                }
            }
        }

        /// <summary>
        /// OnTable and OnTableWithConnections complete the In trend and In journal set with the
        /// same pattern.
        /// </summary>
        public static string OnTable
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "In table";
                }
                else
                {
                    return "В таблице";
                }
            }
        }

        /// <summary>
        /// The "with connections" variant of OnTable.
        /// </summary>
        public static string OnTableWithConnections
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "In table with connections";
                }
                else
                {
                    return "В таблице со связями";
                }
            }
        }

        /// <summary>
        /// CommonSettings and CommonSettingsToolTip pair a label with a show action.
        /// </summary>
        public static string CommonSettings
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Common settings";
                }
                else
                {
                    return "Общие настройки";
                }
            }
        }

        /// <summary>
        /// The tooltip adds the verb show to the label text.
        /// </summary>
        public static string CommonSettingsToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Show common settings";
                }
                else
                {
                    return "Показать общие настройки";
                }
            }
        }

        /// <summary>
        /// Categories and CategoriesToolTip describe the category part of the message filter.
        /// </summary>
        public static string Categories
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Categories";
                }
                else
                {
                    return "Категории";
                }
            }
        }

        /// <summary>
        /// The English condenses the empty-selection rule with a dash, while the Russian states
        /// that with no category selected, no messages are dropped by category.
        /// </summary>
        public static string CategoriesToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Category selection. If no category - no filter apply";
                }
                else
                {
                    return "Выбор категорий сообщений. Если ни одна категория не выбрана, то фильтр считается не заданным и сообщения по категориям не отсеиваются";
                }
            }
        }

        /// <summary>
        /// The Russian includes the Latin word Click and the expand or collapse behaviour of the
        /// panel, which the English omits.
        /// </summary>
        public static string FilterCategoriesToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Filter by category. If no category - no filter apply";
                }
                else
                {
                    return "Задание фильтра по категориям. Click - свернуть/развернуть панель. Если ни одна категория не выбрана - данный фильтр не задан, то есть отсеивание сообщений по категориям не производится";
                }
            }
        }

        /// <summary>
        /// The Russian adds that after the reset nothing is dropped by category. The English
        /// compresses this to "No filter apply".
        /// </summary>
        public static string FilterCategoriesResetToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Reset filter by category. No filter apply";
                }
                else
                {
                    return "Сброс фильтра по категориям. После сброса отсеивания сообщений по категориям не будет";
                }
            }
        }

        /// <summary>
        /// Six severity names from Maximum to Low start here. In English, HighSeverity is the only
        /// one whose text is entirely lower case.
        /// </summary>
        public static string MaxSeverity
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Maximum";
                }
                else
                {
                    return "Максимальный";
                }
            }
        }

        /// <summary>
        /// The second severity name, written as two words in English.
        /// </summary>
        public static string VeryHighSeverity
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Very high";
                }
                else
                {
                    return "Очень высокий";
                }
            }
        }

        /// <summary>
        /// The English text is lower case, while its Russian text and the other English severity
        /// names are capitalised. Exact comparisons against "High" do not match this value.
        /// </summary>
        public static string HighSeverity
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "high";
                }
                else
                {
                    return "Высокий";
                }
            }
        }

        /// <summary>
        /// The middle severity name.
        /// </summary>
        public static string MediumSeverity
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Medium";
                }
                else
                {
                    return "Средний";
                }
            }
        }

        /// <summary>
        /// The English says Normal; the Russian uses the word for ordinary.
        /// </summary>
        public static string NormalSeverity
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Normal";
                }
                else
                {
                    return "Обычный";
                }
            }
        }

        /// <summary>
        /// The lowest severity name in this set.
        /// </summary>
        public static string LowSeverity
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Low";
                }
                else
                {
                    return "Низкий";
                }
            }
        }

        /// <summary>
        /// Under en-US this yields an empty string rather than null, so a null check on the result
        /// passes. The Russian branch returns a full sentence about the start of the priority
        /// range.
        /// </summary>
        public static string EnumStartToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Перечислимое значение начала диапазона приоритетов";
                }
            }
        }

        /// <summary>
        /// Same structure as EnumStartToolTip: empty in English, and a full sentence in Russian
        /// about the end of the range.
        /// </summary>
        public static string EnumEndToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Перечислимое значение конца диапазона приоритетов";
                }
            }
        }

        /// <summary>
        /// Empty in English. The Russian describes the numeric start value of the priority range.
        /// </summary>
        public static string NumberStartToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Числовое значение начала диапазона приоритетов";
                }
            }
        }

        /// <summary>
        /// Empty in English. The Russian describes the numeric end value of the priority range.
        /// </summary>
        public static string NumberEndToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Числовое значение конца диапазона приоритетов";
                }
            }
        }

        /// <summary>
        /// The English is a three-word phrase. The Russian adds the click behaviour and says that a
        /// full priority range from 0 to 1000 counts as no filter.
        /// </summary>
        public static string FilterSeverityToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Filter by severity";
                }
                else
                {
                    return "Задание фильтра по приоритету сообщений. Click - свернуть/развернуть панель. Если задан полный диапазон приоритетов 0-1000 - данный фильтр не задан, то есть отсеивание сообщений по приоритету не производится";
                }
            }
        }

        /// <summary>
        /// The Russian adds that after the reset no messages are dropped by priority.
        /// </summary>
        public static string FilterSeverityResetToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Reset filter by severity. No filter apply";
                }
                else
                {
                    return "Сброс фильтра по приоритетам. После сброса отсеивания сообщений по приоритету не будет";
                }
            }
        }

        /// <summary>
        /// The Russian explains that the message filter is made of several parts, each dropping
        /// messages by one attribute, joined by AND. The English names only the settings.
        /// </summary>
        public static string MessageFilterToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Message filter settings";
                }
                else
                {
                    return "Настройки фильтра сообщений. Фильтр сообщений состоит из нескольких частей, каждая из которых отсеивает сообщения по одному из признаков. Части фильтра связаны по 'И'";
                }
            }
        }

        /// <summary>
        /// The Russian says that by default messages are limited to the current computer and
        /// mentions the click behaviour. The English names only the settings.
        /// </summary>
        public static string FlagsFilterToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Flags filter settings";
                }
                else
                {
                    return "Задание фильтра по флагам сообщений. По умолчанию производится отсеивание сообщений только текущего компьютера. Click - свернуть/развернуть панель.";
                }
            }
        }

        /// <summary>
        /// OnlyUnacked, OnlyActive and OnlyObjectComputer are the three flag labels. Each English
        /// text begins with Only.
        /// </summary>
        public static string OnlyUnacked
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Only unacknowledged";
                }
                else
                {
                    return "Только неквитированные";
                }
            }
        }

        /// <summary>
        /// The active-flag label of the three.
        /// </summary>
        public static string OnlyActive
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Only active";
                }
                else
                {
                    return "Только активные";
                }
            }
        }

        /// <summary>
        /// The English says object computer, while its tooltip below speaks of the current computer
        /// in Russian.
        /// </summary>
        public static string OnlyObjectComputer
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Only object computer";
                }
                else
                {
                    return "Только компьютер объекта";
                }
            }
        }

        /// <summary>
        /// The one-word header for the flag group.
        /// </summary>
        public static string Flags
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Flags";
                }
                else
                {
                    return "Флаги";
                }
            }
        }

        /// <summary>
        /// Empty in English. The Russian states that setting this flag drops every acknowledged
        /// message.
        /// </summary>
        public static string OnlyUnackedToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Если флаг неквитированных сообщений установлен - все квитированные сообщения отсеиваются";
                }
            }
        }

        /// <summary>
        /// Empty in English. The Russian states that setting this flag drops every inactive
        /// message.
        /// </summary>
        public static string OnlyActiveToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Если флаг активных сообщений установлен - все неактивные сообщения отсеиваются";
                }
            }
        }

        /// <summary>
        /// Empty in English. The Russian states that setting this flag drops messages not belonging
        /// to the current computer.
        /// </summary>
        public static string OnlyObjectComputerToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Если флаг теукщего компьютера установлен - все сообщения, не принадлежащие текущему компьютеру отсеиваются";
                }
            }
        }

        /// <summary>
        /// The Russian adds that after the reset, messages are still limited to the current
        /// computer, so the reset does not turn the flags filter off entirely.
        /// </summary>
        public static string ResetFlagsFilterToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Reset flags filter";
                }
                else
                {
                    return "Сброс фильтра по флагам. После сброса сообщения будут отсеяны только для текущего компьютера";
                }
            }
        }

        /// <summary>
        /// The plural header for the priority filter.
        /// </summary>
        public static string Priorities
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Priorities";
                }
                else
                {
                    return "Приоритеты";
                }
            }
        }

        /// <summary>
        /// FilterByName and ApplyFilter are labels for a name filter control.
        /// </summary>
        public static string FilterByName
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Filter by name";
                }
                else
                {
                    return "Фильтр по названию";
                }
            }
        }

        /// <summary>
        /// The English is "Apply filter". ApplyAction above returns only Apply.
        /// </summary>
        public static string ApplyFilter
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Apply filter";
                }
                else
                {
                    return "Применять фильтр";
                }
            }
        }

        /// <summary>
        /// TotalElements and SelectedElements are capitalised counters. Total and Selected above
        /// are their lower-case, in-sentence forms.
        /// </summary>
        public static string TotalElements
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Total elements";
                }
                else
                {
                    return "Всего элементов";
                }
            }
        }

        /// <summary>
        /// The selected counter. The Russian puts the verb first.
        /// </summary>
        public static string SelectedElements
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Selected elements";
                }
                else
                {
                    return "Выбрано элементов";
                }
            }
        }

        /// <summary>
        /// Sources begins the source filter group. CurrentObject, WithSubObjects, AllProject and
        /// TrendParameters are its options.
        /// </summary>
        public static string Sources
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Sources";
                }
                else
                {
                    return "Источники";
                }
            }
        }

        /// <summary>
        /// A source option; its Russian tooltip is CurrentObjectToolTip further down.
        /// </summary>
        public static string CurrentObject
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Current object";
                }
                else
                {
                    return "Текущий объект";
                }
            }
        }

        /// <summary>
        /// A source option; its Russian tooltip is SubObjectsToolTip further down.
        /// </summary>
        public static string WithSubObjects
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "With sub objects";
                }
                else
                {
                    return "С подобъектами";
                }
            }
        }

        /// <summary>
        /// The English text is written without a space, exactly like the property name.
        /// AllProjectToolTip below is a normal phrase.
        /// </summary>
        public static string AllProject
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "AllProject";
                }
                else
                {
                    return "Весь проект";
                }
            }
        }

        /// <summary>
        /// The tooltip names messages of the whole project in both languages.
        /// </summary>
        public static string AllProjectToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "All project messages";
                }
                else
                {
                    return "Сообщения всего проекта";
                }
            }
        }

        /// <summary>
        /// The English text has no space and equals the property name. The Russian is two separate
        /// words.
        /// </summary>
        public static string TrendParameters
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "TrendParameters";
                }
                else
                {
                    return "Параметры тренда";
                }
            }
        }

        /// <summary>
        /// The Russian explains that an empty source selection means no filtering by source, that
        /// by default the current object with sub-objects is included, and the click behaviour. The
        /// English names only the filter.
        /// </summary>
        public static string SourcesToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Filter by sources";
                }
                else
                {
                    return "Задание фильтра по источникам сообщений. Если ни один источник в дереве не выбран - данный фильтр не задан, то есть отсеивание сообщений по источнику не производится. По умолчанию в журнал попадают все сообщения текущего объекта с подобъектами. Click - свернуть/развернуть панель.";
                }
            }
        }

        /// <summary>
        /// Empty in English. The Russian says messages from sources of the current object are kept
        /// when this flag is set.
        /// </summary>
        public static string CurrentObjectToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Если установлен флаг текущего объекта - сообщения источников текущего объекта не отсеиваются";
                }
            }
        }

        /// <summary>
        /// Empty in English. The Russian says messages from sub-objects at any nesting depth are
        /// kept when this flag is set.
        /// </summary>
        public static string SubObjectsToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Если установлен флаг включения подобъектов - сообщения источников всех подобъектов (любого уровня вложенности) текущего объекта не отсеиваются";
                }
            }
        }

        /// <summary>
        /// Empty in English. The Russian says messages from trend parameters are kept when this
        /// flag is set.
        /// </summary>
        public static string TrendParametersToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Если установлен флаг параметров тренда - сообщения от параметров тренда не отсеиваются";
                }
            }
        }

        /// <summary>
        /// The singular source type label. SourcesTypesToolTip above is a different member for the
        /// same filter part.
        /// </summary>
        public static string SourceType
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Source type";
                }
                else
                {
                    return "Тип источника";
                }
            }
        }

        /// <summary>
        /// Empty in English. The Russian says an unchecked box means no filtering by source type,
        /// and mentions the click behaviour.
        /// </summary>
        public static string SourceTypeToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Задание фильтра по типу источника сообщений. Click - свернуть/развернуть панель. Если чекбокс не отмечен - то данный фильтр не задан, то есть отсеивание сообщений по типу источника не производится";
                }
            }
        }


        /// <summary>
        /// Empty in English. The Russian describes the start of the priority range of messages that
        /// are kept.
        /// </summary>
        public static string FilterFromToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Начало диапазона приоритетов сообщений, которые не надо отсеивать";
                }
            }
        }


        /// <summary>
        /// Empty in English. The Russian describes the end of the priority range of messages that
        /// are kept.
        /// </summary>
        public static string FilterTillToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "";
                }
                else
                {
                    return "Конец диапазона приоритетов сообщений, которые не надо отсеивать";
                }
            }
        }

        /// <summary>
        /// The shortest range label. The Russian is a single letter, and FilterTill's Russian is
        /// two letters.
        /// </summary>
        public static string FilterFrom
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "From";
                }
                else
                {
                    return "С";
                }
            }
        }

        /// <summary>
        /// The end partner of FilterFrom. Its English Till matches PriorityTill.
        /// </summary>
        public static string FilterTill
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Till";
                }
                else
                {
                    return "По";
                }
            }
        }

        /// <summary>
        /// GroupSelectChildElements and SelectElement are a pair of tree selection labels.
        /// </summary>
        public static string GroupSelectChildElements
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Group select child elements";
                }
                else
                {
                    return "Групповое выделение дочерних элементов";
                }
            }
        }

        /// <summary>
        /// The single-element partner of GroupSelectChildElements.
        /// </summary>
        public static string SelectElement
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Select element";
                }
                else
                {
                    return "Выделение элемента";
                }
            }
        }

        /// <summary>
        /// The Russian adds that after the reset no messages are dropped by source type.
        /// </summary>
        public static string ResetSourceTypeFilterToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Reset source type filter";
                }
                else
                {
                    return "Сброс фильтра по типу источника. После сброса отсеивания сообщений по типу источника не будет";
                }
            }
        }

        /// <summary>
        /// The Russian adds that after the reset the journal receives only messages from the
        /// current object with sub-objects, so the reset does not remove every source limit.
        /// </summary>
        public static string ResetSourceFilterToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Reset source filter";
                }
                else
                {
                    return "Сброс фильтра по источникам. После сброса в журнал попадет подмножество сообщений только от текущего объекта с подобъектами";
                }
            }
        }

        /// <summary>
        /// The singular category label; Categories above is the plural header.
        /// </summary>
        public static string Category
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Category";
                }
                else
                {
                    return "Категория";
                }
            }
        }


        /// <summary>
        /// Screenshot and ScreenshotToolTip pair a label with a save action.
        /// </summary>
        public static string Screenshot
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Screenshot";
                }
                else
                {
                    return "Снимок экрана";
                }
            }
        }

        /// <summary>
        /// The tooltip adds the verb save in both languages.
        /// </summary>
        public static string ScreenshotToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Save screenshot";
                }
                else
                {
                    return "Сохранить снимок экрана";
                }
            }
        }

        /// <summary>
        /// The tooltip is declared before its Graphshot label below. The English texts keep the
        /// spelling screnshot as it stands.
        /// </summary>
        public static string GraphshotToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Save chart screnshot";
                }
                else
                {
                    return "Сохранить снимок графиков";
                }
            }
        }

        /// <summary>
        /// The chart screenshot label. Valuesshot and Messagesshot below follow the same naming.
        /// </summary>
        public static string Graphshot
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Chart screnshot";
                }
                else
                {
                    return "Снимок графиков";
                }
            }
        }

        /// <summary>
        /// The values screenshot label, with the same English spelling as Graphshot.
        /// </summary>
        public static string Valuesshot
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Values screnshot";
                }
                else
                {
                    return "Снимок значений";
                }
            }
        }

        /// <summary>
        /// The tooltip adds save in both languages.
        /// </summary>
        public static string ValuesshotToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Save values screnshot";
                }
                else
                {
                    return "Сохранить снимок значений";
                }
            }
        }

        /// <summary>
        /// ExportValues and ExportValuesToolTip pair a label with a save-to-file description.
        /// </summary>
        public static string ExportValues
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Export values";
                }
                else
                {
                    return "Экспорт значений";
                }
            }
        }

        /// <summary>
        /// The tooltip describes saving values to a file in both languages.
        /// </summary>
        public static string ExportValuesToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Save values to file";
                }
                else
                {
                    return "Сохранить значения в файл";
                }
            }
        }


        /// <summary>
        /// The messages screenshot label. Its English spells screenshot in full, unlike Graphshot
        /// and Valuesshot.
        /// </summary>
        public static string Messagesshot
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Messages screenshot";
                }
                else
                {
                    return "Снимок сообщений";
                }
            }
        }

        /// <summary>
        /// The tooltip adds save in both languages.
        /// </summary>
        public static string MessagesshotToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Save messages screenshot";
                }
                else
                {
                    return "Сохранить снимок сообщений";
                }
            }
        }

        /// <summary>
        /// ExportMessages mirrors ExportValues for the message journal.
        /// </summary>
        public static string ExportMessages
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Export messages";
                }
                else
                {
                    return "Экспорт сообщений";
                }
            }
        }

        /// <summary>
        /// The tooltip describes saving messages to a file in both languages.
        /// </summary>
        public static string ExportMessagesToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Save messages to file";
                }
                else
                {
                    return "Сохранить сообщения в файл";
                }
            }
        }


        /// <summary>
        /// PrintScreen and PrintScreenToolTip return identical text in both languages. The blank
        /// line before the brace below does not change the if statement.
        /// </summary>
        public static string PrintScreen
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")

                {
                    return "Print screen";
                }
                else
                {
                    return "Печать экрана";
                }
            }
        }

        /// <summary>
        /// Identical to PrintScreen in both languages.
        /// </summary>
        public static string PrintScreenToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Print screen";
                }
                else
                {
                    return "Печать экрана";
                }
            }
        }

        /// <summary>
        /// PrintChart and PrintChartToolTip return identical text in both languages. Their English
        /// is plural although the property name is singular.
        /// </summary>
        public static string PrintChart
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Print charts";
                }
                else
                {
                    return "Печать графиков";
                }
            }
        }

        /// <summary>
        /// Identical to PrintChart in both languages.
        /// </summary>
        public static string PrintChartToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Print charts";
                }
                else
                {
                    return "Печать графиков";
                }
            }
        }

        /// <summary>
        /// PrintValues and PrintValuesToolTip return identical text in both languages.
        /// </summary>
        public static string PrintValues
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Print values";
                }
                else
                {
                    return "Печать значений";
                }
            }
        }

        /// <summary>
        /// Identical to PrintValues in both languages.
        /// </summary>
        public static string PrintValuesToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Print values";
                }
                else
                {
                    return "Печать значений";
                }
            }
        }

        /// <summary>
        /// PrintMessagesToolTip, declared after the event labels, returns identical text in both
        /// languages.
        /// </summary>
        public static string PrintMessages
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Print messages";
                }
                else
                {
                    return "Печать сообщений";
                }
            }
        }


        /// <summary>
        /// Four event-state labels start here: clear, acknowledge, active acknowledged and
        /// activate. The English for this one is Off, while the Russian names a disappearance.
        /// </summary>
        public static string ClearEvent
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Off";
                }
                else
                {
                    return "Исчезновение";
                }
            }
        }

        /// <summary>
        /// Same English as Ack, but a Russian noun form instead of a verb.
        /// </summary>
        public static string AckEvent
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Acknowledge";
                }
                else
                {
                    return "Квитирование";
                }
            }
        }


        /// <summary>
        /// The English is "Active acknowledged"; the Russian capitalises both words.
        /// </summary>
        public static string AckActiveEvent
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Active acknowledged";
                }
                else
                {
                    return "Активное Квитированое";
                }
            }
        }


        /// <summary>
        /// The English is the verb Activate, while the Russian names an appearance.
        /// </summary>
        public static string ActivateEvent
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Activate";
                }
                else
                {
                    return "Появление";
                }
            }
        }


        /// <summary>
        /// Identical to PrintMessages in both languages.
        /// </summary>
        public static string PrintMessagesToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Print messages";
                }
                else
                {
                    return "Печать сообщений";
                }
            }
        }

        /// <summary>
        /// The English text ends with a space and is a noun phrase, while the Russian is a full
        /// sentence saying that acknowledged and inactive messages are dropped when the flag is
        /// set.
        /// </summary>
        public static string OnlyActiveOrUnackedToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "All acknowledged and inactive ";
                }
                else
                {
                    return "Если флаг установлен - все квитированные и неактивные сообщения отсеиваются";
                }
            }
        }


        /// <summary>
        /// The English uses "Actual or unacknowledged", while the Russian uses active. The tooltip
        /// above describes the same flag.
        /// </summary>
        public static string OnlyActualOrNotAcked
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Actual or unacknowledged";
                }
                else
                {
                    return "Активные или неквитированные";
                }
            }
        }


        /// <summary>
        /// ValuesCount and ValuesCountToolTip pair a label with a tooltip that names the pen. The
        /// Russian label abbreviates its first word with a period.
        /// </summary>
        public static string ValuesCount
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Values count";
                }
                else
                {
                    return "Кол-во значений";
                }
            }
        }

        /// <summary>
        /// The tooltip adds the pen in both languages.
        /// </summary>
        public static string ValuesCountToolTip
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Pen values count";
                }
                else
                {
                    return "Кол-во значений пера";
                }
            }
        }


        /// <summary>
        /// A state label for a broken connection; ShowConnections above is the related action.
        /// </summary>
        public static string BreakedConnection
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Breaked connection";
                }
                else
                {
                    return "Разорвана связь";
                }
            }
        }


        /// <summary>
        /// The English is the same word Print that PrintToolTip returns. The Russian here is a
        /// different verb form.
        /// </summary>
        public static string ToPrint
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Print";
                }
                else
                {
                    return "Печатать";
                }
            }
        }

        /// <summary>
        /// Transform, Width, Height, Format and File end with a colon in Russian but not in
        /// English. A caller appending a value, such as Width + " 800", gets "Width 800" under
        /// en-US and a colon-separated Russian text otherwise.
        /// </summary>
        public static string Transform
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Transform";
                }
                else
                {
                    return "Трансформация:";
                }
            }
        }

        /// <summary>
        /// The Russian ends with a colon; the English does not.
        /// </summary>
        public static string Width
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Width";
                }
                else
                {
                    return "Ширина:";
                }
            }
        }

        /// <summary>
        /// The Russian ends with a colon; the English does not.
        /// </summary>
        public static string Height
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Height";
                }
                else
                {
                    return "Высота:";
                }
            }
        }

        /// <summary>
        /// The Russian ends with a colon; the English does not.
        /// </summary>
        public static string Format
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Format";
                }
                else
                {
                    return "Формат:";
                }
            }
        }

        /// <summary>
        /// The Russian ends with a colon. Inside this class the simple name File now means this
        /// string property, so System.IO.File would need full qualification in code added here.
        /// </summary>
        public static string File
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "File";
                }
                else
                {
                    return "Файл:";
                }
            }
        }

        /// <summary>
        /// Unlike the preceding labels, the Russian text has no colon. Path shadows the type name
        /// in the same way as File, so System.IO.Path would need full qualification here.
        /// </summary>
        public static string Path
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Path";
                }
                else
                {
                    return "Путь";
                }
            }
        }

        /// <summary>
        /// Both branches end with three periods, so the label already signals that more follows.
        /// </summary>
        public static string Expand
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Expand...";
                }
                else
                {
                    return "Развернуть...";
                }
            }
        }

        /// <summary>
        /// ShowDefaults, ResetDefaults and SaveAsDefaults act on stored defaults; each English text
        /// ends with defaults.
        /// </summary>
        public static string ShowDefaults
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Show defaults";
                }
                else
                {
                    return "Показать умолчания";
                }
            }
        }
        /// <summary>
        /// The reset member of the defaults trio.
        /// </summary>
        public static string ResetDefaults
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Reset defaults";
                }
                else
                {
                    return "Вернуть умолчания";
                }
            }
        }
        /// <summary>
        /// A bookmark action that names all bookmarks in both languages.
        /// </summary>
        public static string DeleteAllBookmarks
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Delete all bookmarks";
                }
                else
                {
                    return "Удалить все закладки";
                }
            }
        }

        /// <summary>
        /// The save member of the defaults trio.
        /// </summary>
        public static string SaveAsDefaults
        {
            get
            {
                if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
                {
                    return "Save as defaults";
                }
                else
                {
                    return "Сохранить как умолчания";
                }
            }
        }



        /// <summary>
        /// Translates a skin or level name from Russian to English, or returns the name unchanged.
        /// Under en-US it checks 20 Russian keys by exact equality and returns the matching English
        /// name. It hands back the argument itself when no key matches, and for every other
        /// culture. For example, "Стекло" gives "Glass" under en-US, "Glass" stays "Glass", and
        /// under ru-RU any input returns as given. A null argument matches no key and comes back as
        /// null.
        /// </summary>
        public static string GetSkinName(string name)
        {
            // The non-en-US branch returns the input untouched, which for a Russian interface is
            // the Russian name itself. No translation work is done there.
            if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
            {
                // The keys are all distinct, so the order of the checks does not change any
                // result. The first match ends the chain.
                if (name == "Базовый")
                {
                    // This key equals the Russian text of BaseLevel, but the result here is
                    // "Base", while BaseLevel's English is "Base level".
                    return "Base";
                }
                else if (name == "Внешний вид")
                {
                    return "External view";
                }
                else if (name == "Журнал базовый")
                {
                    // The three journal skins map to "Journal" plus a level word; the advanced one
                    // becomes "Journal advanced".
                    return "Journal base";
                }
                else if (name == "Журнал минимальный")
                {
                    return "Journal minimal";
                }
                else if (name == "Журнал продвинутый")
                {
                    return "Journal advanced";
                }
                else if (name == "Минимальный")
                {
                    // This key equals the Russian text of MinimalLevel; the English result here is
                    // "Minimal", not "Minimal level".
                    return "Minimal";
                }
                else if (name == "Продвинутый")
                {
                    // This key equals the Russian text of ProfessionalLevel, yet it maps to
                    // "Advanced" rather than "Professional level".
                    return "Advanced";
                }
                else if (name == "Таблица значений")
                {
                    // This key equals the Russian text of OnlyTableLevel and maps to "Table view",
                    // a different English wording from that property.
                    return "Table view";
                }
                else if (name == "Тестовый")
                {
                    return "Test";
                }
                else if (name == "Только графики")
                {
                    // This key equals the Russian text of OnlyGraphLevel and maps to "Graphs
                    // only", while that property's English is "Only graph level".
                    return "Graphs only";
                }
                else if (name == "Только просмотр")
                {
                    return "View only";
                }
                else if (name == "Только сообщения")
                {
                    return "Messages only";
                }
                else if (name == "Дым")
                {
                    // From here the keys are visual theme names rather than level names, each
                    // mapped to a one- or two-word English name.
                    return "Smoke";
                }
                else if (name == "Классический")
                {
                    return "Classic";
                }
                else if (name == "Стекло")
                {
                    return "Glass";
                }
                else if (name == "Голубой")
                {
                    // The colour theme names start here. Each is translated to a single English
                    // word, except the black-and-white theme.
                    return "Blue";
                }
                else if (name == "Оранжевый")
                {
                    return "Orange";
                }
                else if (name == "Розовый")
                {
                    return "Rose";
                }
                else if (name == "Салатовый")
                {
                    return "Salate";
                }
                else if (name == "Черно-белый")
                {
                    // The hyphenated Russian key becomes two English words separated by a space,
                    // without a hyphen. An unlisted key falls to the final else and is returned as
                    // passed.
                    return "Black white";
                }
                else
                    return name;
            }

            else
                return name;

        }
    }
}
