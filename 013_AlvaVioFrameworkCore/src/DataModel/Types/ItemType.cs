/*
 * ItemType describes item types. It creates item instances bound to a project, finds property
 * schemas through the shared TypesManager (first by the name as given, then qualified by each type
 * up the base-type chain), and answers whether a link can be made through its links management
 * service configuration.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.DataModel.Types
{
    public class ItemType : TypeBase, INotifyPropertyChanged
    {
        public override TypeKind TypeKind
        {
            get
            {
                return TypeKind.Item;
            }
        }

        /// <summary>
        /// The type and project are set on the new instance before LoadServices and then Register
        /// are called, and the instance is returned after both calls.
        /// </summary>
        public ItemInstance CreateItemInstance(ProjectInstance project)
        {
            var instance = new ItemInstance();
            instance.TypeBase = this;
            instance.ProjectInstance = project;
            instance.LoadServices();
            instance.Register();
            return instance;
        }

        #region Свойства

        /// <summary>
        /// Возвращает схему свойства.
        /// </summary>
        /// <param name="propertyTypeName">Имя свойства, включая название типа объекта, которому принадлежит свойство</param>
        public PropertyType GetPropertyType( string propertyTypeName, bool throwError = true )
        {
            // The name is first tried exactly as passed, so a caller that already gives a name
            // qualified with its type name gets a direct hit.
            var result = TypesManager.Instance.TryGetType( TypeKind.Property, propertyTypeName );
            if( result != null )
                return ( PropertyType )result;
            // Walks from this type up through BaseType until null. For a type B deriving from A
            // and the name "Length", it tries "B.Length" and then "A.Length", so the most derived
            // match wins.
            for( TypeBase baseType = this; baseType != null; baseType = baseType.BaseType )
            {
                result = TypesManager.Instance.TryGetType( TypeKind.Property, baseType.TypeName + "." + propertyTypeName );
                if( result != null )
                    return ( PropertyType )result;
            }
            // When nothing matched, throwError chooses between an ArgumentException naming this
            // type and a null result.
            if( throwError )
            {
                throw new ArgumentException( string.Format( "У элемента {0} не найдено свойство : {1}", this.DisplayName, propertyTypeName ) );
            }

            return null;
        }

        #endregion

        #region Отношения

        /// <summary>
        /// Вернет true если можно создать отношение между данными типами элемента.
        /// </summary>
        public bool CanConnect(LinkType linkType, ItemType otherItemType)
        {
            // Without a LinksManagementService definition or its config, no connection is allowed
            // and false is returned.
            var LMService = GetServiceDef( typeof( LinksManagementService ) );
            if( LMService == null || LMService.ServiceConfig == null )
                return false;

            return ( ( LinksManagementServiceConfig )LMService.ServiceConfig ).CanConnect( linkType, otherItemType );
        }

        #endregion

        #region events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when at least one handler is subscribed.
        /// </summary>
        private void NotifyPropertyChanged( string name )
        {
            if( PropertyChanged != null )
                PropertyChanged( this, new PropertyChangedEventArgs( name ) );
        }

        #endregion
    }

}
