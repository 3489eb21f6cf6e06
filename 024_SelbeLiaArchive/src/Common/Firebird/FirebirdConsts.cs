using AlvaVio.Library;



namespace SelbeLia.Archive.Common.Firebird

{
    /// <summary>
    /// Класс, описывающий константы относящиеся ко всем типам архивов.
    /// </summary>
    public class FirebirdConsts

    {

        /// <summary>
        /// Класс, описывающий константы относящиеся к архиву данных.
        /// </summary>
        public class Data

        {

            /// <summary>
            /// Путь к внутреннему xml-файлу конфигурации объектов БД архива данных
            /// </summary>
            public const string EmbeddedConfigFile = "DataFirebirdObjectsConfig.xml";

            /// <summary>
            /// Путь к внешнему xml-файлу конфигурации объектов БД архива данных
            /// </summary>
            public const string ExternalConfigFile = @"DBScripts\DataArchive\Firebird\DataFirebirdObjectsConfig.xml";

            /// <summary>
            /// Имя процедуры для создания таблиц данных
            /// </summary>
            public const string MASDataArchivingTables = "MASDataArchivingTables";

            /// <summary>
            /// Имя процедуры, которая вызывает все остальные специфичные для архива данных
            /// </summary>
            public const string MASDataArchivingProceduries = "MASDataArchivingProceduries";

            /// <summary>
            /// Строка для вставки значнения
            /// </summary>
            public const string InsertValue =
                "INSERT INTO {0} VALUES (@PROJECTID, @LAYER, @ITEMID, @TIME, @VALUE, @QUALITY, @FLAGS)";

            /// <summary>
            /// Строка для выборки имен
            /// </summary>
            public const string SelectDataItems =
                "SELECT ITEMID, FIRSTTIME, LASTTIME, VALUESCOUNT, NAME, VARTYPE, INTERVALID " +
                "FROM MASDATAITEMS WHERE PROJECTID=@PROJECTID";

            /// <summary>
            /// Класс, описывающий константные параметры в Firebird для таблицы MASDATAITEMS.
            /// </summary>
            public class MASDATAITEMS

            {

                /// <summary>
                /// Размер поля с именем тега при создании сырой таблицы
                /// </summary>
                public const int NameSize = 2000;

            }



            /// <summary>
            /// Класс, описывающий константные параметры в Firebird для таблицы MASDATASTRRAW.
            /// </summary>
            public class MASDATASTRRAW

            {

                /// <summary>
                /// Размер поле с величиной строковых значений для сырой таблицы
                /// </summary>
                public const int ValueSize = 2000;

            }

        }



        /// <summary>
        /// Класс, описывающий константы относящиеся к архиву сообщений.
        /// </summary>
        public class Events

        {

            /// <summary>
            /// Путь к внутреннему xml-файлу конфигурации объектов БД архива сообщений
            /// </summary>
            public const string EmbeddedConfigFile = "EventsFirebirdObjectsConfig.xml";

            /// <summary>
            /// Путь к внешнему xml-файлу конфигурации объектов БД архива сообщений
            /// </summary>
            public const string ExternalConfigFile = @"DBScripts\EventsArchive\Firebird\EventsFirebirdObjectsConfig.xml";



            /// <summary>
            /// Класс, описывающий константы хранимой процедуры MASEventReadRaw.
            /// </summary>
            public class MASEventReadRaw

            {

                /// <summary>
                /// Имя хранимой процедуры
                /// </summary>
                public const string Name = "MASEventReadRaw";



                /// <summary>
                /// Класс, описывающий параметры хранимой процедуры MASEventReadRaw.
                /// </summary>
                public class Parameters

                {

                    /// <summary>
                    /// Идентификатор проекта
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Параметр содержит время первого запрашиваемого сообщения
                    /// </summary>
                    public const string MinActiveTimeFT = "MinActiveTimeFT";



                    /// <summary>
                    /// Параметр содержит идентификатор первого запрашиваемого сообщения в данной секунде
                    /// </summary>
                    public const string MinRecID = "MinRecID";



                    /// <summary>
                    /// Параметр содержит направление запроса: 0-от начала к концу; 1-от конца к началу
                    /// </summary>
                    public const string Inverse = "Inverse";



                    /// <summary>
                    /// Параметр содержит количество запрашиваемых сообщений
                    /// </summary>
                    public const string Celt = "Celt";
                
                }

            }



            /// <summary>
            /// Класс, описывающий константы хранимой процедуры MASEventUpdate.
            /// </summary>
            public class MASEventUpdate

            {

                /// <summary>
                /// Имя хранимой процедуры
                /// </summary>
                public const string Name = "MASEventUpdate";



                /// <summary>
                /// Класс, описывающий параметры хранимой процедуры MASEventUpdate.
                /// </summary>
                public class Parameters

                {

                    /// <summary>
                    /// Идентификатор проекта
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Параметр содержит времяiActiveTime в форме числа с плавающей точкой для индексирования записей
                    /// </summary>
                    public const string ActiveTimeFT = "ActiveTimeFT";



                    /// <summary>
                    /// Параметр содержит идентификатор сообщения в данной секунде: он равен RecEvID из текущего сообщения
                    /// </summary>
                    public const string RecID = "RecID";



                    /// <summary>
                    /// Параметр содержит последнее значение идентификатора текущего компьютера, сгенерированного к текущему моменту
                    /// в данном архиве. Для первого сообщения этот идентификатор равен 0.
                    /// </summary>
                    public const string CompID = "CompID";



                    /// <summary>
                    /// Параметр содержит полный путь к исходному объекту.
                    /// </summary>
                    public const string SourceID = "SourceID";



                    /// <summary>
                    /// Параметр содержит путь к полю сообщения к объекту, указанному в SourceID.
                    /// </summary>
                    public const string ObjectID = "ObjectID";



                    /// <summary>
                    /// Параметр содержит текущее состояние условия, заключенное в данном сообщении.
                    /// </summary>
                    public const string Condition = "Condition";



                    /// <summary>
                    /// Параметр содержит текущее состояние подусловия, заключенное в данном сообщении.
                    /// </summary>
                    public const string Subcondition = "Subcondition";



                    /// <summary>
                    /// Параметр содержит новое состояние сообщения, которое вызвало генерирование данного сообщения.
                    /// </summary>
                    public const string NewState = "NewState";



                    /// <summary>
                    /// Параметр содержит время возникновения сообщения.
                    /// </summary>
                    public const string ActiveTime = "ActiveTime";



                    /// <summary>
                    /// Параметр содержит время деактивации сообщения
                    /// </summary>
                    public const string InactiveTime = "InactiveTime";



                    /// <summary>
                    /// Параметр содержит время квитирования сообщения.
                    /// </summary>
                    public const string AckTime = "AckTime";



                    /// <summary>
                    /// Параметр содержит полный путь к объекту, выполнившему квитирование.
                    /// </summary>
                    public const string ActorID = "ActorID";



                    /// <summary>
                    /// Параметр содержит компонент полного пути к узлу, выполнившему квитирование.
                    /// </summary>
                    public const string ActorCompID = "ActorCompID";



                    /// <summary>
                    /// Параметр содержит код, задающий тип обрабатываемого заголовка события.
                    /// </summary>
                    public const string EventType = "EventType";



                    /// <summary>
                    /// Параметр содержит качество сообщения.
                    /// </summary>
                    public const string Quality = "Quality";



                    /// <summary>
                    /// Параметр содержит ссылку на буфер с текстом сообщения.
                    /// </summary>
                    public const string Message = "Message";



                    /// <summary>
                    /// Параметр возвращает тип источника сообщения (Data object, Control object, Unknown type).
                    /// </summary>
                    public const string EventSourceType = "EventSourceType";



                    /// <summary>
                    /// Параметр указывает, требуется ли квитирование данного сообщения.
                    /// </summary>
                    public const string AckRequired = "AckRequired";



                    /// <summary>
                    /// Параметр содержит категорию сообщения. Также эта характеристика будет указывать, требуется ли квитирование данного сообщения.
                    /// </summary>
                    public const string Category = "Category";



                    /// <summary>
                    /// Не документировано, судя по всему, аналогично Category
                    /// </summary>
                    public const string Severity = "Severity";



                    /// <summary>
                    /// Параметр содержит подкатегорию сообщения, различает сообщения определенной категории.
                    /// </summary>
                    public const string Channels = "Channels";



                    /// <summary>
                    /// Параметр содержит комментарий для квитирующего объекта.
                    /// </summary>
                    public const string AckComment = "AckComment";



                    /// <summary>
                    /// Параметр содержит время изменения сообщения.
                    /// </summary>
                    public const string TimeChanged = "TimeChanged";

                }

            }



            /// <summary>
            /// Класс, описывающий константы хранимой процедуры MASEventGetAllActiveEvents.
            /// </summary>
            public class MASEventGetAllActiveEvents

            {

                /// <summary>
                /// Имя хранимой процедуры
                /// </summary>
                public const string Name = "MASEventGetAllActive";



                /// <summary>
                /// Класс, описывающий параметры хранимой процедуры MASEventGetAllActiveEvents.
                /// </summary>
                public class Parameters

                {

                    /// <summary>
                    /// Идентификатор проекта
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Идентификатор еще не опрошенного сообщения
                    /// </summary>
                    public const string LastChangingID = "LastChangingID";

                }

            }



            /// <summary>
            /// Класс, описывающий константы хранимой процедуры MASEventGetNewEvents.
            /// </summary>
            public class MASEventGetNewEvents

            {

                /// <summary>
                /// Имя хранимой процедуры
                /// </summary>
                public const string Name = "MASEventGetNewEvents";



                /// <summary>
                /// Класс, описывающий параметры хранимой процедуры MASEventGetNewEvents.
                /// </summary>
                public class Parameters

                {

                    /// <summary>
                    /// Идентификатор проекта
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Текущий идентификатора компьютера
                    /// </summary>
                    public const string CompID = "CompID";



                    /// <summary>
                    /// Идентификатор еще не опрошенного сообщения
                    /// </summary>
                    public const string LastChangingID = "LastChangingID";

                }

            }



            /// <summary>
            /// Класс, описывающий константы для таблицы MASEventData.
            /// </summary>
            public class MASEventData

            {

                /// <summary>
                /// Имя таблицы
                /// </summary>
                public const string Name = "MASEventData";



                /// <summary>
                /// Класс, описывающий столбцы таблицы MASEventData.
                /// </summary>
                public class Columns

                {

                    /// <summary>
                    /// Идентификатор проекта
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Идентификатор времени возникновения сообещия (для быстрой индексации)
                    /// </summary>
                    public const string ActiveTimeFT = "ActiveTimeFT";



                    /// <summary>
                    /// Идентификатор сообщения в данной секунде
                    /// </summary>
                    public const string RecID = "RecID";



                    /// <summary>
                    /// Последнее значение идентификатора текущего компьютера, сгенерированного к текущему моменту в данном архиве
                    /// </summary>
                    public const string CompID = "CompID";



                    /// <summary>
                    /// Полный путь к исходному объекту.
                    /// </summary>
                    public const string SourceID = "SourceID";



                    /// <summary>
                    /// Путь к полю сообщения к объекту, указанному в SourceID.
                    /// </summary>
                    public const string ObjectID = "ObjectID";



                    /// <summary>
                    /// Текущее состояние условия, заключенное в сообщении.
                    /// </summary>
                    public const string Condition = "Condition";



                    /// <summary>
                    /// Текущее состояние подусловия, заключенное в сообщении.
                    /// </summary>
                    public const string Subcondition = "Subcondition";



                    /// <summary>
                    /// Новое состояние сообщения, которое вызвало генерирование сообщения.
                    /// </summary>
                    public const string NewState = "NewState";



                    /// <summary>
                    /// Время деактивации сообщения.
                    /// </summary>
                    public const string InactiveTime = "InactiveTime";



                    /// <summary>
                    /// Время квитирования сообщения.
                    /// </summary>
                    public const string AckTime = "AckTime";



                    /// <summary>
                    /// Полный путь к объекту, выполнившему квитирование
                    /// </summary>
                    public const string ActorID = "ActorID";



                    /// <summary>
                    /// Компонент полного пути к узлу, выполнившему квитирование.
                    /// </summary>
                    public const string ActorCompID = "ActorCompID";



                    /// <summary>
                    /// Целочисленный код, задающий тип обрабатываемого заголовка события.
                    /// </summary>
                    public const string EventType = "EventType";



                    /// <summary>
                    /// Качество сообщения.
                    /// </summary>
                    public const string Quality = "Quality";



                    /// <summary>
                    /// Текст сообщения.
                    /// </summary>
                    public const string Message = "Message";



                    /// <summary>
                    /// Значение, используемое как размер поля Message
                    /// </summary>
                    public const int MessageSize = 2000;



                    /// <summary>
                    /// Тип источника сообщения (Data object, Control object или Unknown type).
                    /// </summary>
                    public const string EventSourceType = "EventSourceType";



                    /// <summary>
                    /// Параметр указывает, требуется ли квитирование данного сообщения.
                    /// </summary>
                    public const string AckRequired = "AckRequired";



                    /// <summary>
                    /// Категория сообщения, указывает, требуется ли также квитирование данного сообщения
                    /// </summary>
                    public const string Category = "Category";



                    /// <summary>
                    /// Не документировано, судя по всему, аналогично Category.
                    /// </summary>
                    public const string Severity = "Severity";



                    /// <summary>
                    /// Подкатегория сообщения, различает сообщения определенной категории
                    /// </summary>
                    public const string Channels = "Channels";



                    /// <summary>
                    /// Комментарий для квитирующего объекта.
                    /// </summary>
                    public const string AckComment = "AckComment";



                    /// <summary>
                    /// Значение, используемое как размер поля AckComment
                    /// </summary>
                    public const int AckCommentSize = 2000;

                }

            }



            /// <summary>
            /// Класс, описывающий константы для таблицы MASEventChanges.
            /// </summary>
            public class MASEventChanges

            {

                /// <summary>
                /// Имя таблицы.
                /// </summary>
                public const string Name = "MASEventChanges";



                /// <summary>
                /// Класс, описывающий столбцы таблицы MASEventChanges.
                /// </summary>
                public class Columns

                {

                    /// <summary>
                    /// Идентификатор проекта
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Идентификатор записи об изменениии в этой таблице.
                    /// </summary>
                    public const string ID = "ID";



                    /// <summary>
                    /// Время возникновения записи.
                    /// </summary>
                    public const string TimeChanged = "TimeChanged";



                    /// <summary>
                    /// Новое состояние сообщения.
                    /// </summary>
                    public const string NewStateChanges = "NewStateChanges";



                    /// <summary>
                    /// Датчик компьютера, возникший в единицу времени.
                    /// </summary>
                    public const string CompID = "CompID";

                }



            }



            /// <summary>
            /// Класс, описывающий константы для представления MASEventChangesIndex
            /// </summary>
            public class MASEventChangesIndex

            {

                /// <summary>
                /// Имя представления
                /// </summary>
                public const string Name = "MASEventChangesIndex";

            }



            /// <summary>
            /// Класс, описывающий константы для представления MASEventDataIndex
            /// </summary>
            public class MASEventDataIndex

            {

                /// <summary>
                /// Имя представления
                /// </summary>
                public const string Name = "MASEventDataIndex";

            }



            /// <summary>
            /// Класс, описывающий константы хранимой процедуры MASEventRemoveDataByTime.
            /// </summary>
            public class MASEventRemoveDataByTime

            {

                /// <summary>
                /// Имя хранимой процедуры
                /// </summary>
                public const string Name = "MASEvRemDataByTime";



                /// <summary>
                /// Класс, описывающий параметры хранимой процедуры MASEventRemoveDataByTime.
                /// </summary>
                public class Parameters

                {

                    /// <summary>
                    /// Идентификатор проекта.
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Время, указывающее чем старее это значение, тем старее сообщения, которые следует оставить в архиве.
                    /// </summary>
                    public const string MinTimeFT = "MinTimeFT";

                }

            }



            /// <summary>
            /// Класс, описывающий константы хранимой процедуры MASEventRemoveChangesByTime.
            /// </summary>
            public class MASEventRemoveChangesByTime

            {

                /// <summary>
                /// Имя хранимой процедуры
                /// </summary>
                public const string Name = "MASEvRemChangesByTime";



                /// <summary>
                /// Класс, описывающий параметры хранимой процедуры MASEventRemoveChangesByTime.
                /// </summary>
                public class Parameters

                {

                    /// <summary>
                    /// Идентификатор проекта.
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Время, указывающее чем старее это значение, тем старее сообщения, которые следует оставить в архиве.
                    /// </summary>
                    public const string MinTime = "MinTime";

                }

            }



            /// <summary>
            /// Класс, описывающий константы хранимой процедуры MASEventAck.
            /// </summary>
            public class MASEventAck

            {

                /// <summary>
                /// Имя хранимой процедуры.
                /// </summary>
                public const string Name = "MASEventAck";



                /// <summary>
                /// Класс, описывающий параметры хранимой процедуры MASEventAck.
                /// </summary>
                public class Parameters

                {

                    /// <summary>
                    /// Идентификатор проекта.
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Параметр содержит время iActiveTime в форме числа с плавающей точкой для индексирования записей.
                    /// Значение, полученное запросом TState::GetEvent.
                    /// </summary>
                    public const string ActiveTimeFT = "ActiveTimeFT";



                    /// <summary>
                    /// Параметр содержит вещественное число, представляющее время квитирования, выраженное в миллисекундах 
                    /// количества секундS. Для того чтобы получить текущее время квитирования, воспользуйтесь запросом TState::GetTime.
                    /// </summary>
                    public const string TimeStamp = "TimeStamp";



                    /// <summary>
                    /// Параметр содержит идентификатор квитируемого сообщения в данной секунде: он равен RecEvID из текущего сообщения.
                    /// </summary>
                    public const string RecID = "RecID";



                    /// <summary>
                    /// Параметр содержит комментарий для квитирующего объекта.
                    /// </summary>
                    public const string Comment = "Comment";



                    /// <summary>
                    /// Параметр содержит компонент полного пути к квитируемому объекту.
                    /// </summary>
                    public const string CompID = "CompID";



                    /// <summary>
                    /// Параметр содержит полный путь к объекту, выполнившему квитирование.
                    /// </summary>
                    public const string ActorID = "ActorID";



                    /// <summary>
                    /// Параметр содержит время квитирования сообщения.
                    /// </summary>
                    public const string AckTime = "AckTime";

                }

            }



            /// <summary>
            /// Класс, описывающий константы хранимой процедуры MASEventRemoveDataByCount.
            /// </summary>
            public class MASEventRemoveDataByCount

            {

                /// <summary>
                /// Имя хранимой процедуры
                /// </summary>
                public const string Name = "MASEvRemDataByCount";



                /// <summary>
                /// Класс, описывающий параметры хранимой процедуры MASEventRemoveDataByCount.
                /// </summary>
                public class Parameters

                {

                    /// <summary>
                    /// Идентификатор проекта.
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Количество запрашиваемых сообщений.
                    /// </summary>
                    public const string ValuesCount = "ValuesCount";
                
                }

            }



            /// <summary>
            /// Класс, описывающий константы хранимой процедуры MASEventRemoveChangesByCount.
            /// </summary>
            public class MASEventRemoveChangesByCount

            {

                /// <summary>
                /// Имя хранимой процедуры
                /// </summary>
                public const string Name = "MASEvRemChangesByCount";



                /// <summary>
                /// Класс, описывающий параметры хранимой процедуры MASEventRemoveChangesByCount.
                /// </summary>
                public class Parameters

                {

                    /// <summary>
                    /// Идентификатор проекта.
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Количество запрашиваемых сообщений.
                    /// </summary>
                    public const string ValuesCount = "ValuesCount";

                }

            }

        }



        /// <summary>
        /// Класс, описывающий константы общие для архива сообщений и архива данных.
        /// </summary>
        public class Common

        {

            /// <summary>
            /// Класс, описывающий константы для хранимой процедуры MASUpdateProject.
            /// </summary>
            public class MASUpdateProject

            {

                /// <summary>
                /// Имя хранимой процедуры
                /// </summary>
                public const string Name = "MASUpdateProject"; 



                /// <summary>
                /// Класс, описывающий параметры хранимой процедуры MASUpdateProject.
                /// </summary>
                public class Parameters

                {

                    /// <summary>
                    /// Идентификатор проекта.
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Имя проекта
                    /// </summary>
                    public const string Name = "Name";



                    /// <summary>
                    /// Размер поля для столбца NAME 
                    /// </summary>
                    public const int NameSize = 2000;

                }

            }



            /// <summary>
            /// Класс, описывающий константы для таблицы MASProperties.
            /// </summary>
            public class MASProperties

            {

                /// <summary>
                /// Имя таблицы свойств
                /// </summary>
                public const string Name = "MASProperties";



                /// <summary>
                /// Класс, описывающий столбцы таблицы MASProperties.
                /// </summary>
                public class Columns

                {

                    /// <summary>
                    /// Идентификатор свойства
                    /// </summary>
                    public const string PropertyID = "PropertyID";



                    /// <summary>
                    /// Имя таблицы свойства
                    /// </summary>
                    public const string Name = "Name";



                    /// <summary>
                    /// Размер поля для столбца NAME в таблице MASProperties
                    /// </summary>
                    public const int NameSize = 100;



                    /// <summary>
                    /// Значение свойства
                    /// </summary>
                    public const string Value = "Value";



                    /// <summary>
                    /// Размер поля для столбца VALUE в таблице MASProperties
                    /// </summary>
                    public const int ValueSize = 1000;

                }



            }



            /// <summary>
            /// Класс, описывающий константы для таблицы MASProjects.
            /// </summary>
            public class MASProjects

            {

                /// <summary>
                /// Имя таблицы проектов
                /// </summary>
                public const string Name = "MASProjects";



                /// <summary>
                /// Класс, описывающий столбцы таблицы MASProjects.
                /// </summary>
                public class Columns

                {

                    /// <summary>
                    /// Идентификатор проекта
                    /// </summary>
                    public const string ProjectID = "ProjectID";



                    /// <summary>
                    /// Имя проекта
                    /// </summary>
                    public const string Name = "Name";

                }



            }

        }

    }

}
