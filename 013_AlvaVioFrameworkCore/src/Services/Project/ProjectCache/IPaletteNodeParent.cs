/*
 * Parent of palette nodes, exposing its children as a mutable list. It extends IDisposable, so
 * whoever holds it should dispose of it.
 */
namespace AlvaVio.Framework.Core.Services.Project.ProjectCache
{
    using global::System.Collections.Generic;
    using global::System;
    using AlvaVio.Framework.Core.DataModel;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Types;
    using AlvaVio.Framework.Core.Services.Project.UndoRedo.History;
    using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
    using AlvaVio.Library;
    using AlvaVio.Library.Collections;
    using AlvaVio.Library.Resources;

    public interface IPaletteNodeParent : IDisposable
    {
        /// <summary>
        /// The property is read-only, but the IList it returns allows adding and removing children.
        /// </summary>
        IList<PaletteNode> ChildCollection
        {
            get;
        }
    }
}
