/*
 * Declares statistic contracts: a holder supplies a name, an info object, a writing timeout and an
 * expand flag, the service registers holders and finds one by name, and IDynamicStatisticInfo
 * returns values keyed by string.
 */
using System;
using System.Collections.Generic;

namespace SelbeLia.RT.Statistic
{
    public interface IDynamicStatisticInfo
    {
        IDictionary<string, object> GetDynamicStatisticInfo();
    }

    public interface IStatisticHolder
    {
        TimeSpan WritingTimeout { get; }
        string StatisticName { get; }
        object StatisticInfo { get; }
        bool ExpandProperties { get; }
    }

    public interface IStatisticService
    {
        void RegisterStatisticHolder(IStatisticHolder holder);
        bool CycleRegisterd { get; }
        IStatisticHolder GetStatisticHolder(string name);
    }
}
