/*
 * Holds settings for the controller configuration service, marked for XML serialization through
 * PersistControllerConfigurationServiceConfig, with an array of task definitions that each pair
 * two item paths. A second class is a JSON extra block named "Operators". It carries the operator
 * list, the start mnemoscheme as ID text, and a flag saying whether local network authentication
 * is needed.
 */
using Controllers.Configuration;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;
using SelbeLia.Controllers.Services.ConfigurationService.Persistance;
using SelbeLia.Scheme.Common;
using SelbeLia.View.Model;
using SelbeLia.View.Model.DataModel;
using TranslatorST.Metadata;

namespace SelbeLia.Controllers.Services.ConfigurationService
{
    [SerializationType(SerializationType.Xml, typeof(PersistControllerConfigurationServiceConfig))]
    public class ControllerConfigurationServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// One task definition: a root item path paired with a task item path.
        /// </summary>
        public class TaskDef
        {
            public ItemXPath RootPath;
            public ItemXPath TaskPath;
        }

        public TaskDef[] TaskDefs;
    }

    public class OperatorsBlockConfig : global::Controllers.Configuration.ExtraBlockConfig.ExtraBlockJSONData
    {
        public const string Name = "Operators";
        private Operator[] _operators;
        private readonly string _startMnemoscheme;
        private readonly bool _needLocalNetworkAuth;

        public OperatorsBlockConfig(Operator[] operators, UID startMnemoscheme)
        {
            _operators = operators;
            // A null start mnemoscheme is stored as an empty string; otherwise its ItemID is
            // stored as text.
            _startMnemoscheme = startMnemoscheme == null ? "" : startMnemoscheme.ItemID.ToString();
            // Authentication is required exactly when at least one operator is given; an empty
            // array gives false.
            if (operators.Length > 0)
            {
                _needLocalNetworkAuth = true;
            }
            else
            {
                _needLocalNetworkAuth = false;
            }
        }

        public Operator[] Operators
        {
           get { return _operators; } 
        }

        public string StartMnemoscheme
        {
            get { return _startMnemoscheme; }
        }

        public bool NeedLocalNetworkAuth
        {
            get { return _needLocalNetworkAuth; }
        }
    }
}
