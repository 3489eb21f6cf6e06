/*
 * Turns a project's screens and the view types they use into the generated Root model, and copies
 * or translates the project's resources alongside it. AddMnemoschemes drops screens and
 * connections that wrongly reach into library objects, then gathers every view type the remaining
 * screens use through FoundTypes and GetViewType. It translates those types, repeating for
 * deferred ones, and then translates each screen through TranslateModel. Type and screen
 * translation read and fill the shared Types, ConnectionsDict, DefferedTypes and _projectResList.
 * AddResources should therefore run before screens are translated, so that each TranslateModel
 * call starts from the project resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.View.Common;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Model.Helpers;
using SelbeLia.View.Properties;
using SelbeLia.View.Services;

namespace SelbeLia.View.Helpers
{
    using Resources = SelbeLia.View.Properties.Resources;
    public partial class TranslateHelper : IDisposable
    {
        /// <summary>
        /// Fills _currentRoot.Types and _currentRoot.Mnemoschemes from the given screens and
        /// removes rejected screens from listMnemo along the way.
        /// </summary>
        void AddMnemoschemes(List<ItemInstance> listMnemo)
        {
            // Types to translate, keyed by item; every value stays null, so TranslateType gets no
            // name override in the first round.
            var types = new Dictionary<ItemInstance, string>();
            var mnemoList = new List<Element>();
            var foundTypes = new Dictionary<ItemInstance, string>();

            // Ids of library items already rejected, plus screens whose untyped use was reported,
            // so that each is reported only once.
            var _discheme = new Dictionary<long, ItemInstance>();
            // Iterates over a copy because rejected items are removed from listMnemo inside the
            // loop.
            foreach (var mnemo in listMnemo.ToArray())
            {
                if (_discheme.ContainsKey(mnemo.Id)) { continue; }

                var scheme = mnemo.ProjectInstance.RootItem.FindChildByRefName("LibraryRoot");
                var libObj = default(ItemInstance);
                // A screen declared inside a library object may link only to items of that same
                // object (libObj); other screens have no libObj and may not link to any library
                // declaration.
                if (IsDeclarationInObject(mnemo) && mnemo.HasParent(scheme, false))
                {
                    libObj = mnemo.FindTopParent(SelbeLiaTypes.ObjectOrTagBase);
                }

                var connections = mnemo.ManagementService.GetLinearChilds(true, ViewTypes.ViewConnection, false);
                foreach (var conn in connections)
                {
                    // The item feeding the connection, reached backward over its input link.
                    var link1 = conn.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
                    var link2 = conn.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).FirstOrDefault();

                    if (link1 != null && IsDeclarationInObject(link1) && link1.HasParent(scheme, false))
                    {
                        // With libObj null this test is true, so any link to a library declaration
                        // is rejected.
                        if (libObj?.IsChild(link1) != true)
                        {
                            // Each rejected connection is ignored and the scan goes on with the next
                            // connection of this screen. A target already rejected is not logged again.
                            if (_discheme.ContainsKey(link1.Id)) { _connectionsToIgnore.Add(conn.Id, conn); continue; }
                            _discheme.Add(link1.Id, link1);
                            WriteCodeGeneratorLog(new ModelBridgeMessageEventArgs($"Ссылка на библиотечный объект {link1.FullNameWithIdType} некорректна и будет проигнорирована", ModelBridgeMessageTypes.Error, conn.Id));
                            listMnemo.Remove(link1);
                            _connectionsToIgnore.Add(conn.Id, conn);
                            continue;
                        }
                    }

                    // Only reached when the input side passed, so a connection bad on both sides
                    // produces a single report.
                    if (link2 != null && IsDeclarationInObject(link2) && link2.HasParent(scheme, false))
                    {
                        if (libObj?.IsChild(link2) == true) continue;
                        if (_discheme.ContainsKey(link2.Id)) { _connectionsToIgnore.Add(conn.Id, conn); continue; }
                        WriteCodeGeneratorLog(new ModelBridgeMessageEventArgs($"Ссылка на библиотечный объект {link2.FullNameWithIdType} некорректна и будет проигнорирована", ModelBridgeMessageTypes.Error, conn.Id));
                        listMnemo.Remove(link2);
                        _discheme.Add(link2.Id, link2);
                        _connectionsToIgnore.Add(conn.Id, conn);
                        continue;
                    }
                }

                // A library screen may be used only inside its own object or through a
                // declaration-in-object instance; any other usage is reported and that using item
                // is dropped and ignored.
                if (libObj != null)
                {
                    var usages = mnemo.FollowLink(CommonLinks.Reference);
                    foreach (var u in usages)
                    {
                        if (libObj.IsChild(u) || u.ItemType.Is(ViewTypes.ViewDeclarationInObjectInstance)) { continue; }
                        WriteCodeGeneratorLog(new ModelBridgeMessageEventArgs($"Использование нетипизированного библиотечного окна {u.FullNameWithIdType} некорректно и окно будет проигнорировано", ModelBridgeMessageTypes.Error, u.Id));
                        listMnemo.Remove(u);
                        // The indexer is used because the same screen may be added again for its
                        // next bad usage.
                        _discheme[mnemo.Id] = mnemo;
                        _elementsToIgnore.Add(u.Id, u);
                    }
                }
            }

            TranslateJournalTypes();
            
            // foundTypes is shared across all screens, so each type is visited once however many
            // screens use it.
            foreach (var el in listMnemo)
            {
                FoundTypes(el, foundTypes);

                foreach (var f in foundTypes)
                {
                    if (!types.ContainsKey(f.Key))
                    {
                        types.Add(f.Key, f.Value);
                    }
                }
            }

            // Every type is translated before any screen, so screens can refer to the finished
            // types.
            typeTranslation = true;
            var typesArray = types.ToArray();
            while (true)
            {
                foreach (var typ in typesArray)
                {
                    TranslateType(typ.Key, typ.Value);
                }

                // Translating a type can defer types it needs; they are translated in the next
                // round with an empty name, until a round defers nothing.
                if (DefferedTypes.Count <= 0)
                {
                    break;
                }

                typesArray = DefferedTypes.Values.Select(c => new KeyValuePair<ItemInstance, string>(c, "")).ToArray();
                DefferedTypes.Clear();
            }

            typeTranslation = false;

            foreach (var mnemoInstance in listMnemo)
            {
                var mnemoService = mnemoInstance.GetService<ViewService>();
                if (mnemoService == null)
                    continue;
                var mnemoEl = TranslateModel(mnemoInstance, mnemoInstance, true, null);
                if (mnemoEl == null)
                    continue;
                // A screen inside an object or tag is tied to it through ObjectId.
                var obj = mnemoInstance.FindParent(SelbeLiaTypes.ObjectOrTagBase);
                if (obj != null)
                {
                    mnemoEl.ObjectId = obj.Id;
                }
                mnemoList.Add(mnemoEl);
            }

            _currentRoot.Types = Types.Values.ToArray();

            // Resource name replacements are applied only now, after all types and screens are
            // translated.
            foreach (var p in _replaceResourceName)
            {
                p.Key.Value = p.Value;
            }

            // Types and root screens are expected to be untyped; a set TypeID is only reported as
            // a warning and does not stop generation.
            foreach (var t in _currentRoot.Types)
            {
                if (t.TypeID != null)
                {
                    WriteCodeGeneratorLog(new ModelBridgeMessageEventArgs(Resources.У_типа_элемента_указан_тип, ModelBridgeMessageTypes.Warning, t.ID.ItemID));
                }
            }
            
            _currentRoot.Mnemoschemes = mnemoList.ToArray();

            foreach (var m in _currentRoot.Mnemoschemes)
            {
                if (m.TypeID != null)
                {
                    WriteCodeGeneratorLog(new ModelBridgeMessageEventArgs(Resources.Корновое_окно_должно_быть_нетипизированным, ModelBridgeMessageTypes.Warning, m.ID.ItemID));
                }
            }
        }

        /// <summary>
        /// Translates one view type and registers it in Types unless it was deferred; items without
        /// a ViewService give null.
        /// </summary>
        Element TranslateType(ItemInstance typ, string typeName)
        {
            var service = typ.GetService<ViewService>();
            if (service != null)
            {
                // Snapshot of connection names, used to undo what a failed or deferred translation
                // added to ConnectionsDict.
                var oldConnectionDict = ConnectionsDict.Values.ToDictionary(c => c, c => c);
                var mnemo = TranslateModel(typ, typ, true, typeName);

                if (mnemo != null && !DefferedTypes.ContainsKey(typ.Id))
                {
                    // A type already registered under the same ID wins, and that earlier element
                    // is returned instead of the new one.
                    if (Types.ContainsKey(mnemo.ID))
                    {
                        mnemo = Types[mnemo.ID];
                    }
                    else
                    {
                        Types.Add(mnemo.ID, mnemo);
                    }
                }else
                {
                    // Removes only the entries added during this call, so the later retry of a
                    // deferred type starts from the same state.
                    foreach (var cName in ConnectionsDict.Values.ToArray())
                    {
                        if (!oldConnectionDict.ContainsKey(cName)) ConnectionsDict.Remove(cName);
                    }
                }
                return mnemo;
            }
            return null;
        }

        /// <summary>
        /// Copies the project's resource files flat into _path, overwriting files of the same name;
        /// it does nothing when there is no project, no file list or no target path.
        /// </summary>
        void AddProjectResources(ProjectInstance projectInstance)
        {
            if (projectInstance == null)
            {
                return;
            }

            var projectFiles = ProjectResourceFiles.GetProjectFilesResources(projectInstance);
            if (projectFiles == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(_path))
            {
                return;
            }

            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            foreach (var file in projectFiles)
            {
                var name = Path.GetFileName(file);
                var targetFile = _path + "\\" + name;

                File.Copy(file, targetFile, true);
            }
        }

        /// <summary>
        /// Builds _currentRoot.Resources from the controller's media children and the alarms found
        /// among the resolved lexemes; nothing happens without a controller.
        /// </summary>
        void AddResources(Dictionary<string, ResolvedLexeme> resolved)
        {
            if (_controller != null)
            {
                var nodeResMedia = ViewService.GetControllerMediaNode(_controller);
                if (nodeResMedia != null)
                {
                    foreach (var resItem in nodeResMedia.OrderedChilds)
                    {
                        var translatedRes = TranslateResource(resItem, null, false);
                        if (translatedRes != null)
                        {
                            _projectResList.Add(translatedRes);
                        }
                    }
                }

                if (resolved != null)
                {
                    var alarmInstances =
                        resolved.Where(c => ItemTypeChecker.IsAlarmType(c.Value.ItemInstance))
                            .Select(c => c.Value.ItemInstance).ToList();
                    foreach (var alarm in alarmInstances)
                    {
                        var res = TranslateResource(alarm, null, true);
                        if (res != null)
                        {
                            // Alarm resources get an id-based name, e.g. an alarm with Id 42
                            // becomes "_event_42".
                            res.Name = res.ShortName = "_event_" + alarm.Id;
                            _projectResList.Add(res);
                        }
                    }
                }

                _currentRoot.Resources = _projectResList.ToArray();
            }
        }

        /// <summary>
        /// Works on a copy of _projectResList, so resources added while translating one model are
        /// not added to the shared project list.
        /// </summary>
        public Element TranslateModel(ItemInstance inst, ItemInstance parentMnemo, bool isRootMnemo, string changeRole)
        {
            var resList = new List<Resource>(_projectResList);

            var mnemo = TranslateModel(inst, parentMnemo, resList, isRootMnemo, _options, null, changeRole);
            return mnemo;
        }

        /// <summary>
        /// Writes the model as XML to fileName; any failure is only traced, so a failed log never
        /// stops generation.
        /// </summary>
        void SaveModelLog(string fileName, Root model)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(Root));
                using (TextWriter writer = new StreamWriter(fileName))
                {
                    serializer.Serialize(writer, model);
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Returns the text unchanged.
        /// </summary>
        public string Translite(string s)
        {
            return s;
        }

        /// <summary>
        /// Unlike Translite, this converts the text through the library transliterator.
        /// </summary>
        public string TransliteIdent(string s)
        {
            return AlvaVio.Library.LanguageService.Transliter.TransliteString(s);
        }
        /// <summary>
        /// Finds the view type an item is built from by following its Reference link. Screens have
        /// none and give null. With getFirstAncestor true, it returns the first step only.
        /// Otherwise it follows a chain of declaration usages until the target is no longer a
        /// usage.
        /// </summary>
        public static ItemInstance GetViewType(ItemInstance inst, bool getFirstAncestor, ref ItemInstance objInstance)
        {
            if (inst.ItemType.Is(ViewTypes.Screen)) return null;

            var consumer = inst.FollowLink(CommonLinks.Reference).FirstOrDefault();

            if (consumer != null)
            {
                // A declaration inside an object instance records that object in objInstance and
                // is swapped for the item ItemXPath.FindSame returns for the ObjectInstance type.
                if (consumer.ItemType.Is(ViewTypes.ViewDeclarationInObjectInstance))
                {
                    objInstance = consumer.FindParent(SelbeLiaTypes.ObjectInstance);
                    consumer = AlvaVio.Framework.Core.Services.Base.ItemXPath.FindSame(consumer, SelbeLiaTypes.ObjectInstance);
                }
                if (getFirstAncestor) return consumer;
                if (consumer.ItemType.Is(ViewTypes.ViewDeclarationUsage))
                {
                    consumer = GetViewType(consumer, false, ref objInstance);
                    return consumer;
                }
            }
            return consumer;
        }

        /// <summary>
        /// Collects, depth first, the type of inst, the types of those types, and the types used by
        /// all its child elements that have a ViewService.
        /// </summary>
        static void FoundTypes(ItemInstance inst, Dictionary<ItemInstance, string> foundTypes)
        {
            ItemInstance objInstance = null;
            var instType = GetViewType(inst, false, ref objInstance);
            
            // The ContainsKey check also ends the recursion when types refer to each other.
            if (instType != null && !foundTypes.ContainsKey(instType))
            {
                foundTypes.Add(instType, null);
                FoundTypes(instType, foundTypes);
            }

            var service = inst.GetService<ViewService>();
            if (service?.ElementsNode != null)
            {
                foreach (var child in service.ElementsNode.OrderedChilds)
                {
                    var srv = child.GetService<ViewService>();
                    if (srv != null)
                    {
                        FoundTypes(child, foundTypes);
                    }
                }
            }
        }

        /// <summary>
        /// Example: a root with main role "Journal" is not wrapped, the same root with another main
        /// role is, and view usage types always are.
        /// </summary>
        public bool MustBeWrapped(string role, bool isRoot, bool isViewUsageType)
        {
            if (isViewUsageType)
            {
                return true;
            }
            return isRoot && Element.IsMainRole(role) && role != "Journal" && role != "SVG";
        }
    }
}
