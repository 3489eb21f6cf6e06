/*
 * One schema upgrade step, applied by DbStoreVersionConverterService.Convert when its Version
 * exceeds the stored SchemeVersion: scripts first, then type renames, then named converter
 * methods.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionConverter.Persistance;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionConverter
{
    public class VersionUpdate
    {
        public int Version;

        public List<string> Scripts
        {
            get { return _scripts; }
        }

        private readonly List<string> _scripts = new List<string>();

        public PersistChangeType[] ChangeTypes;

        public PersistCallMethod[] CallMethods;

        public DateTime Timestamp;
    }
}
