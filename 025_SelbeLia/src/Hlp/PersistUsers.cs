/*
 * Holds the XML-serializable snapshot of a computer's operators. The OperatorsHlp-based
 * constructor turns every user into a PersistUser, and OperatorsHlp.Add rebuilds users from those
 * entries. Dates are written as invariant-culture strings and parsed back by
 * TimeHlp.TryParseDateTime. The working-days interval and the per-user settings are written only
 * when they carry data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using SelbeLia.Hlp;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.Types;

namespace SelbeLia.Hlp
{
    [Property("PropID", (int)SelbeLia.Common.PropID.Objects.Users)]
    [SerializationType(SerializationType.Xml)]
    public class PersistUsers : SelbeLia.Config.ItemSettingsBase<PersistUsers>
    {
        /// <summary>
        /// Null when the snapshot was deserialized without users, in which case OperatorsHlp.Load
        /// leaves the existing users untouched.
        /// </summary>
        [XmlArray] public List<PersistUser> UsersList;

        public PersistUsers()
        {
        }


        /// <summary>
        /// Works on UsersList, which is a fresh copy, so later changes to the collection do not
        /// alter this snapshot's list.
        /// </summary>
        public PersistUsers(OperatorsHlp usersHlp)
        {
            var list = usersHlp.UsersList;
            UsersList = new List<PersistUser>(list.Count);
            foreach (var user in list)
            {
                UsersList.Add(new PersistUser(user));
            }
        }

        [SerializationType(SerializationType.Xml)]
        public class PersistUser
        {
            [XmlAttribute]
            public int ID;

            [XmlAttribute]
            public string Name;

            [XmlAttribute]
            public int PostID;

            [XmlAttribute]
            public string Worktimes;

            /// <summary>
            /// Copied as-is in both directions without hashing, so it holds whatever
            /// OperatorHlp.Password held.
            /// </summary>
            [XmlAttribute]
            public string Password;

            // Последние пароли пользователя
            [XmlArray]
            public string[] OldPasswords;

            [XmlAttribute]
            public string TimeChangedPasswordStr;

            // Нужно или нет сбросить пароль пользователя
            [XmlAttribute]
            public bool IsResetPassword;

            //Пользователь заблокирован на вход в систему (true), иначе - false
            [XmlAttribute]
            public bool IsLocked;

            [XmlAttribute]
            public string TimeUnlockStr;

            // Дополнительная, произвольная, информация о пользователе
            [XmlAttribute]
            public string UserInfo;

            // Разрешенное время для входа в систему
            [XmlElement]
            public PersistDatesInterval PersistWorkingDaysInterval;

            [XmlElement]
            public XmlSerializableDictionary<string, string> SettingsByName;

            [XmlIgnore]
            public DateTime TimeChangedPassword => TimeHlp.TryParseDateTime(TimeChangedPasswordStr);

            [XmlIgnore]
            public DateTime TimeUnlock => TimeHlp.TryParseDateTime(TimeUnlockStr);

            /// <summary>
            /// A missing element yields a new empty interval, matching what OperatorHlp's getter
            /// creates on demand.
            /// </summary>
            [XmlIgnore]
            public DatesInterval WorkingDaysInterval => 
                PersistWorkingDaysInterval != null ? new DatesInterval(PersistWorkingDaysInterval) : new DatesInterval();

            public PersistUser()
            {
            }

            public PersistUser(OperatorsHlp.OperatorHlp user)
            {
                ID = user.Id;
                Name = user.Name;
                PostID = user.PostId;
                Worktimes = user.WorktimesString;
                Password = user.Password;
                OldPasswords = user.OldPasswords;
                TimeChangedPasswordStr = user.TimeChangedPassword.ToString(CultureInfo.InvariantCulture);
                IsResetPassword = user.IsResetPassword;
                IsLocked = user.IsLocked;
                TimeUnlockStr = user.TimeUnlock.ToString(CultureInfo.InvariantCulture);
                UserInfo = user.UserInfo;
                var interval = user.WorkingDaysInterval;
                // An interval that is not in use is stored as null, so it is left out of the XML
                // and reads back as a new empty interval.
                PersistWorkingDaysInterval = interval.IsUsed ? new PersistDatesInterval(interval) : null;
                var settingsByName = user.SettingsByName;
                // Empty settings are written as null; on load OperatorHlp's getter then
                // substitutes a new empty dictionary.
                SettingsByName = settingsByName.Count > 0 ? new XmlSerializableDictionary<string, string>(settingsByName) : null;
            }
        }
    }
}
