/*
 * Migrates a project's Reference links after library items have moved. Items in the Images library
 * are re-pointed to their new places in BaseObjects, Pointer instruments and Road engineering, and
 * a few items are relocated inside BaseObjects and inside Images. Each mapping table pairs a
 * lookup key with the item's old and new full display names. RedirectLinks drives the migration:
 * DeleteLinks detaches every link to an old item and records the linking items per key in one
 * shared dictionary, the affected libraries are refreshed, and RestoreLinks re-creates each link
 * to the item found at the new name, carrying parameter ref names over. Detaching has to happen
 * before the refreshes and restoring after them, because RestoreLinks throws when recorded links
 * exist but no item is found at the new name.
 */
using AlvaVio.Framework.Core.Services.Project.VersionConverter;

using System.Collections.Generic;
using System.Linq;

namespace SelbeLia.Controllers.Services.Project.VersionConverter
{
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Types;
    using AlvaVio.Framework.Core.Services.Project.LongOperations;
    using AlvaVio.Framework.Core.Services.Store;
    using AlvaVio.Framework.Core.Common;
    using AlvaVio.Framework.DbStore.Services.Item.Library;
    using AlvaVio.Framework.SelbeLia.Common;

    /// <summary>
    /// Update1_45_MoveImages
    /// </summary>
    public class Update1_45_MoveImages
    {
        /// <summary>
        /// Each entry maps a key to a pair: Item1 is the item's current full display name under
        /// Images and Item2 is its full display name after the move, with dots separating the path
        /// levels. The key is only a handle. DeleteLinks files the linking items under it with
        /// Dictionary.Add into one dictionary shared by all five tables, so keys must stay unique
        /// across every table or that Add throws.
        /// </summary>
        static readonly Dictionary<string, System.Tuple<string, string>> Replacements_from_images_to_baseobjects_1_45 = new Dictionary<string, System.Tuple<string, string>>
        {
            {
                "Турбина"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Турбины.Турбина"
                  , "Библиотеки.BaseObjects.Окна.Аппараты.Турбина"
                )
            },
            {
                "Ёмкость1"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Ёмкости.Ёмкость1"
                  , "Библиотеки.BaseObjects.Окна.Емкости.Ёмкость1"
                )
            },
            {
                "Ёмкость2"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Ёмкости.Ёмкость2"
                  , "Библиотеки.BaseObjects.Окна.Емкости.Ёмкость2"
                )
            },
            {
                "Ёмкость3"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Ёмкости.Ёмкость3"
                  , "Библиотеки.BaseObjects.Окна.Емкости.Ёмкость3"
                )
            },
            {
                "Ёмкость4"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Ёмкости.Ёмкость4"
                  , "Библиотеки.BaseObjects.Окна.Емкости.Ёмкость4"
                )
            },
            {
                "Ёмкость5"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Ёмкости.Ёмкость5"
                  , "Библиотеки.BaseObjects.Окна.Емкости.Ёмкость5"
                )
            },
            {
                "Ёмкость6"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Ёмкости.Ёмкость6"
                  , "Библиотеки.BaseObjects.Окна.Емкости.Ёмкость6"
                )
            },
            {
                "Ёмкость7"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Ёмкости.Ёмкость7"
                  , "Библиотеки.BaseObjects.Окна.Емкости.Ёмкость7"
                )
            },
            {
                "Ёмкость8"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Ёмкости.Ёмкость8"
                  , "Библиотеки.BaseObjects.Окна.Емкости.Ёмкость8"
                )
            },
            {
                "Ёмкость9"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Ёмкости.Ёмкость9"
                  , "Библиотеки.BaseObjects.Окна.Емкости.Ёмкость9"
                )
            },
            {
                "Погружной 1"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Насосы.Погружной 1"
                  , "Библиотеки.BaseObjects.Окна.Насосы.Погружной 1"
                )
            },
            {
                "Погружной 2"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Насосы.Погружной 2"
                  , "Библиотеки.BaseObjects.Окна.Насосы.Погружной 2"
                )
            },
            {
                "Погружной 3"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Насосы.Погружной 3"
                  , "Библиотеки.BaseObjects.Окна.Насосы.Погружной 3"
                )
            },
            {
                "Погружной 4"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Насосы.Погружной 4"
                  , "Библиотеки.BaseObjects.Окна.Насосы.Погружной 4"
                )
            },
            {
                "Погружной 5"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Насосы.Погружной 5"
                  , "Библиотеки.BaseObjects.Окна.Насосы.Погружной 5"
                )
            },
            {
                "Погружной 6"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Насосы.Погружной 6"
                  , "Библиотеки.BaseObjects.Окна.Насосы.Погружной 6"
                )
            },
            {
                "Резервуар"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Нефтедобыча.Резервуар"
                  , "Библиотеки.BaseObjects.Окна.Емкости.Резервуар"
                )
            },
            {
                "Станок-качалка (изометрия)"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Нефтедобыча.Станок-качалка (изометрия)"
                  , "Библиотеки.BaseObjects.Окна.Аппараты.Станок-качалка (изометрия)"
                )
            },
            {
                "Станок-качалка(профиль)"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Нефтедобыча.Станок-качалка(профиль)"
                  , "Библиотеки.BaseObjects.Окна.Аппараты.Станок-качалка(профиль)"
                )
            },
        };

        // BaseObjects/Окна/Aппараты/Турбина
        // BaseObjects/Окна/Емкости/Ёмкость1
        // BaseObjects/Окна/Емкости/Ёмкость2
        // BaseObjects/Окна/Емкости/Ёмкость3
        // BaseObjects/Окна/Емкости/Ёмкость4
        // BaseObjects/Окна/Емкости/Ёмкость5
        // BaseObjects/Окна/Емкости/Ёмкость6
        // BaseObjects/Окна/Емкости/Ёмкость7
        // BaseObjects/Окна/Емкости/Ёмкость8
        // BaseObjects/Окна/Емкости/Ёмкость9
        // BaseObjects/Окна/Насосы
        // BaseObjects/Окна/Насосы/Погружной 1
        // BaseObjects/Окна/Насосы/Погружной 2
        // BaseObjects/Окна/Насосы/Погружной 3
        // BaseObjects/Окна/Насосы/Погружной 4
        // BaseObjects/Окна/Насосы/Погружной 5
        // BaseObjects/Окна/Насосы/Погружной 6
        // BaseObjects/Окна/Емкости/Резервуар
        // BaseObjects/Окна/Aппараты/Станок-качалка (изометрия)
        // BaseObjects/Окна/Aппараты/Станок-качалка(профиль)

        static readonly Dictionary<string, System.Tuple<string, string>> Replacements_from_images_to_pointerinstruments_1_45 = new Dictionary<string, System.Tuple<string, string>>
        {
            {
                "градусник"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Градусники.градусник"
                  , "Библиотеки.Pointer instruments.Окна.Градусник"
                )
            },
            {
                "градусник2"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Градусники.градусник2"
                  , "Библиотеки.Pointer instruments.Окна.Градусник2"
                )
            },
        };
        // Pointer instruments/Окна/Градусник
        // Pointer instruments/Окна/Градусник2

        static readonly Dictionary<string, System.Tuple<string, string>> Replacements_from_images_to_roadengineering_1_45 = new Dictionary<string, System.Tuple<string, string>>
        {
            { 
                "Главная дорога"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Знаки.Знак"
                  , "Библиотеки.Road engineering.Окна.Знаки.Главная дорога"
                )
            },
            { 
                "Кирпич"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Знаки.Кирпич"
                  , "Библиотеки.Road engineering.Окна.Знаки.Кирпич"
                )
            },
            { 
                "Мигалка"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Знаки.Мигалка"
                  , "Библиотеки.Road engineering.Окна.Знаки.Мигалка"
                )
            },
            { 
                "Объезд"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Знаки.Объезд"
                  , "Библиотеки.Road engineering.Окна.Знаки.Объезд"
                )
            },
            { 
                "Огорождение"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Знаки.Огорождение"
                  , "Библиотеки.Road engineering.Окна.Знаки.Огорождение"
                )
            },
            { 
                "запрещен"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Знаки.Проезд запрещен"
                  , "Библиотеки.Road engineering.Окна.Знаки.Проезд запрещен"
                )
            },
            { 
                "Ремонтные работы"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Знаки.Ремонтные работы"
                  , "Библиотеки.Road engineering.Окна.Знаки.Ремонтные работы"
                )
            },
        };
        // Road engineering/Окна/Знаки/Главная дорога
        // Road engineering/Окна/Знаки/Кирпич
        // Road engineering/Окна/Знаки/Мигалка
        // Road engineering/Окна/Знаки/Объезд
        // Road engineering/Окна/Знаки/Огорождение
        // Road engineering/Окна/Знаки/Проезд запрещен
        // Road engineering/Окна/Знаки/Ремонтные работы

        // Типы внутриобъектных ссылок когда на картинку ссылаются base objects

        static readonly Dictionary<string, System.Tuple<string, string>> Replacements_convertation_within_baseobjects = new Dictionary<string, System.Tuple<string, string>>
        {
            {
                "сборный конвейер middle part"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.BaseObjects.Окна.Конвейеры.Сборный конвейер.Средняя часть"
                  , "Библиотеки.BaseObjects.Окна.Конвейеры/Шнеки.Сборный конвейер.Средняя часть"
                )
            },
            {
                "сборный конвейер left part"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.BaseObjects.Окна.Конвейеры.Сборный конвейер.Левая часть"
                  , "Библиотеки.BaseObjects.Окна.Конвейеры/Шнеки.Сборный конвейер.Левая часть"
                )
            },
            {
                "сборный конвейер right part"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.BaseObjects.Окна.Конвейеры.Сборный конвейер.Правая часть"
                  , "Библиотеки.BaseObjects.Окна.Конвейеры/Шнеки.Сборный конвейер.Правая часть"
                )
            }
        };
        // BaseObjects/Окна/Конвейеры.Сборный конвейер/Средняя часть
        // BaseObjects/Окна/Конвейеры/Шнеки.Сборный конвейер/Средняя часть
        // BaseObjects/Окна/Конвейеры.Сборный конвейер/Левая часть
        // BaseObjects/Окна/Конвейеры/Шнеки.Сборный конвейер/Левая часть
        // BaseObjects/Окна/Конвейеры.Сборный конвейер/Правая часть
        // BaseObjects/Окна/Конвейеры/Шнеки.Сборный конвейер/Правая часть

        static readonly Dictionary<string, System.Tuple<string, string>> Replacements_convertation_within_images = new Dictionary<string, System.Tuple<string, string>>
        {
            {
                "Светофор пешеходный"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Сфетофоры.Светофор пешеходный"
                  , "Библиотеки.Images.Окна.Индикаторы.Светофор пешеходный"
                )
            },
            {
                "Светофор"
              , new System.Tuple<string, string>
                (
                    "Библиотеки.Images.Окна.Сфетофоры.Светофор"
                  , "Библиотеки.Images.Окна.Индикаторы.Светофор"
                )
            },
        };
        // Images/Окна/Сфетофоры.Светофор пешеходный
        // Images/Окна/Сфетофоры.Светофор

        static System.Nullable<bool> RefreshLibIfNeeded1_45(ItemInstance lib, ILongOperation longOperation)
        {
            // Result is three-valued. It is true after a refresh, null when no refresh is needed,
            // and false when the item has no LibraryReferenceService or the refresh threw. Only
            // the per-library step in RedirectLinks acts on false; the other callers ignore the
            // result.
            var service = lib.GetService<LibraryReferenceService>();
            if (service == null)
                return false;

            // A library that is already current gives null rather than false, so the caller's
            // error check does not fire for it.
            if (!service.NeedRefresh(out var message))
                return null;

            try
            {
                // The refresh runs inside a one-tick nested operation, so it reports progress
                // within the caller's operation instead of adding ticks to it.
                using (var operation = LongOperationsHelper.StartNestedOrStub(longOperation, 1))
                    service.RefreshLibrary(false, operation);

                // Any exception thrown by the refresh is swallowed by the catch below and comes
                // back as false.
                return true;
            }
            catch (System.Exception) { return false; }
        }

        /// <summary>
        /// RedirectLinksBetweenBaseObjectsAndImages
        /// </summary>
        /// <param name="projectInstance">projectInstance</param>
        /// <param name="longOperation">longOperation</param>
        public static void RedirectLinks(ProjectInstance projectInstance, ILongOperation longOperation)
        {
            // These display names are compared with the project name and with children of
            // LibraryRoot. Later, "Images" is also used as a key into the second table map.
            string imagesDisplayName = "Images";
            string standardLibDisplayName = "Стандартная";
            string hmiProjLibDisplayName = "HMI";

            // The Images library project itself is never migrated.
            if (projectInstance.Name == imagesDisplayName)
                return;

            // Libraries a project uses appear as children of its LibraryRoot item. Projects
            // without that item, and projects of the library store type, are left unchanged.
            var libs = projectInstance.RootItem.FindChildByRefName("LibraryRoot");
            if (libs == null || projectInstance.ProjectType.TypeName == StoreProj.LibraryStore.ProjectType.TypeName)
            {
                return;
            }

            // With no Images library connected there are no old items to redirect, so the whole
            // migration is skipped.
            var imagesLib1 = libs.FindChildByDisplayName(imagesDisplayName);
            if (imagesLib1 == null)
            {
                return;
            }

            // Shared between the steps: DeleteLinks fills it with replacement key → items whose
            // links were removed, and both RestoreLinks calls read it. Keys that are never added,
            // for example when DeleteWithinLinks returns early, are skipped at restore time.
            System.Collections.Generic.Dictionary<string, ItemInstance[]> referenceingItemsByImageName = new System.Collections.Generic.Dictionary<string, ItemInstance[]>();


            // Target library display name → table of items moving from Images into that library.
            // The display name is also the name under which DeleteLinks may insert the library
            // when it is missing.
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Tuple<string, string>>>
                libDispalyName_fromActualRefName_toNecessaryRefName_1 = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Tuple<string, string>>>
                {
                    {
                        "BaseObjects", Replacements_from_images_to_baseobjects_1_45
                    },
                    {
                        "Pointer instruments", Replacements_from_images_to_pointerinstruments_1_45
                    },
                    {
                        "Road engineering", Replacements_from_images_to_roadengineering_1_45
                    },
                };

            // Tables of moves inside a single library, keyed by that library's display name. The
            // Images entry is handled apart from the others because its restore must wait for the
            // Images refresh.
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Tuple<string, string>>>
                libDispalyName_fromActualRefName_toNecessaryRefName_2 = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Tuple<string, string>>>
                {
                    {
                        "BaseObjects", Replacements_convertation_within_baseobjects
                    },
                    {
                        imagesDisplayName, Replacements_convertation_within_images
                    }
                };

            // Projects that are themselves one of the target libraries are skipped.
            foreach (var lib in libDispalyName_fromActualRefName_toNecessaryRefName_1.Keys)
            {
                if (projectInstance.Name == lib)
                    return;
            }

            // 2 ticks for the Стандартная and HMI refreshes, plus 4 per target library (3 × 4 =
            // 12), plus 4 for the Images steps, gives 18. This matches the Tick calls below, so a
            // changed table count or changed Tick calls must be reflected here.
            int ticksCount =
                2
              + libDispalyName_fromActualRefName_toNecessaryRefName_1.Count * 4
              + 4;

            using (var mainOperation = LongOperationsHelper.StartNestedOrStub(longOperation, ticksCount, false))
            {
                mainOperation.Tick(1);

                // The standard and HMI libraries are refreshed first if present. Their results are
                // ignored, so a failure here does not stop the migration.
                var standardLib = libs.FindChildByDisplayName(standardLibDisplayName);
                if (standardLib != null)
                    RefreshLibIfNeeded1_45(standardLib, mainOperation);
                
                mainOperation.Tick(1);

                var hmiLib = libs.FindChildByDisplayName(hmiProjLibDisplayName);
                if (hmiLib != null)
                    RefreshLibIfNeeded1_45(hmiLib, mainOperation);

                foreach (var libAndReplacements in libDispalyName_fromActualRefName_toNecessaryRefName_1)
                {
                    // The key serves both as the display name to look up under LibraryRoot and as
                    // the name DeleteLinks uses if it has to insert the library.
                    var libNameAndKey = libAndReplacements.Key;
                    // Looked up before DeleteLinks runs. If the library is inserted there, this
                    // variable stays null and the refresh at the end of this iteration is skipped
                    // for it.
                    var lib = libs.FindChildByDisplayName(libNameAndKey);

                    mainOperation.Tick(1);
                    // Insertion is allowed only when the library was not found. DeleteLinks then
                    // connects it the first time a moved item turns out to have links.
                    DeleteLinks(libNameAndKey, projectInstance, libs, libAndReplacements.Value, referenceingItemsByImageName, true, lib == null);
                    // Two ticks in a row keep the count at four per library, as assumed by
                    // ticksCount.
                    mainOperation.Tick(1);
                    mainOperation.Tick(1);
                    // TryGetValue leaves within1_ null for libraries without an internal move
                    // table. Of the three target libraries, only BaseObjects has one, so only it
                    // gets a second detach pass here.
                    var within1 = libDispalyName_fromActualRefName_toNecessaryRefName_2.TryGetValue(libNameAndKey, out var within1_);
                    if(within1_!=null)
                        DeleteWithinLinks(libNameAndKey, projectInstance, libs, within1_, referenceingItemsByImageName);
                    mainOperation.Tick(1);
                    // The library is refreshed only after its links were detached. A false result
                    // (no service or a failed refresh) aborts the whole migration with an
                    // exception, while null (no refresh needed) is accepted.
                    if (lib != null)
                    {
                        System.Nullable<bool> refreshLibResult = RefreshLibIfNeeded1_45(lib, mainOperation);
                        if (refreshLibResult.HasValue && !refreshLibResult.Value)
                            throw new System.Exception($"ошибка обновления библиотеки {libNameAndKey}");
                    }
                }

                mainOperation.Tick(1);
                {
                    // Moves inside Images are detached now, after every target library has been
                    // processed, but their restore waits until Images has been refreshed.
                    libDispalyName_fromActualRefName_toNecessaryRefName_2.TryGetValue(imagesDisplayName, out var images);
                    DeleteWithinLinks(imagesDisplayName, projectInstance, libs, images, referenceingItemsByImageName);
                }
                mainOperation.Tick(1);
                // Flattens all pairs from the three Images-to-library tables and the BaseObjects
                // internal table into one array. The Images internal table is left out by the
                // Where filter.
                var necessaryReplacements1 =  libDispalyName_fromActualRefName_toNecessaryRefName_1.Union
                    (
                        libDispalyName_fromActualRefName_toNecessaryRefName_2
                        .Where
                        (
                            x => x.Key != imagesDisplayName
                        )
                    )
                    .SelectMany
                    (
                        x => x.Value
                    )
                    .ToArray();
                // Re-links to the new locations in the target libraries, which were refreshed or
                // inserted above. This happens before Images is refreshed.
                RestoreLinks
                (
                    projectInstance
                  , necessaryReplacements1
                  , referenceingItemsByImageName
                );
                mainOperation.Tick(1);
                // The Images result is ignored, so a failed refresh here only shows up when the
                // restore below cannot find a moved item.
                RefreshLibIfNeeded1_45(imagesLib1, mainOperation);
                mainOperation.Tick(1);
                // Only the moves inside Images remain; their new locations are expected to exist
                // once Images has been refreshed.
                var necessaryReplacements2 = libDispalyName_fromActualRefName_toNecessaryRefName_2
                .Where
                (
                    x => x.Key == imagesDisplayName
                )
                .SelectMany
                (
                    x => x.Value
                )
                .ToArray();
                RestoreLinks
                (
                    projectInstance
                  , necessaryReplacements2
                  , referenceingItemsByImageName
                );
            }
        }

        /// <summary>
        /// Detach step for moves inside one library. It does nothing when the current project is
        /// one of the listed base libraries, or when the library is not connected to the project.
        /// In those cases no keys are recorded, and RestoreLinks skips these pairs.
        /// </summary>
        static void DeleteWithinLinks
        (
            string libNameAndKey
          , ProjectInstance projectInstance
          , ItemInstance libs
          , System.Collections.Generic.Dictionary<string, System.Tuple<string, string>> actualWithinReplacements
          , System.Collections.Generic.Dictionary<string, ItemInstance[]> referenceingItemsByImageName
        )
        {
            // пропускаем базовые библиотеки
            var libsWithExceprions = new string[]
            {
                "Images",
                "Стандартная",
                "HMI",
                "BaseObjects",
                "Pointer instruments",
                "Road engineering"
            };
            // The project name is compared with the exception list by exact, case-sensitive string
            // equality.
            if(libsWithExceprions.FirstOrDefault(x => x == projectInstance.Name)!=null)
                return;
            var libToDelLinks = libs.FindChildByDisplayName(libNameAndKey);
            if (libToDelLinks == null)
                return;

            // Called without insertion, so a missing library is never added for internal moves.
            DeleteLinks(libNameAndKey, projectInstance, libs, actualWithinReplacements, referenceingItemsByImageName);
        }

        /// <summary>
        /// For each pair, finds the old item by its full display name, records the items it reaches
        /// through a forward Reference link under the pair's key, and deletes those links. Old
        /// items that are not found are recorded with an empty array, so RestoreLinks still sees
        /// the key but has nothing to re-link. Calling it twice for the same key throws from
        /// Dictionary.Add.
        /// </summary>
        static void DeleteLinks
        (
            string libNameAndKey
          , ProjectInstance projectInstance
          , ItemInstance libs
          , System.Collections.Generic.Dictionary<string, System.Tuple<string, string>> actualReplacements
          , System.Collections.Generic.Dictionary<string, ItemInstance[]> referenceingItemsByImageName
          , bool tryInsertLib = false
          , bool enrichedLibIsNull = false
        )
        {
            foreach (var replPair in actualReplacements)
            {
                var refName = replPair.Value.Item1;
                // The search starts at the project's root, so Item1 must be a full display path
                // from there.
                var item = projectInstance.RootItem.FindChildByFullDisplayName(refName);
                if (item == null)
                {
                    referenceingItemsByImageName.Add(replPair.Key, new ItemInstance[] { });
                    continue;
                }

                // ToArray takes a snapshot of the linked items, so deleting links below does not
                // change the array being iterated.
                var refrenceingItems = item.FollowLink(
                    CommonLinks.Reference,
                    LinkDirection.Forward).ToArray() ?? new ItemInstance[0];
                referenceingItemsByImageName.Add(replPair.Key, refrenceingItems);
                // Both flags must be true: insertion was requested and the library was absent when
                // RedirectLinks looked it up.
                if (tryInsertLib & enrichedLibIsNull)
                {
                    // Looked up again for every pair, so after the first insertion the library is
                    // found and is not inserted a second time.
                    var enrichedLib = libs.FindChildByDisplayName(libNameAndKey);
                    // A library is inserted only when an item moving into it actually has links. A
                    // project that never referenced any of the moved items gets no new library.
                    if(refrenceingItems.Length > 0 && enrichedLib == null)
                    {
                        // The library is inserted by display name as an HMI project library. A
                        // null result stops the migration with an exception.
                        enrichedLib = libs.GetService<IncludedLibrariesService>().InsertLibrary(libNameAndKey, SelbeLiaTypes.LibraryHMIProject);
                        if(enrichedLib == null)
                            throw new System.Exception($"Ошибка конвертации. Не удалось подключить библиотеку : '{libNameAndKey}'");
                    }
                }
                // Each recorded item loses its Reference link to the old item. The recorded array
                // in the shared dictionary is what RestoreLinks later uses to re-create these
                // links.
                for (int i = refrenceingItems.Length-1; i >= 0; i--)
                    projectInstance.DeleteLink
                    (
                        CommonLinks.Reference, refrenceingItems[i], item
                    );
            }
        }
        
        /// <summary>
        /// For each pair, finds the item at its new full display name and links every recorded item
        /// to it. Pairs with no recorded entry are skipped. If the new item is missing, this throws
        /// when links were recorded and skips the pair otherwise. Before each link is added,
        /// parameter ref names are matched to the new item's parameters.
        /// </summary>
        static void RestoreLinks
        (
            ProjectInstance projectInstance
          , KeyValuePair<string, System.Tuple<string, string>>[] necessaryReplacements
          , System.Collections.Generic.Dictionary<string, ItemInstance[]> referenceingItemsByImageName
        )
        {
            foreach (var replPair in necessaryReplacements)
            {
                var refNameOfReplacemented = replPair.Value.Item2;
                // Looked up before the key check, so a missing new item only matters for keys that
                // were recorded.
                var itemOfReplacemented = projectInstance.RootItem.FindChildByFullDisplayName(refNameOfReplacemented);
                if (!referenceingItemsByImageName.TryGetValue(replPair.Key, out var refrenceingItems))
                    continue;
                if (itemOfReplacemented == null)
                {
                    // Recorded links with nowhere to go would be lost, so this is treated as a
                    // conversion error; an empty record is simply passed over.
                    if (refrenceingItems.Length > 0)
                        throw new System.Exception
                        (
                            $"Не найден элемент {refNameOfReplacemented}, который должен был быть перенесен"
                        );
                    continue;
                }

                for (int i = refrenceingItems.Length - 1; i >= 0; i--)
                {
                    // Parameters are matched between the linking item's Parameters child and the
                    // new item's Parameters child. If either is missing, the matching is skipped
                    // but the link is still added.
                    var parametersOldItem = refrenceingItems[i].FindChildByRefName("Parameters");
                    var parametersNewItem = itemOfReplacemented.FindChildByRefName("Parameters");
                    if (parametersOldItem != null && parametersNewItem != null)
                        foreach (var paramOldItem in parametersOldItem.Childs)
                        {
                            // Only parameters whose RefName equals their DisplayName are
                            // considered; all others keep their values unchanged.
                            if(paramOldItem.RefName != paramOldItem.DisplayName)
                                continue;
                            // The stored RefName property is what gets matched. A parameter
                            // without this property is left alone.
                            var paramOldItemOldRefName = paramOldItem.FindPropertyValue<string>( CommonProperties.RefName, null);
                            if (paramOldItemOldRefName == null)
                                continue;
                            // If the new item has a parameter with the same ref name, nothing
                            // changes. Otherwise the parameter is matched by display name, and the
                            // old parameter takes on the new one's RefName. A parameter with no
                            // match by either name is left unchanged.
                            var paramNewItem = parametersNewItem.FindChildByRefName(paramOldItemOldRefName);
                            if (paramNewItem == null)
                            {
                                paramNewItem = parametersNewItem.FindChildByDisplayName(paramOldItem.DisplayName);
                                if (paramNewItem != null)
                                    paramOldItem.SetProperty(CommonProperties.RefName, paramNewItem.RefName);
                            }
                        }
                    // The link is re-created after parameter matching, from the same linking item
                    // to the item at its new location.
                    projectInstance.AddLink(
                        CommonLinks.Reference, refrenceingItems[i], itemOfReplacemented);
                }
            }
        }
    }
}
