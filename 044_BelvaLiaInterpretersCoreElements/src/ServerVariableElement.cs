/*
 * Declares two plain property holders, ComplexParameter and ServerVariableElement, the latter
 * deriving from Element. Neither contains logic, so every value comes from whoever sets it.
 */
using System;
using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Core.Elements
{
    public class ComplexParameter
    {
        public string Name { get; set; }
        public string Role { get; set; }
        public ComplexValue ComplexValue { get; set; }
        public ParameterType Type { get; set; }
        /// <summary>
        /// ContiniuosUpdate defaults to false until set.
        /// </summary>
        public bool ContiniuosUpdate { get; set; }
    }
    public class ServerVariableElement : Element
    {
        /// <summary>
        /// TaskNumber, ItemId and TypeHash start at zero, and the string properties start null,
        /// until assigned.
        /// </summary>
        public int TaskNumber { get; set; }
        public long ItemId { get; set; } 
        public string Path { get; set; }
        public uint TypeHash { get; set; }
        public string Value { get; set; }
        public string STType { get; set; }

        public Operation Operation { get; set; }
        public ServerVariableAccessMode Mode { get; set; }

        public string DataSourceId { get; set; }
        
    }
}
