/*
 * Upgrades a project's database schema on open by comparing the stored RequiredSchemeVersion and
 * SchemeVersion with the configured CurrentVersion and applying each newer VersionUpdate. Each
 * update runs its scripts, then its type renames through DbStoreService.ChangeTypeInDb, then its
 * named methods on this service, and records its version. SetProjectVersion stamps both properties
 * at creation and after an upgrade. The configuration is read as XML.
 */
using System;
using System.Linq;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.DbStore.Properties;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionConverter.Persistance;
using AlvaVio.Library.Extensions;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionConverter
{
   [ServiceDefinitionAttribute(typeof(DbStoreVersionConverterServiceConfig))]
   [ServiceRegisterType(typeof(DbStoreVersionConverterService))]
    public class DbStoreVersionConverterService : StoreServiceBase
   {
       private DbStoreVersionConverterServiceConfig Config
       {
           get { return (DbStoreVersionConverterServiceConfig) ServiceConfig; }
       }


       public void Convert(DbDriver driver)
       {
           // The store service must be a DbStoreService, since the cast is unchecked.
           var storeService = (DbStoreService)StoreInstance.GetService<StoreService>();

           
           // A missing property counts as "0". A project requiring scheme 3 opened with
           // CurrentVersion 2 throws, because it was created by a newer program.
           int requiredSchemeVersion = int.Parse(storeService.GetSysProp(driver, "RequiredSchemeVersion") ?? "0");

           if (requiredSchemeVersion > Config.CurrentVersion)
           {
               throw new Exception(Resources.DbStoreVersionConverterService_Convert_Проект_был_создан_с_использованием_более_новой_версии_программы);
           }


           int schemeVersion = int.Parse(storeService.GetSysProp(driver, "SchemeVersion") ?? "0");

           if (schemeVersion < Config.CurrentVersion)
           {
               if (LoggingService.Enable)
               {
                   LoggingService.Log("Upgrade DB from {0} to {1}", schemeVersion, Config.CurrentVersion);
               }

               // Updates run in list order, not sorted; with stored scheme 1 and updates 2 and 3,
               // both run and SchemeVersion is written after each one.
               foreach(VersionUpdate update in Config.VersionUpdates.Where(update => update.Version > schemeVersion))
               {
                   if (update.Scripts != null)
                   {
                       foreach(var curScript in update.Scripts)
                       {
                           driver.RunScript(curScript);
                       }
                   }

                   if(update.ChangeTypes != null)
                   {
                       foreach (var changeType in update.ChangeTypes)
                       {
                           storeService.ChangeTypeInDb(driver, changeType.Kind, changeType.OldName, changeType.NewName);
                       }
                   }

                   if (update.CallMethods != null)
                   {
                       foreach (var method in update.CallMethods)
                       {
                           // Each method is looked up by name on the runtime type and invoked with
                           // the driver, so it must be a public, non-overloaded method taking one
                           // DbDriver.
                           GetType().GetMethod(method.Name).Invoke(this, new object[] { driver });
                       }

                   }

                   storeService.SetSysProp(driver, "SchemeVersion", update.Version.ToString());
               }

               // Afterwards SchemeVersion becomes CurrentVersion and RequiredSchemeVersion becomes
               // RequiredVersion, whatever version the last update carried.
               SetProjectVersion(driver);
           }
       }


        public void SetProjectVersion(DbDriver driver)
        {
            var storeService = (DbStoreService) StoreInstance.GetService<StoreService>();

            storeService.SetSysProp(driver, "RequiredSchemeVersion", Config.RequiredVersion.ToString());
            storeService.SetSysProp(driver, "SchemeVersion", Config.CurrentVersion.ToString());
        }

   }



   /// <summary>
   /// CurrentVersion is the scheme this program produces. RequiredVersion is stored as
   /// RequiredSchemeVersion, and Convert checks it against the opening program's CurrentVersion.
   /// </summary>
   [AlvaVio.Library.Persistence.SerializationTypeAttribute(AlvaVio.Library.Persistence.SerializationType.Xml, typeof(PersistDbStoreVersionConverterServiceConfig))]
   public class DbStoreVersionConverterServiceConfig : StoreServiceConfig
   {
       public int CurrentVersion;
       public int RequiredVersion;

       public System.Collections.Generic.List<VersionUpdate> VersionUpdates
       {
           get { return _versionUpdates; }
       }

       private readonly System.Collections.Generic.List<VersionUpdate>  _versionUpdates = new System.Collections.Generic.List<VersionUpdate>();
   }

}
