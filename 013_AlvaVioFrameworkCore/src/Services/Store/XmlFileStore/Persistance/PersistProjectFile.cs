/*
 * Converts a ProjectInstance into an XML snapshot and rebuilds a project from it. The constructor
 * copies the items, the links and the ids, and Save and Load pass the snapshot through
 * XmlSerializerCache. RestoreProject adds the root item first, then the other items, then the
 * links, then sets the next id, and finally notifies every item under the root that it has loaded.
 */
namespace AlvaVio.Framework.Core.Services.Store.XmlFileStore.Persistance {
    using global::System;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Types;
    using AlvaVio.Library;
    using AlvaVio.Library.Persistence;
    using global::System.Linq;
    using global::System.Xml;
    using global::System.Xml.Serialization;

    /// <summary>
    /// XML shape of a saved project: its items and links, the root item's id, the project's id, and the type
    /// configuration name that was active when it was written.
    /// </summary>
    [XmlRoot("Project")]
	public class PersistProjectFile {
        [XmlAttribute] public string ProjectType = null;
        [XmlAttribute] public string ConfigName = null;
        [XmlAttribute] public long RootItemId = 0;
        [XmlAttribute] public string ProjectId = null;

        [XmlArray] [XmlArrayItem("Item")] public PersistItem[] Items = null;
        [XmlArray] [XmlArrayItem("Link")] public PersistLink[] Links = null;

		public PersistProjectFile() {
		}

        public PersistProjectFile (ProjectInstance project) {
            this.ProjectType = project.ProjectType.TypeName;
            this.RootItemId = project.RootItem.Id;
            this.ProjectId = project.ProjectId;
            // The configuration name comes from the TypesManager singleton, not from the project.
            this.ConfigName = AlvaVio.Framework.Core.DataModel.Types.TypesManager.Instance.ConfigName;
            this.Items = project.GetAllItems().Select((item) => new PersistItem(item)).ToArray();
            // Only the pairs where the item is the link's source are kept, so a link listed on
            // both of its ends is written once.
            this.Links = project.GetAllItems().SelectMany((item) => item.Links, (item, link) => new { item = item, link = link }).Where((c) => c.link.Source == c.item).Select((c) => new PersistLink(c.link)).ToArray();
        }

        public void Save(string file) {
            XmlSerializerCache.Save(this, file);
        }

        public static PersistProjectFile Load(string file) {
            return XmlSerializerCache.Load<PersistProjectFile>(file);
        }

        public void RestoreProject(ProjectInstance project) {
            // Ends as one above the highest stored id. For example, ids 1, 5 and 3 give 6, and an
            // empty or null item list leaves 1.
            long id = 1;

            if(this.Items != null) {
                // The root is added before all other items. If no item has RootItemId, including
                // when Items is empty, First throws here, and the exception is not caught.
                project.AddItem(this.Items.First((item) => item.Id == this.RootItemId).CreateItem(project), false);

                foreach (PersistItem pi in this.Items) {
                    try {
                        // The id is counted before CreateItem, so an item that fails to load still
                        // reserves its id.
                        if (pi.Id >= id) {
                            id = pi.Id + 1;
                        }

                        if (pi.Id != this.RootItemId) {
                            project.AddItem(pi.CreateItem(project), false);
                        }
                    }
                    catch (Exception e) {
                        TimedTrace.WriteException(e, pi.Id, pi.TypeName);
                    }
                }
            }

            if(this.Links != null) {
                foreach (PersistLink pl in this.Links) {
                    try {
                        // Links are resolved only after every item has been added. A link whose
                        // lookup or add throws is logged and dropped.
                        ItemInstance source = project.ItemById(pl.SourceId, RequestMode.WaitRequest);
                        ItemInstance target = project.ItemById(pl.TargetId, RequestMode.WaitRequest);
                        LinkType type = project.TypesManager.GetLinkType(pl.TypeName);

                        project.AddLink(type, source, target, true, false, null, null, null, null, false);
                    }
                    catch (Exception e) {
                        TimedTrace.WriteException(e, pl.TypeName, pl.SourceId, pl.TargetId);
                    }
                }
            }

            // Passes the id one above the highest stored id, with Int64.MaxValue as the second
            // argument.
            project.ManagementService.SetNextId(id, Int64.MaxValue);

            // post update 
            project.RootItem.NavigateChilds((item) => { item.OnLoaded(NotifyLoadItemReason.Update, null); }, true, false);
        }
    }
}
